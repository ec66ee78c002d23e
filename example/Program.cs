using System;
using Torritix.Client.Framework.Common;
using Torritix.DordeTor.Client.Plugin.CentralDataStore;

namespace Torritix.DordeTor.Client.Example
{
    /// <summary>
    /// The host's part of the start: creates the stand-in agent, starts the plug-in, shows its identity and stops it.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            var agent = new Agent();
            var centralDataStore = new CentralDataStore(agent);
            centralDataStore.OnStartPlugin();

            var info = centralDataStore.GetAgentPluginInfo();
            Console.WriteLine($"{info.PluginName} {info.PluginVersion} {info.PluginGuid} enabled={info.PluginEnabled}: {info.PluginDescription}");

            centralDataStore.OnStopPlugin();
            return 0;
        }
    }
}
