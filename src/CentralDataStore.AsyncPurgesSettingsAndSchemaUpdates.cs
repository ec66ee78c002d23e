/*
 * Exposes the ICentralDataStore operations as tasks and builds schema-upgrade SQL for the store.
 * Each public Async method passes its arguments to the synchronous member of the same name through
 * Task.Run. That member runs on a thread-pool thread, and the returned task completes with its
 * result or faults with its exception. CheckIfFirstServiceStartAsync is the one wrapper with logic
 * of its own: it combines two stored flags with a registry upgrade check. The private Append
 * methods add ALTER statements to a caller-owned list only where UnitOfWork reports that the
 * schema still differs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.Utilities.Contracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.TorritixPrivacyProtect;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        #region ICentralDataStore Implementation

        /// <summary>
        /// Returns the Task.Run task directly, with no async state machine. Because the synchronous
        /// call runs inside the delegate, its exception is stored in the returned task and surfaces
        /// when the caller awaits it, not when this method is called.
        /// </summary>
        public Task<long> GetUpgradeUnixTimestampAsync()
        {
            return Task.Run(() => GetUpgradeUnixTimestamp());
        }

        public Task<bool> SaveAntiVirusInformationAsync(List<AVDetailsModel> AVDetailsList)
        {
            return Task.Run(() => SaveAVDetailsModelList(AVDetailsList));
        }

        public Task<List<AVDetailsModel>> GetAllAntiVirusInstalledInformationAsync()
        {
            return Task.Run(() => GetAVDetailsModelList());
        }

        public Task<McAfeeSubscriptionModel> GetMcAfeeAntiVirusInstalledDataAsync()
        {
            return Task.Run(() => GetMcAfeeSubscriptionModel());
        }

        public Task<bool> SaveMcAfeeSubscriptionInformationAsync(McAfeeSubscriptionModel mcAfeeSubscriptionModels)
        {
            return Task.Run(() => SaveMcAfeeSubscriptionModels(mcAfeeSubscriptionModels));
        }

        /// <summary>
        /// This wrapper and the others marked async await the Task.Run task instead of returning
        /// it. Callers see the same result and the same faulted state either way, so the two styles
        /// can be mixed across this region.
        /// </summary>
        public async Task<bool> DeleteMcAfeeInformationAsync()
        {
            return await Task.Run(() => DeleteMcAfeeInformation());
        }

        public Task<ESoftwareScanType> GetScanTypeWhichHasOptimizationsAvailableAsync()
        {
            return Task.Run(() => GetScanTypeWhichHasOptimizationsAvailable());
        }

        public Task<List<ScanResult>> GetAntiVirusScanHistoryForHBAsync()
        {
            return Task.Run(() => GetAntiVirusScanHistoryForHB());
        }

        public Task<List<AlertDetails>> GetAlertInformationforHBAsync()
        {
            return Task.Run(() => GetAlertInformationforHB());
        }

        /// <summary>
        /// Both enum values are forwarded as given, so any validation of the operation/source pair
        /// happens in RemoveCurrentAppState.
        /// </summary>
        public Task<bool> RemoveCurrentAppStateAsync(EOperationType operationType, EScanSource scanSource)
        {
            return Task.Run(() => RemoveCurrentAppState(operationType, scanSource));
        }

        /// <summary>
        /// The defaults User and Default apply only when the caller omits them and are passed on
        /// explicitly, so RemoveCurrentStateOnAppClose always receives all three values.
        /// </summary>
        public Task<bool> RemoveCurrentStateOnAppCloseAsync(bool clearAllEntries, EScanSource scanSource = EScanSource.User, ELaunchContext launchContext = ELaunchContext.Default)
        {
            return Task.Run(() => RemoveCurrentStateOnAppClose(clearAllEntries, scanSource, launchContext));
        }

        public Task<List<AlertDetails>> GetAlertsForSupportDashboardAsync()
        {
            return Task.Run(() => GetAlertsForSupportDashboard());
        }

        public Task<DateTime> GetLastDriverInstallTimeAsync()
        {
            return Task.Run(() => GetLastDriverInstallTime());
        }

        public Task<RestorePoint> GetLatestRestorePointAsync()
        {
            return Task.Run(() => GetLatestRestorePoint());
        }

        public Task<IEnumerable<AlertDetails>> GetAlertDetailsAsync()
        {
            // The explicit type argument fixes the task's result type as
            // IEnumerable<AlertDetails>. Task<T> is not covariant, so if GetAlertDetails returns a
            // narrower collection type, the inferred Task of that type would not convert to this
            // return type.
            return Task.Run<IEnumerable<AlertDetails>>(() => GetAlertDetails());
        }

        /// <summary>
        /// isNeverReminMe defaults to false when omitted and is forwarded as is alongside the two
        /// identifiers.
        /// </summary>
        public Task<bool> UpdatePurchaseDetailsForAlertAsync(string eventId, string trapId, bool isNeverReminMe = false)
        {
            return Task.Run(() => UpdatePurchaseDetailsForAlert(eventId, trapId, isNeverReminMe));
        }

        public Task<List<CaseDetails>> GetUniqueCaseDetailsAsync()
        {
            return Task.Run(() => GetUniqueCaseDetails());
        }

        /// <summary>
        /// This and every Delete...Async(int frequency) wrapper below forward frequency unchanged.
        /// What the number selects, and any range checking, belongs to the synchronous delete
        /// method.
        /// </summary>
        public async Task<bool> DeleteAntiVirusAsync(int frequency)
        {
            return await Task.Run(() => DeleteAntiVirus(frequency));
        }

        public async Task<bool> DeleteAntiVirusDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteAntiVirusDetails(frequency));
        }

        public async Task<bool> DeleteAppCrashBsodDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteAppCrashBsodDetails(frequency));
        }

        public async Task<bool> DeleteAppCrashDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteAppCrashDetails(frequency));
        }

        public async Task<bool> DeleteAppCrashEventDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteAppCrashEventDetails(frequency));
        }

        public async Task<bool> DeleteAppCrashTroubleshootingStepsAsync(int frequency)
        {
            return await Task.Run(() => DeleteAppCrashTroubleshootingSteps(frequency));
        }

        public async Task<bool> DeleteAVDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteAVDetails(frequency));
        }

        /// <summary>
        /// Returns a plain Task with no result, so callers learn of a failure only through an
        /// exception from the awaited task.
        /// </summary>
        public async Task DeleteAllCasesAsync()
        {
            await Task.Run(() => DeleteAllCases());
        }

        public async Task<bool> DeleteCaseDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteCaseDetails(frequency));
        }

        public async Task<bool> DeleteCleanFileDetailsMapAsync(int frequency)
        {
            return await Task.Run(() => DeleteCleanFileDetailsMap(frequency));
        }

        public async Task<bool> DeleteCleanFilesMapAsync(int frequency)
        {
            return await Task.Run(() => DeleteCleanFilesMap(frequency));
        }

        public async Task<bool> DeleteDriverInstallAsync(int frequency)
        {
            return await Task.Run(() => DeleteDriverInstall(frequency));
        }

        public async Task<bool> DeleteDriverScanAsync(int frequency)
        {
            return await Task.Run(() => DeleteDriverScan(frequency));
        }

        public async Task<bool> DeleteDriverScanDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteDriverScanDetails(frequency));
        }

        public async Task<bool> DeleteInventoryDetailsAsync(int frequency)
        {
            return await Task.Run(() => DeleteInventoryDetails(frequency));
        }

        public async Task<bool> DeleteHardwareDiagResultsAsync(int frequency)
        {
            return await Task.Run(() => DeleteHardwareDiagResults(frequency));
        }

        public async Task<bool> DeleteOptimizeNetworkDetailsMapAsync(int frequency)
        {
            return await Task.Run(() => DeleteOptimizeNetworkDetailsMap(frequency));
        }

        public async Task<bool> DeleteOptimizeNetworkMapAsync(int frequency)
        {
            return await Task.Run(() => DeleteOptimizeNetworkMap(frequency));
        }

        public async Task<bool> DeleteSystemHardwareChangesAsync(int frequency)
        {
            return await Task.Run(() => DeleteSystemHardwareChanges(frequency));
        }

        public async Task<bool> DeleteSystemHardwarePropertyChangesAsync(int frequency)
        {
            return await Task.Run(() => DeleteSystemHardwarePropertyChanges(frequency));
        }

        public async Task<bool> DeleteSystemProgramServiceChangeAsync(int frequency)
        {
            return await Task.Run(() => DeleteSystemProgramServiceChange(frequency));
        }

        public async Task<bool> DeleteSystemSoftwareChangesAsync(int frequency)
        {
            return await Task.Run(() => DeleteSystemSoftwareChanges(frequency));
        }

        public async Task<bool> DeleteSystemSoftwarePropertyChangesAsync(int frequency)
        {
            return await Task.Run(() => DeleteSystemSoftwarePropertyChanges(frequency));
        }

        public async Task<bool> DeleteTunePerformanceDetailsMapAsync(int frequency)
        {
            return await Task.Run(() => DeleteTunePerformanceDetailsMap(frequency));
        }

        public Task<DriverScan> GetLastDriverScanInfoDetailsAsync()
        {
            return Task.Run(() => GetLastDriverScanInfoDetails());
        }

        /// <summary>
        /// Answers true when first-start handling is still pending by either stored flag, or when
        /// the registry reports an upgrade.
        /// </summary>
        public Task<bool> CheckIfFirstServiceStartAsync()
        {
            return Task.Run(() =>
            {
                // All three inputs are read before the return expression, so the log line always
                // shows each of them even though the || chain below short-circuits.
                bool isCommercialUpgradeScenario = RegistryUtility.IsUpgrade();
                string firstServiceStartCompleted = GetAppSettingValue(EAppSetting.IsFirstServiceStartMspCompleted);
                string upgradeServiceStartCompleted = GetAppSettingValue(EAppSetting.IsUpgradeServiceStartMspCompleted);
                _logger.Info($"IsFirstServiceStartMspCompleted: {firstServiceStartCompleted}, IsUpgradeServiceStartMspCompleted: {upgradeServiceStartCompleted}," + $"isCommercialUpgradeScenario : {isCommercialUpgradeScenario}");
                // The result is false only when both settings parse as true and IsUpgrade returned
                // false. For example, "True", "True" and false give false. "True", "False" and
                // false give true because the upgrade-start flag is not set. Any pair of flags
                // with an upgrade in progress gives true.
                return !ExtensionUtility.GetBoolValueFromString(firstServiceStartCompleted, false)
                    || !ExtensionUtility.GetBoolValueFromString(upgradeServiceStartCompleted, false)
                    || isCommercialUpgradeScenario;
            });
        }

        public async Task<bool> DeleteTunePerformanceMapAsync(int frequency)
        {
            return await Task.Run(() => DeleteTunePerformanceMap(frequency));
        }

        public Task<bool> SaveHwDiagResultAsync(HardwareDiagResults hardwareDiagResult)
        {
            return Task.Run(() => SaveHwDiagResult(hardwareDiagResult));
        }

        /// <summary>
        /// restoreId is forwarded unchanged; this wrapper does no checking of its own.
        /// </summary>
        public Task<bool> UpdateDriverRestorePointAsync(int restoreId)
        {
            return Task.Run(() => UpdateDriverRestorePoint(restoreId));
        }

        public async Task<bool> SavePreferenceValueAsync(EPreference preference, string value)
        {
            return await Task.Run(() => SavePreferenceValue(preference, value));
        }

        /// <summary>
        /// The dictionary is handed to SaveAllPreferences, which runs later on a thread-pool
        /// thread. A caller that changes the dictionary before awaiting the task may race with that
        /// read.
        /// </summary>
        public async Task<bool> SaveAllPreferencesAsync(Dictionary<EPreference, string> preferenceDictionary)
        {
            return await Task.Run(() => SaveAllPreferences(preferenceDictionary));
        }

        public async Task<bool> DeletePreferencesAsync()
        {
            return await Task.Run(() => DeletePreferences());
        }

        public async Task<string> GetSiteConfigSettingValueAsync(ESiteConfigSettings commercialSetting)
        {
            return await Task.Run(() => GetSiteConfigSettingsValue(commercialSetting));
        }

        public async Task<bool> SaveSiteConfigSettingValueAsync(ESiteConfigSettings commercialSetting, string value)
        {
            return await Task.Run(() => SaveSiteConfigSettingsValue(commercialSetting, value));
        }

        public Task<CustomCatalogDetails> GetCustomCatalogDetailsAsync()
        {
            return Task.Run(() => GetCustomCatalogDetails());
        }

        /// <summary>
        /// Non-generic Task: completion carries no success flag, unlike most Update/Save wrappers
        /// here that return Task&lt;bool&gt;.
        /// </summary>
        public Task UpdateCustomCatalogDetailsAsync(CustomCatalogDetails catalogDetails)
        {
            return Task.Run(() => UpdateCustomCatalogDetails(catalogDetails));
        }

        public async Task<bool> DeleteSiteConfigSettingValueAsync(ESiteConfigSettings commercialSetting)
        {
            return await Task.Run(() => DeleteSiteConfigSettingValue(commercialSetting));
        }

        public async Task<List<DriverScanDetails>> GetInventoryDataAsync()
        {
            return await Task.Run(() => GetInventoryData());
        }

        public Task<bool> SaveUpToDateDriverInventoryInfoAsync(List<DriverScanDetails> driverScanDetails)
        {
            return Task.Run(() => SaveUpToDateDriverInventoryInfo(driverScanDetails));
        }

        public Task<List<string>> GetSupportedLanguagesAsync()
        {
            return Task.Run(() => GetSupportedLanguages());
        }

        /// <summary>
        /// needsEncryption is forwarded with the setting and value. This wrapper does not act on it
        /// itself.
        /// </summary>
        public Task<bool> SaveDeploymentDetailsAsync(EAppSetting appSetting, string value, bool needsEncryption)
        {
            return Task.Run(() => SaveDeploymentDetails(appSetting, value, needsEncryption));
        }

        public Task<string> GetDeploymentDetailsAsync(EAppSetting appSetting)
        {
            return Task.Run(() => GetDeploymentDetails(appSetting));
        }

        public async Task<bool> DeleteDeploymentDetailsAsync(EAppSetting appSetting)
        {
            return await Task.Run(() => DeleteDeploymentDetails(appSetting));
        }

        /// <summary>
        /// The tuple pairs a flag with a DateTime exactly as produced by GetSystemRebootInfo; this
        /// wrapper does not interpret either item.
        /// </summary>
        public Task<Tuple<bool, DateTime>> GetSystemRebootInfoAsync()
        {
            return Task.Run(() => GetSystemRebootInfo());
        }

        public async Task<EProjectType> GetSubClientTypeAsync()
        {
            return await Task.Run(() => GetSubClientType());
        }

        public async Task<bool> SaveSubClientTypeAsync(string projectType)
        {
            return await Task.Run(() => SaveSubClientType(projectType));
        }

        public async Task<Dictionary<string, string>> GetAppSettingsListAsync()
        {
            return await Task.Run(() => GetAppSettingsList());
        }

        #endregion

        /// <summary>
        /// Adds one ADD COLUMN statement for each listed column that does not exist yet, in list
        /// order. Running it against an already-upgraded database adds nothing, so it can be called
        /// on every start. Statements are only appended; this method executes none of them. To add
        /// a column, add one tuple whose TableName and ColumnName match the arguments given to
        /// GenerateAlterSqlQuery. If they differ, the existence check tests one column while the
        /// statement alters another.
        /// </summary>
        private void AppendAlterTableQuery(List<string> sqlQueryData)
        {
            // Every query string is generated up front, including those that the existence check
            // later discards; this costs string work but keeps each name, type and query together
            // in one entry.
            var alterDetails = new List<(string TableName, string ColumnName, string Query)>
            {
                ("AntiVirus", "BatchId", CommonUtility.GenerateAlterSqlQuery("AntiVirus", "BatchId", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("CleanFile", "BatchId", CommonUtility.GenerateAlterSqlQuery("CleanFile", "BatchId", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("DeviceDetails", "OOBEDate", CommonUtility.GenerateAlterSqlQuery("DeviceDetails", "OOBEDate", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("DeviceDetails", "ProcessorArchitecture", CommonUtility.GenerateAlterSqlQuery("DeviceDetails", "ProcessorArchitecture", AlterSqlCommandType.Add, AlterSqlDataType.Text)),
                ("DriverScan", "StartTime", CommonUtility.GenerateAlterSqlQuery("DriverScan", "StartTime", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("DriverScan", "EndTime", CommonUtility.GenerateAlterSqlQuery("DriverScan", "EndTime", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("DriverScan", "BatchId", CommonUtility.GenerateAlterSqlQuery("DriverScan", "BatchId", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("DriverScanDetails", "IsBiosPasswordSet", CommonUtility.GenerateAlterSqlQuery("DriverScanDetails", "IsBiosPasswordSet", AlterSqlCommandType.Add, AlterSqlDataType.Text)),
                ("DriverScanDetails", "ReclassifiedDriverImportance", CommonUtility.GenerateAlterSqlQuery("DriverScanDetails", "ReclassifiedDriverImportance", AlterSqlCommandType.Add, AlterSqlDataType.Text)),
                ("DriverScanDetails", "BiosCodeStatus", CommonUtility.GenerateAlterSqlQuery("DriverScanDetails", "BiosCodeStatus", AlterSqlCommandType.Add, AlterSqlDataType.Text)),
                ("HardwareDiagResults", "BatchId", CommonUtility.GenerateAlterSqlQuery("HardwareDiagResults", "BatchId", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("OptimizeNetwork", "BatchId", CommonUtility.GenerateAlterSqlQuery("OptimizeNetwork", "BatchId", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("RegistrationDetails", "StatusCode", CommonUtility.GenerateAlterSqlQuery("RegistrationDetails", "StatusCode", AlterSqlCommandType.Add, AlterSqlDataType.Text)),
                ("RegistrationDetails", "StatusMessage", CommonUtility.GenerateAlterSqlQuery("RegistrationDetails", "StatusMessage", AlterSqlCommandType.Add, AlterSqlDataType.Text)),
                ("ScheduleScanDetails", "LastScanRunTimeUnixFormat", CommonUtility.GenerateAlterSqlQuery("ScheduleScanDetails", "LastScanRunTimeUnixFormat", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("ScheduleScanDetails", "ModifiedTime", CommonUtility.GenerateAlterSqlQuery("ScheduleScanDetails", "ModifiedTime", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("BsodAlertDetails", "ModifiedTime", CommonUtility.GenerateAlterSqlQuery("BsodAlertDetails", "ModifiedTime", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("TunePerformance", "BatchId", CommonUtility.GenerateAlterSqlQuery("TunePerformance", "BatchId", AlterSqlCommandType.Add, AlterSqlDataType.Integer)),
                ("MyAccountDetails", "IdToken", CommonUtility.GenerateAlterSqlQuery("MyAccountDetails", "IdToken", AlterSqlCommandType.Add, AlterSqlDataType.Text))
            };

            foreach (var alterDetail in alterDetails)
            {
                // The check is made against the live schema for each entry. If only
                // DriverScan.BatchId is missing, exactly one statement is appended and the other
                // eighteen entries are skipped.
                if (!UnitOfWork.CheckIfColumnExists(alterDetail.TableName, alterDetail.ColumnName))
                {
                    // The caller's list is mutated in place, so statements from other Append calls
                    // keep whatever order the caller used.
                    sqlQueryData.Add(alterDetail.Query);
                }
            }
        }

        /// <summary>
        /// Does the reverse of AppendAlterTableQuery: a DROP statement is appended only while the
        /// column still exists, so once it is gone repeat calls add nothing.
        /// </summary>
        private void AppendDropColumnQuery(List<string> sqlQueryData)
        {
            var dropDetails = new List<(string TableName, string ColumnName, string Query)>
            {
                ("DeviceDetails", "Version", CommonUtility.GenerateAlterSqlQuery("DeviceDetails", "Version", AlterSqlCommandType.Drop, AlterSqlDataType.Text))
            };

            // Where is evaluated lazily while foreach enumerates dropDetails. Each existence check
            // therefore runs just before its own append. Appending during the loop is allowed
            // because the enumerated source is dropDetails, not sqlQueryData.
            foreach (var dropDetail in dropDetails.Where(detail => UnitOfWork.CheckIfColumnExists(detail.TableName, detail.ColumnName)))
            {
                // If DeviceDetails still has a Version column, one statement is added; otherwise
                // sqlQueryData is left unchanged.
                sqlQueryData.Add(dropDetail.Query);
            }
        }
    }
}
