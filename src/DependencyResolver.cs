using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.DordeTor.Client.SystemInformation;
using Torritix.DordeTor.Client.SystemInformation.Interfaces;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.Utilities.Contracts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Runtime.Versioning;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    [SupportedOSPlatform("windows")]
    public class DependencyResolver
    {
        private static readonly object _syncObject = new object();

        /// <summary>
        /// Dependeny Manager config for the JSON setting
        /// </summary>
        public IConfigurationRoot _applicationSettingsConfiguration { get; }

        private static ServiceCollection ServiceRegistryCollections { get; set; } = new ServiceCollection();

        private static DependencyResolver _resolver;

        private IServiceProvider? _serviceProvider;

        /// <summary>
        /// Private so instances come only from GetInstance. Reads applicationSettings.json once at
        /// construction; the file is not optional, so construction throws if it is missing.
        /// </summary>
        private DependencyResolver()
        {
            //We need this to parse the applicationSettings.json
            var configurationBuilder = new ConfigurationBuilder()
                .AddJsonFile("applicationSettings.json");

            _applicationSettingsConfiguration = configurationBuilder.Build();
        }

        /// <summary>
        /// Returns the shared resolver, creating it on first call. The check runs under the lock,
        /// so two first callers at the same moment get the same instance.
        /// </summary>
        public static DependencyResolver GetInstance()
        {
            //This is to manage the static callers
            lock (_syncObject)
            {
                if (_resolver == null)
                {
                    _resolver = new DependencyResolver();
                }
            }

            return _resolver;
        }

        /// <summary>
        /// Builds the service provider on first access and returns the same provider afterwards.
        /// The lock keeps concurrent first callers from registering the services twice or building
        /// two providers.
        /// </summary>
        public IServiceProvider InitializeDependencies
        {
            get
            {
                lock (_syncObject)
                {
                    if (_serviceProvider != null)
                    {
                        return _serviceProvider;
                    }

                    // The collection is static and shared, so these registrations must run only
                    // once; the null check above ensures that for this instance.
                    ServiceRegistryCollections.AddSingleton(_applicationSettingsConfiguration);
                    ServiceRegistryCollections.AddSingleton<IEncryptionDecryption, EncryptionDecryption>();
                    ServiceRegistryCollections.AddSingleton<IRegistryUtility, RegistryUtility>();
                    ServiceRegistryCollections.AddSingleton<IDeviceDetailsProvider, WindowsDeviceDetailsProvider>();

                    _serviceProvider = ServiceRegistryCollections.BuildServiceProvider();

                    return _serviceProvider;
                }
            }
        }
    }
}
