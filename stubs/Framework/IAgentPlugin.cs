// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using Torritix.Client.Framework.Common;

namespace Torritix.Client.Framework.Interfaces
{
    /// <summary>
    /// A plug-in the agent starts and stops.
    /// </summary>
    public interface IAgentPlugin
    {
        void OnStartPlugin();

        void OnStopPlugin();

        AgentPluginInfo GetAgentPluginInfo();
    }
}
