// Stand-in for the SimTarget viewer (the host that loads this plug-in): only the
// plug-in contract that GPSUserControl uses. The real viewer can't be had here.
using System;
using SimTargetViewer.Core;

namespace SimTargetViewer
{
    /// <summary>
    /// The plug-in's class id for the host.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CLSIDAttribute : Attribute
    {
        public CLSIDAttribute(uint id)
        {
            Id = id;
        }

        public uint Id { get; private set; }
    }

    /// <summary>
    /// What the host calls on a plug-in.
    /// </summary>
    public interface IPluginUserControl
    {
        uint PluginId { get; }
        string PluginName { get; }
        ITargetProxy TargetProxy { get; set; }
    }
}

namespace SimTargetViewer.Core
{
    /// <summary>
    /// What the host hands each plug-in to reach the simulated target.
    /// </summary>
    public interface ITargetProxy
    {
    }
}
