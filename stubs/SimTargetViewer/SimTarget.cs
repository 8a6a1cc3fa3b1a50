// Stand-in for the simulated target's GPS emulation: it keeps the settings that the
// plug-in (or the host) writes and answers reads with them. The real target can't be had here.
using System.Collections.Generic;
using SimTargetViewer.Core;

namespace SimTarget
{
    public enum MessageTags
    {
        GPS_GET_TAG,
        GPS_UPD_TAG
    }

    public class SimPluginProxy : ITargetProxy
    {
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

        /// <summary>
        /// GPS_UPD_TAG: message is "key:value", the value is stored under the key.
        /// GPS_GET_TAG: message is a key, the value last stored under it is returned, or "".
        /// </summary>
        public string InvokeProxy(uint tag, string message)
        {
            if (tag == (uint)MessageTags.GPS_UPD_TAG)
            {
                int separator = message.IndexOf(':');
                _settings[message.Substring(0, separator)] = message.Substring(separator + 1);
                return string.Empty;
            }

            string value;
            return _settings.TryGetValue(message, out value) ? value : string.Empty;
        }
    }
}

namespace SimTargetManagement.Core
{
    public enum LockType
    {
        NOT_LOCKED,
        LOCK_MI,
        LOCK_MT,
        LOCKED
    }
}
