using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.SystemInformation.Interfaces;
using Torritix.DordeTor.Client.Utilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// This is the CentralDataStore plugin class to start the implementation 
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Save install details in DB and registry
        /// </summary>
        /// <param name="isupgradeFirstServiceStart"></param>
        private string SaveInstallDetails(bool isupgradeFirstServiceStart)
        {
            // Every failure is caught and becomes an empty string. Callers must treat an empty
            // result as "install details not saved" rather than as a project type.
            try
            {
                // An empty or whitespace "Version" setting falls back to the value already stored
                // in the registry. "Build" falls back to "PROD". "Project" falls back to
                // EProjectType.SA when it is missing or does not parse.
                var configuration = DependencyContainer.GetService<IConfigurationRoot>();

                //Set common application data
                string programDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                //set current working directory
                string workingDir = Directory.GetCurrentDirectory();

                // Prepare install details
                var installdetails = new InstallDetails
                {
                    Version = !string.IsNullOrWhiteSpace(configuration["Version"]) ? configuration["Version"] : RegistryUtility.GetPropertyValue(nameof(InstallDetails.Version), default(string)),
                    // set project level as memory mapped file missing on agent start
                    ProjectType = EnumUtility<EProjectType>.TryParse(configuration["Project"], EProjectType.SA),
                    InstallDateTime = DateTime.Now,
                    InstallDir = Directory.GetParent(workingDir).FullName,//install dir
                    InstallBinDir = workingDir,//install bin dir
                    ProgramDataDir = Path.Combine(programDataDir, "Torritix", "DordeTor", "Agent"),//Programdata dir
                    ProgramDataSREDir = Path.Combine(programDataDir, "Torritix", "DordeTor", "SRE"),//Programdata sre dir
                    ProgramDataDDVDir = Path.Combine(programDataDir, "Torritix", "TorritixDataVault", "Archive"),//Programdata ddv dir
                    ProgramDataBDBDir = Path.Combine(programDataDir, "Torritix", "UpdateService"),//Programdata bdb dir
                    // Init Remediation installer folder path
                    ProgramDataSARemidiationDir = Path.Combine(programDataDir, "Torritix", "SARemediation"),
                    // init OS Recovery Tool installer folder path
                    ProgramDataOSRecoveryToolDir = Path.Combine(programDataDir, "Torritix", "OS Recovery Tool"),
                    Build = !string.IsNullOrWhiteSpace(configuration["Build"]) ? configuration["Build"] : "PROD"
                };

                // The full set of folder paths is built before this call. They all come from the
                // common application data folder and the current directory, so the service must
                // start with its working directory set to the bin folder. The install folder is
                // taken as the bin folder's parent.
                SaveInstallationDetails(installdetails, isupgradeFirstServiceStart);

                // Returns the resolved project type name, which may be the SA fallback rather than
                // a configured value.
                return installdetails.ProjectType.ToString();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, so the stack trace of the original failure
                // is lost.
                _logger.Error("SaveInstallationDetails: " + ex.Message);
                return string.Empty;
            }
        }

        private void SaveDeviceDetails()
        {
            try
            {
                _logger.Info("SaveDeviceDetails method started.");
                var deviceInfoProvider = DependencyContainer.GetService<IDeviceDetailsProvider>();
                DeviceDetails deviceDetails = deviceInfoProvider.GetDeviceDetails();

                // update DB as needed with new data
                // awaiting completion to ensure DB is refreshed before any repository reads
                SaveDeviceDetailsAsync(deviceDetails, isSystemImageSrcUpdateNeeded: false).GetAsyncResult();
            }
            catch (Exception ex)
            {
                _logger.Error("SaveDeviceDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Handler to set Web request global proxy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetWebRequestProxy(object sender, EventManagerArgs e)
        {
            // Replaces the process-wide default proxy used by every WebRequest that does not set
            // its own. A failure is only logged, so the previous default proxy stays in effect.
            try
            {
                _logger.Debug(">> SetWebRequestProxy");
                // If GetProxyInfo throws, the catch below handles it and
                // WebRequest.DefaultWebProxy is left unchanged.
                WebRequest.DefaultWebProxy = ProxyUtility.ConvertProxyToWebProxy(GetProxyInfo());
                _logger.Info("WebRequest.DefaultWebProxy is set to latest SA proxy");
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to set WebRequest.DefaultWebProxy to latest SA proxy " + ex.Message);
            }
        }

        #region ICentralDataStore

        /// <summary>
        /// To get the current App State
        /// </summary>
        /// <returns></returns>
        public Task<List<StateInfo>> GetCurrentAppStateAsync()
        {
            // The wrappers in this region move the synchronous store call onto the thread pool.
            // Exceptions from that call surface when the returned task is awaited, not when this
            // method is invoked.
            return Task.Run(() =>
            {
                return GetCurrentAppState();
            });
        }

        /// <summary>
        /// To know whether UI is busy or not
        /// </summary>
        /// <returns></returns>
        public Task<bool> IsUIBusyAsync()
        {
            // Checks the UI connection synchronously, on the caller's thread, before any task is
            // queued. A disconnected UI always reports not busy without calling IsUIBusy.
            if (IsUIConnectedAsync().GetAsyncResult())
            {
                return Task.Run(() =>
                {
                    return IsUIBusy();
                });
            }
            else
            {
                return Task.Run(() =>
                {
                    // A disconnected UI is always reported as not busy.
                    return false;
                });
            }
        }

        /// <summary>
        /// To know whether service is busy or not
        /// </summary>
        /// <returns></returns>
        public Task<bool> IsServiceBusyAsync()
        {
            return Task.Run(() =>
            {
                return IsServiceBusy();
            });
        }

        /// <summary>
        /// To save the current App State
        /// </summary>
        /// <param name="stateInfo"></param>
        /// <returns></returns>
        public Task<bool> SaveCurrentAppStateAsync(StateInfo stateInfo)
        {
            return Task.Run(() =>
            {
                return SaveCurrentAppState(stateInfo);
            });
        }

        /// <summary>
        /// To get preference value
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public Task<string> GetPreferenceValueAsync(EPreference preference)
        {
            return Task.Run(() =>
            {
                return GetPreferenceValue(preference);
            });
        }

        /// <summary>
        /// Save Device Details
        /// </summary>
        /// <param name="deviceDetails">
        /// Requires to populate the object:
        ///  a. Service tag
        ///  b. Express service code
        ///  c. Torritix connected (yes or no)
        ///  d. SCU Support (yes or no) 
        ///  e. SRIOV platform (yes or no)
        ///  </param>
        /// <returns></returns>
        public Task<bool> SaveDeviceDetailsAsync(DeviceDetails deviceDetails, bool isSystemImageSrcUpdateNeeded = false)
        {
            // The default of false for isSystemImageSrcUpdateNeeded matches the internal startup
            // path, which also passes false.
            return Task.Run(() =>
            {
                return SaveDeviceDetails(deviceDetails, isSystemImageSrcUpdateNeeded);
            });
        }

        /// <summary>
        /// To get the warranty list
        /// </summary>
        /// <returns></returns>
        public Task<List<WarrantyDetails>> GetWarrantyListAsync()
        {
            return Task.Run(() =>
            {
                return GetWarrantyList();
            });
        }

        /// <summary>
        /// To Save the warranty
        /// </summary>
        /// <param name="warranty"></param>
        /// <returns></returns>
        public Task<bool> SaveWarrantyAsync(WarrantyDetails warranty, bool isElevatedFlagUpdateNeeded = false)
        {
            return Task.Run(() =>
            {
                return SaveWarranty(warranty, isElevatedFlagUpdateNeeded);
            });
        }

        /// <summary>
        /// To Save the warranty details
        /// </summary>
        /// <param name="warrantyList"></param>
        /// <returns></returns>
        public Task<bool> SaveWarrantyListAsync(List<WarrantyDetails> warrantyList)
        {
            return Task.Run(() =>
            {
                return SaveWarrantyList(warrantyList);
            });
        }

        /// <summary>
        /// To get the device warranty
        /// </summary>
        /// <returns></returns>
        public Task<WarrantyDetails> GetWarrantyAsync()
        {
            return Task.Run(() =>
            {
                return GetWarranty();
            });
        }

        /// <summary>
        /// To get the actual expired device and T&D warranty
        /// </summary>
        /// <returns></returns>
        public Task<WarrantyDetails> GetActualWarrantyAsync()
        {
            return Task.Run(() =>
            {
                return GetActualWarranty();
            });
        }

        /// <summary>
        /// To Get the device details
        /// </summary>
        /// <returns></returns>
        public Task<DeviceDetails> GetDeviceDetailsAsync()
        {
            return Task.Run(() =>
            {
                // Goes through GetDeviceInfo rather than reading directly, so callers may trigger
                // a device refresh and a write when the service tag is empty.
                return GetDeviceInfo();
            });
        }
        private DeviceDetails GetDeviceInfo()
        {
            // A record with an empty service tag is treated as not yet populated. Device details
            // are collected again, saved, and then read back. A null record is returned as it is,
            // with no refresh.
            DeviceDetails deviceDetails = GetDeviceDetails();
            if (deviceDetails != null && string.IsNullOrEmpty(deviceDetails.ServiceTag))
            {
                // SaveDeviceDetails blocks until the database write finishes, so the re-read on
                // the next line sees the new row. If collection fails, the error is logged and the
                // re-read returns whatever was already stored.
                SaveDeviceDetails();
                deviceDetails = GetDeviceDetails();
            }
            return deviceDetails;
        }

        /// <summary>
        /// To get the app settings value
        /// </summary>
        /// <param name="appSetting"></param>
        /// <returns></returns>
        public Task<string> GetAppSettingsValueAsync(EAppSetting appSetting)
        {
            return Task.Run(() =>
            {
                return GetAppSettingValue(appSetting);
            });
        }

        /// <summary>
        /// To get the registration details
        /// </summary>
        /// <returns></returns>
        public Task<RegisterResponse> GetRegistrationDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetRegistrationDetails();
            });
        }

        /// <summary>
        /// To get the registration error
        /// </summary>
        /// <returns></returns>
        public Task<RegistrationError> GetRegistrationErrorAsync()
        {
            return Task.Run(() =>
            {
                return GetRegistrationError();
            });
        }

        /// <summary>
        /// To save the app setting value
        /// </summary>
        /// <param name="appSetting"></param>
        /// <returns></returns>
        public Task<bool> SaveAppSettingValueAsync(EAppSetting appSetting, string value, bool needsEncryption)
        {
            return Task.Run(() =>
            {
                return SaveAppSettingValue(appSetting, value, needsEncryption);
            });
        }

        /// <summary>
        /// To get the install details
        /// </summary>
        /// <returns></returns>
        public Task<InstallDetails> GetInstallDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetInstallDetails();
            });
        }

        /// <summary>
        /// To get check if TD user or not
        /// </summary>
        /// <returns></returns>
        public Task<bool> CheckIfTdUserAsync()
        {
            return Task.Run(() =>
            {
                // Check if user is logged in
                bool? isAnonReg = GetRegistrationDetails()?.IsAnonymousRegistration;
                // A missing registration record, or a missing anonymous flag, counts as anonymous.
                // Either case returns false before the account lookup runs.
                if (isAnonReg ?? true)
                {
                    return false;
                }

                // An account record that is absent also yields false, so true only comes from a
                // stored account that is marked as TD.
                return GetMyAccountDetails()?.IsTdAccount ?? false;
            });
        }

        /// <summary>
        /// To get my account details
        /// </summary>
        /// <returns></returns>
        public Task<MyAccountDetails> GetMyAccountDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetMyAccountDetails();
            });
        }

        /// <summary>
        /// To get my account detaisl for registration
        /// </summary>
        /// <returns></returns>
        public Task<MyAccountDetails> GetMyAccountDetailsForRegistrationAsync()
        {
            return Task.Run(() =>
            {
                return GetMyAccountDetailsForRegistration();
            });
        }

        /// <summary>
        /// To save the registration details
        /// </summary>
        /// <param name="registrationDetails"></param>
        /// <returns></returns>
        public Task<bool> SaveRegistrationDetailsAsync(RegisterResponse registrationDetails)
        {
            return Task.Run(() =>
            {
                return SaveRegistrationDetails(registrationDetails);
            });
        }

        /// <summary>
        /// To save the registration error
        /// </summary>
        /// <param name="errorDetails"></param>
        /// <returns></returns>
        public Task<bool> SaveRegistrationErrorAsync(RegistrationError errorDetails)
        {
            return Task.Run(() =>
            {
                return SaveRegistrationError(errorDetails);
            });
        }

        /// <summary>
        /// To save the my account token
        /// </summary>
        /// <param name="accountDetails"></param>
        /// <returns></returns>
        public Task<bool> SaveMyAccountTokenAsync(MyAccountDetails accountDetails)
        {
            return Task.Run(() =>
            {
                return SaveMyAccountToken(accountDetails);
            });
        }

        /// <summary>
        /// To save the contact details
        /// </summary>
        /// <param name="primaryContact"></param>
        /// <param name="secondaryContact"></param>
        /// <returns></returns>
        public async Task<bool> SaveContactDetailsAsync(CustomerContact primaryContact, CustomerContact secondaryContact)
        {
            // These async wrappers await the same thread-pool call that the non-async wrappers
            // return directly. Behaviour for callers is the same, apart from an extra state
            // machine.
            return await Task.Run(() =>
            {
                return SaveContactDetails(primaryContact, secondaryContact);
            });
        }

        /// <summary>
        /// To delete the contact async
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteContactAsync()
        {
            return await Task.Run(() =>
            {
                return DeleteContact();
            });
        }

        /// <summary>
        /// To delete the registration details async
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteRegistrationDetailsAsync()
        {
            return await Task.Run(() =>
            {
                return DeleteRegistrationDetails();
            });
        }

        /// <summary>
        /// To update the connection string to migrate existing db to new db
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public async Task<bool> UpdateConnectionStringAsync(string connectionString)
        {
            return await Task.Run(() =>
            {
                // The new connection string replaces the one used for later store access. Calls
                // already running on the thread pool may still be using the old database.
                return UpdateConnectionString(connectionString);
            });
        }

        /// <summary>
        /// To get the service type
        /// </summary>
        /// <returns></returns>
        public Task<EServiceType> GetServiceTypeAsync()
        {
            return Task.Run(() =>
            {
                //GetServiceType will return enum measured service unconditionally, due to licensing activity moved to ams service.
                return EServiceType.MeasuredService;
            });
        }

        /// <summary>
        /// To get the contact details
        /// </summary>
        /// <returns></returns>
        public async Task<List<CustomerContact>> GetContactDetailsAsync()
        {
            return await Task.Run(() =>
            {
                return GetContactDetails();
            });
        }

        /// <summary>
        /// To delete the shipping details
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteShippingDetailsAsync()
        {
            return await Task.Run(() =>
            {
                return DeleteShippingDetails();
            });
        }

        /// <summary>
        /// To delete the my account token
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteMyAccountTokenAsync()
        {
            return await Task.Run(() =>
            {
                return DeleteMyAccountToken();
            });
        }

        /// <summary>
        /// To get the proxy
        /// </summary>
        /// <returns></returns>
        public Task<Proxy> GetProxyAsync()
        {
            // The proxy is read synchronously on the caller's thread. The returned task only wraps
            // a value that already exists. If the read fails, the error is logged and the task
            // completes with null rather than faulting.
            Proxy proxy = null;
            try
            {
                proxy = GetProxyInfo();
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred while processing GetProxyAsync API " + ex.Message);
            }

            // Task.Run adds nothing here except a thread-pool hop. The work has already finished
            // above.
            return Task.Run(() =>
            {
                return proxy;
            });
        }

        /// <summary>
        /// To set the proxy
        /// </summary>
        /// <returns></returns>
        public Task<bool> SaveProxyAsync(Proxy proxy)
        {
            // The save runs synchronously before the task is created. Any exception is logged and
            // reported as false, so callers never see a faulted task from this method.
            bool status = false;
            try
            {
                status = SaveProxyInfo(proxy);
            }
            catch (Exception ex)
            {
                status = false;
                _logger.Error("Error Occurred while saving proxy: " + ex.Message);
            }
            return Task.Run(() =>
            {
                return status;
            });
        }

        /// <summary>
        /// To get CDM Activity details
        /// </summary>
        /// <returns></returns>
        public Task<List<CdmDataMigration>> GetCDMActivityDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetCdmActivityDetails();
            });
        }

        /// <summary>
        /// To get the scan scheduled details
        /// </summary>
        /// <returns></returns>
        public Task<List<ScheduleScan>> GetScheduleScanDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetScheduledScanDetails();
            });
        }

        /// <summary>
        /// To set the scan scheduled details
        /// </summary>
        /// <param name="scheduleScans"></param>
        /// <returns></returns>
        public Task<bool> SaveScheduleScanDetailsAsync(List<ScheduleScan> scheduleScans)
        {
            return Task.Run(() =>
            {
                return SaveScheduleScanDetails(scheduleScans);
            });
        }

        /// <summary>
        /// To delete the scan scheduled details
        /// </summary>
        /// <returns></returns>
        public Task<bool> DeleteScheduleScanDetailsAsync()
        {
            return Task.Run(() =>
            {
                return DeleteScheduleScanDetails();
            });
        }

        /// <summary>
        /// To Get the Asset details
        /// </summary>
        /// <returns></returns>
        public Task<AssetDetails> GetAssetDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetDeviceAssetDetails();
            });
        }

        /// <summary>
        /// To Save the Asset details
        /// </summary>
        /// <returns></returns>
        public Task<bool> SaveAssetDetailsAsync(AssetDetails assetDetails)
        {
            return Task.Run(() =>
            {
                return SaveDeviceAssetDetails(assetDetails);
            });
        }

        /// <summary>
        /// To save Clean Files Scan Result
        /// </summary>
        /// <returns></returns>
        public Task<long> SaveCleanFilesScanResultAsync(CleanFile cleanFile, List<CleanFileDetails> cleanFileDetails)
        {
            // Returns a long from the scan save. The same value is passed later to
            // GetCleanFileDetailsAsync and GetCleanFileFixDetailsAsync as cleanfileId.
            return Task.Run(() =>
            {
                return SaveCleanFilesScanResult(cleanFile, cleanFileDetails);
            });
        }

        /// <summary>
        /// To save Clean Files Fix Result
        /// </summary>
        /// <returns></returns>
        public Task<bool> SaveCleanFilesFixResultAsync(CleanFile cleanFile, List<CleanFileDetails> cleanFileDetails)
        {
            return Task.Run(() =>
            {
                return SaveCleanFilesFixResult(cleanFile, cleanFileDetails);
            });
        }

        /// <summary>
        /// To Get Clean Files Details
        /// </summary>
        /// <returns></returns>
        public Task<CleanFile> GetCleanFileDetailsAsync(long cleanfileId)
        {
            return Task.Run(() =>
            {
                return GetCleanFileDetails(cleanfileId);
            });
        }

        /// <summary>
        /// To Get Clean Files Details
        /// </summary>
        /// <returns></returns>
        public Task<List<CleanFileDetails>> GetCleanFileFixDetailsAsync(long cleanfileId)
        {
            return Task.Run(() =>
            {
                return GetCleanFileFixDetails(cleanfileId);
            });
        }

        #region Optimize Network
        /// <summary>
        /// To save Optimize Network Scan Result
        /// </summary>
        /// <returns></returns>
        public Task<long> SaveOptimizeNetworkScanResultAsync(OptimizeNetwork optimizeNetwork, List<OptimizeNetworkDetails> optimizeNetworkDetails)
        {
            // Returns a long id, which callers pass to the network details and fix-details
            // getters.
            return Task.Run(() =>
            {
                return SaveOptimizeNetworkScanResult(optimizeNetwork, optimizeNetworkDetails);
            });
        }

        /// <summary>
        /// To save Optimize Network Fix Result
        /// </summary>
        /// <returns></returns>
        public Task<bool> SaveOptimizeNetworkFixResultAsync(OptimizeNetwork optimizeNetwork, List<OptimizeNetworkDetails> optimizeNetworkDetails)
        {
            return Task.Run(() =>
            {
                return SaveOptimizeNetworkFixResult(optimizeNetwork, optimizeNetworkDetails);
            });
        }

        /// <summary>
        /// To Get Optimize Network Details
        /// </summary>
        /// <returns></returns>
        public Task<OptimizeNetwork> GetOptimizeNetworkDetailsAsync(long optimizeNetworkId)
        {
            return Task.Run(() =>
            {
                return GetOptimizeNetworkDetails(optimizeNetworkId);
            });
        }

        /// <summary>
        /// To Get Optimize Network Fix Details
        /// </summary>
        /// <returns></returns>
        public Task<List<OptimizeNetworkDetails>> GetOptimizeNetworkFixDetailsAsync(long optimizeNetworkId)
        {
            return Task.Run(() =>
            {
                return GetOptimizeNetworkFixDetails(optimizeNetworkId);
            });
        }

        /// <summary>
        /// To Get Optimize Network estimated fix time
        /// </summary>
        /// <returns></returns>
        public Task<long> GetOptimizeNetworkEstimatedTimeAsync()
        {
            return Task.Run(() =>
            {
                return GetOptimizeNetworkEstimatedTime();
            });
        }
        #endregion

        #region DIY Network Analysis
        /// <summary>
        /// To Save Network Analysis details
        /// </summary>
        /// <returns></returns>
        public Task<long> SaveDIYNetworkAnalysisAsync(string[] diyDetails)
        {
            // The returned long is the id that UpdateDIYNetworkAnalysisAsync and
            // GetDIYNetworkScanResultAsync expect.
            return Task.Run(() =>
            {
                return SaveDIYNetworkAnalysis(diyDetails);
            });
        }

        /// <summary>
        /// To Update Network Analysis details
        /// </summary>
        /// <param name="id"></param>
        /// <param name="diyDetails"></param>
        /// <returns></returns>
        public Task<bool> UpdateDIYNetworkAnalysisAsync(long id, string[] diyDetails)
        {
            return Task.Run(() =>
            {
                return UpdateDIYNetworkAnalysis(id, diyDetails);
            });
        }

        /// <summary>
        /// To Get Network Analysis scan result
        /// </summary>
        /// <returns></returns>
        public Task<DIYNetwork> GetDIYNetworkScanResultAsync(long id)
        {
            return Task.Run(() =>
            {
                return GetDIYNetworkScanResult(id);
            });
        }

        /// <summary>
        /// To Get Network Analysis details
        /// </summary>
        /// <returns></returns>
        public Task<List<DIYNetwork>> GetDIYNetworkDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetDIYNetworkDetails();
            });
        }
        #endregion

        #region Tune Performance
        /// <summary>
        /// To save Tune Performance Scan Result
        /// </summary>
        /// <returns></returns>
        public Task<long> SaveTunePerformanceScanResultAsync(TunePerformance tunePerformance, List<TunePerformanceDetails> tunePerformanceDetails)
        {
            // The returned long is the id used by the tune performance detail getters.
            return Task.Run(() =>
            {
                return SaveTunePerformanceScanResult(tunePerformance, tunePerformanceDetails);
            });
        }

        /// <summary>
        /// To save Tune Performance Fix Result
        /// </summary>
        /// <returns></returns>
        public Task<bool> SaveTunePerformanceFixResultAsync(TunePerformance tunePerformance, List<TunePerformanceDetails> tunePerformanceDetails)
        {
            return Task.Run(() =>
            {
                return SaveTunePerformanceFixResult(tunePerformance, tunePerformanceDetails);
            });
        }

        /// <summary>
        /// To Get Tune Performance Details
        /// </summary>
        /// <returns></returns>
        public Task<TunePerformance> GetTunePerformanceDetailsAsync(long tunePerformanceId)
        {
            return Task.Run(() =>
            {
                return GetTunePerformanceDetails(tunePerformanceId);
            });
        }

        /// <summary>
        /// To Get Tune Performance Fix Details
        /// </summary>
        /// <returns></returns>
        public Task<List<TunePerformanceDetails>> GetTunePerformanceFixDetailsAsync(long tunePerformanceId)
        {
            return Task.Run(() =>
            {
                return GetTunePerformanceFixDetails(tunePerformanceId);
            });
        }
        #endregion

        #region AntiVirus
        /// <summary>
        /// To save Antivirus Scan Result
        /// </summary>
        /// <returns></returns>
        public Task<long> SaveAntiVirusScanResultAsync(AntiVirus antiVirus, List<AntiVirusDetails> antiVirusDetails)
        {
            // The returned long is the id passed to GetAntiVirusDetailsAsync.
            return Task.Run(() =>
            {
                return SaveAntiVirusScanResult(antiVirus, antiVirusDetails);
            });
        }

        /// <summary>
        /// To save AntiVirus Fix Result
        /// </summary>
        /// <returns></returns>
        public Task<bool> SaveAntiVirusFixResultAsync(AntiVirus antiVirus, List<AntiVirusDetails> antiVirusDetails)
        {
            return Task.Run(() =>
            {
                return SaveAntiVirusFixResult(antiVirus, antiVirusDetails);
            });
        }

        /// <summary>
        /// To update latest scan session
        /// </summary>
        /// <returns></returns>
        public Task<bool> UpdateLatestAntivirusScanSessionStateAsync(AntiVirus antiVirus)
        {
            return Task.Run(() =>
            {
                return UpdateLatestAntivirusScanSessionState(antiVirus);
            });
        }

        /// <summary>
        /// To Get Anti Virus Pup Details
        /// </summary>
        /// <param name="isExcludeSafelist"></param>
        /// <returns></returns>
        public Task<List<PupGroup>> GetAntiVirusPupDetailsAsync(bool isExcludeSafelist = true)
        {
            // By default the safelisted groups are left out. Pass false to include them.
            // GetAntiVirusSafeListedPupDetailsAsync returns only those groups.
            return Task.Run(() =>
            {
                return GetAntiVirusPupDetails(isExcludeSafelist);
            });
        }

        /// <summary>
        /// To Get Anti Virus Scan Details
        /// </summary>
        /// <returns></returns>
        public Task<AntiVirus> GetAntiVirusDetailsAsync(long antiVirusId)
        {
            return Task.Run(() =>
            {
                return GetAntiVirusDetails(antiVirusId);
            });
        }

        /// <summary>
        /// To Get Anti Virus SafeListed Pup Details
        /// </summary>
        /// <returns></returns>
        public Task<List<PupGroup>> GetAntiVirusSafeListedPupDetailsAsync()
        {
            return Task.Run(() =>
            {
                return GetAntiVirusSafeListedPupDetails();
            });
        }

        /// <summary>
        /// To Save Anti Virus Preferences
        /// </summary>
        /// <param name="antiVirusPreferences"></param>
        /// <returns></returns>
        public Task<bool> SaveAntiVirusPreferencesAsync(AntiVirus antiVirus, List<AntiVirusPreferences> antiVirusPreferences)
        {
            return Task.Run(() =>
            {
                return SaveAntiVirusPreferences(antiVirus, antiVirusPreferences);
            });
        }

        /// <summary>
        /// To remove antivirus preferences
        /// </summary>
        /// <param name="avGroups"></param>
        /// <returns></returns>
        public Task<bool> RemoveAntiVirusPreferencesAsync(List<string> avGroups)
        {
            return Task.Run(() =>
            {
                return RemoveAntiVirusPreferences(avGroups);
            });
        }
        #endregion
        #endregion
    }
}
