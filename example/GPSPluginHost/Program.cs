using System;
using System.Windows;
using GPSPluginControl;
using SimTarget;

namespace GPSPluginHost
{
    /// <summary>
    /// Does the host's part: creates the plug-in, hands it a target proxy and shows it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            GPSUserControl plugin = new GPSUserControl();
            // Assigned after construction, so the setter sees _initializing false and loads all
            // settings from the proxy.
            plugin.TargetProxy = new SimPluginProxy();
            new Application().Run(new Window { Title = plugin.PluginName, Content = plugin });
        }
    }
}
