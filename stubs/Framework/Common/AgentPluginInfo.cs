// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;

namespace Torritix.Client.Framework.Common
{
    /// <summary>
    /// What a plug-in reports about itself to the agent.
    /// </summary>
    public class AgentPluginInfo
    {
        public string PluginName { get; set; }

        public Guid PluginGuid { get; set; }

        public string PluginVersion { get; set; }

        public string PluginDescription { get; set; }

        public string PluginApiVersion { get; set; }

        public bool PluginEnabled { get; set; }
    }
}
