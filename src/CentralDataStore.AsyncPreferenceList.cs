/*
 * Offers the preference list asynchronously by running the synchronous lookup on a thread-pool
 * thread.
 */
using Torritix.DordeTor.Client.AgentContracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : ICentralDataStore
    {
        private static object _syncObject = new object();

        public async Task<Dictionary<string, string>> GetPreferencesListAsync()
        {
            // Any exception from GetPreferenceList surfaces when this task is awaited.
            return await Task.Run(() => GetPreferenceList());
        }
    }    
}
