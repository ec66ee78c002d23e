/*
 * Exposes the data store's antivirus, hardware, driver scan, migration, case and alert operations
 * as task-returning methods. Each one queues its synchronous counterpart in the same partial class
 * onto the thread pool with Task.Run. Arguments pass unchanged through a closure into that call,
 * and the task yields whatever the call returns. Two methods also do a small step inside the task:
 * one turns a stored application setting into a bool, and one keeps only the first row of a
 * dynamic table query. No method here holds state, so any ordering between calls comes from the
 * synchronous members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Utilities;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : IAgentPlugin, IFrameworkPlugin, ICentralDataStore, IDordeTorPluginType
    {
        /// <inheritdoc/>
        public Task<List<string>> GetAntiVirusSafeListedAvGroupsAsync()
        {
            // Task.Run moves the blocking read off the caller's thread. If the synchronous call
            // throws, the exception is stored in the returned task and rethrown when the task is
            // awaited, not when this method is called.
            return Task.Run(() => GetAntiVirusSafeListedAvGroups());
        }

        /// <inheritdoc/>
        public Task<long> GetAntivirusScanEstimatedTimeAsync()
        {
            // No cancellation token is passed to Task.Run, so once queued the estimate lookup runs
            // to completion even if the caller stops waiting.
            return Task.Run(() => GetAntivirusScanEstimatedTime());
        }

        /// <inheritdoc/>
        public Task<List<AntiVirusDetails>> GetAntiVirusFixDetailsAsync(long antiVirusId)
        {
            // The lambda captures antiVirusId, a long that is never reassigned, so the queued call
            // uses exactly the value given here.
            return Task.Run(() => GetAntiVirusFixDetails(antiVirusId));
        }

        /// <inheritdoc/>
        public Task<AntiVirus> GetAntiVirusLatestScanResultAsync()
        {
            return Task.Run(() => GetAntiVirusLatestScanResult());
        }

        /// <inheritdoc/>
        public Task<bool> IsCaseExistAsync()
        {
            // The awaited result is the bool from IsCaseExist, passed through without change.
            return Task.Run(() => IsCaseExist());
        }

        /// <inheritdoc/>
        public Task<List<AlertDetails>> GetAlertDetailsToBeProcessedAsync(bool showSkip = false)
        {
            // When callers omit showSkip, it defaults to false and is forwarded as is, so leaving
            // it out gives the same call as passing false.
            return Task.Run(() => GetAlertDetailsToBeProcessed(showSkip));
        }

        /// <inheritdoc/>
        public Task<bool> ShowManualCaseAsync()
        {
            return Task.Run(() => ShowManualCase());
        }

        /// <summary>
        /// Queues IsShowSkip and returns its bool. If a caller starts UpdateUserSkipInAlertsAsync
        /// and then this method without awaiting the first task, the two thread-pool tasks may run
        /// in either order.
        /// </summary>
        public Task<bool> IsShowSkipAsync()
        {
            return Task.Run(() => IsShowSkip());
        }

        /// <inheritdoc/>
        public Task<bool> UpdateUserSkipInAlertsAsync(bool shouldShowSkip)
        {
            // shouldShowSkip is a bool that is never reassigned, so the queued update sees the
            // value given at call time.
            return Task.Run(() => UpdateUserSkipInAlerts(shouldShowSkip));
        }

        /// <inheritdoc/>
        public Task<Tuple<EHardwareStatus, bool, bool>> GetHardWareStatusAndAlertTypeAsync()
        {
            // The tuple comes straight from GetHardWareStatusAndAlertType; this wrapper neither
            // unpacks nor inspects its three items.
            return Task.Run(() => GetHardWareStatusAndAlertType());
        }

        /// <inheritdoc/>
        public Task<long> GetLastHwScanTimeAsync()
        {
            return Task.Run(() => GetLastHwScanTime());
        }

        /// <inheritdoc/>
        public Task<int> GetSystemEndOfLifeRemainingDaysAsync()
        {
            return Task.Run(() => GetSystemEndOfLifeRemainingDays());
        }

        /// <inheritdoc/>
        public Task<bool> SaveTorritixConnectDetailsAsync(TorritixConnectDetails torritixConnectDetails)
        {
            // The closure holds the reference to torritixConnectDetails, not a copy. If the caller
            // changes that object before the queued task runs, the save sees those changes.
            return Task.Run(() => SaveTorritixConnectDetails(torritixConnectDetails));
        }

        /// <inheritdoc/>
        public Task<bool> SaveCdmDataMigrationAsync(CdmDataMigration cdmDataMigration)
        {
            return Task.Run(() => SaveCdmDataMigration(cdmDataMigration));
        }

        /// <inheritdoc/>
        public Task<bool> SaveDataMigrationSettingsAsync(DataMigrationSettings dataMigrationSettings)
        {
            return Task.Run(() => SaveDataMigrationSettings(dataMigrationSettings));
        }

        /// <inheritdoc/>
        public Task<bool> SaveDataMigrationCommonFilesAsync(DataMigrationCommonFiles dataMigrationSettings)
        {
            // The parameter is named dataMigrationSettings but holds a DataMigrationCommonFiles
            // instance, which goes to SaveDataMigrationCommonFiles.
            return Task.Run(() => SaveDataMigrationCommonFiles(dataMigrationSettings));
        }

        /// <inheritdoc/>
        public Task<TorritixConnectDetails> GetTorritixConnectDetailsAsync()
        {
            return Task.Run(() => GetTorritixConnectDetails());
        }

        /// <inheritdoc/>
        public Task<bool> SaveDriverScanAsync(DriverScan driverScanDetails)
        {
            return Task.Run(() => SaveDriverScan(driverScanDetails));
        }

        /// <inheritdoc/>
        public Task<bool> SaveDriverScanDetailsAsync(List<DriverScanDetails> driverDetails)
        {
            // Only the list reference is captured. Adding to or removing from driverDetails while
            // the task is pending changes what the synchronous save receives.
            return Task.Run(() => SaveDriverScanDetails(driverDetails));
        }

        /// <inheritdoc/>
        public Task<bool> SaveDriverInstallDetailsAsync(List<FileProgress> fileProgress, uint restorePoint, string sessionId,
                                                        EScanSource DriverInstallType, ELaunchContext launchContext)
        {
            // All five arguments reach SaveDriverInstallDetails in their declared order, including
            // the uint restorePoint and the value passed as DriverInstallType.
            return Task.Run(() => SaveDriverInstallDetails(fileProgress, restorePoint, sessionId, DriverInstallType, launchContext));
        }

        /// <inheritdoc/>
        public Task<int> GetAppCrashBsodCountInLast24HoursAsync()
        {
            return Task.Run(() => GetAppCrashBsodCountInLast24Hours());
        }

        /// <inheritdoc/>
        public Task<string> GetCheckSumDetailsAsync(EDriverType heartBeatdata)
        {
            // The enum heartBeatdata is forwarded untouched, and the returned string is whatever
            // GetCheckSumDetails yields.
            return Task.Run(() => GetCheckSumDetails(heartBeatdata));
        }

        /// <inheritdoc/>
        public Task<bool> SaveCheckSumDetailsAsync(CheckSumDetails checkSumData)
        {
            return Task.Run(() => SaveCheckSumDetails(checkSumData));
        }

        /// <inheritdoc/>
        public Task<DataMigrationCommonFiles> GetMigrationCommonFilesByMigrationIdAsync(string migrationId)
        {
            // migrationId is not checked here, so a null or empty id reaches
            // GetMigrationCommonFilesByMigrationId as given.
            return Task.Run(() => GetMigrationCommonFilesByMigrationId(migrationId));
        }

        /// <inheritdoc/>
        public Task<DataMigrationSettings> GetMigrationSettingsByMigrationIdAsync(string migrationId)
        {
            return Task.Run(() => GetMigrationSettingsByMigrationId(migrationId));
        }

        /// <inheritdoc/>
        public Task<UpdateDependency> GetDriverDependencyAsync(long recordId)
        {
            // recordId, a long, is captured and forwarded with no range check in this wrapper.
            return Task.Run(() => GetDriverDependency(recordId));
        }

        /// <inheritdoc/>
        public Task<bool> IsDriverScanRequiredAsync()
        {
            return Task.Run(() => IsDriverScanRequired());
        }

        /// <inheritdoc/>
        public Task<List<DriverScanDetails>> GetAllLastScanDriverDetailsAsync()
        {
            return Task.Run(() => GetAllLastScanDriverDetails());
        }

        /// <inheritdoc/>
        public Task<bool> SaveAppCrashDetailsAsync(AppCrash appCrash)
        {
            // The synchronous target's name differs from this method's: it calls SaveAppCrash with
            // the same AppCrash reference.
            return Task.Run(() => SaveAppCrash(appCrash));
        }

        /// <inheritdoc/>
        public Task<DriverScan> GetLastDriverScanCompleteDetailsAsync()
        {
            return Task.Run(() => GetLastDriverScanCompleteDetails());
        }

        /// <inheritdoc/>
        public Task<List<DriverScanDetails>> GetLastScanDriverDetailsAsync()
        {
            return Task.Run(() => GetLastScanDriverDetails());
        }

        /// <inheritdoc/>
        public Task<List<DriverScanDetails>> GetAllScanDriverDetailsAsync()
        {
            return Task.Run(() => GetAllScanDriverDetails());
        }

        /// <inheritdoc/>
        public Task<List<DriverScanDetails>> GetLastScanDriverDetailsByScanTypeAsync(EScanSource scanSource)
        {
            return Task.Run(() => GetLastScanDriverDetailsByScanType(scanSource));
        }

        /// <inheritdoc/>
        public Task<long> GetCleanFilesEstimatedTimeAsync()
        {
            return Task.Run(() => GetCleanFilesEstimatedTime());
        }

        /// <inheritdoc/>
        public Task<bool> IsUIConnectedAsync()
        {
            // Reads EAppSetting.IsUIConnected through GetAppSettingValue and converts the string
            // with GetBoolValueFromString(false). Both steps run inside the task, so neither the
            // setting lookup nor the conversion runs on the caller's thread.
            return Task.Run(() => GetAppSettingValue(EAppSetting.IsUIConnected).GetBoolValueFromString(false));
        }

        /// <inheritdoc/>
        public Task<List<CleanFile>> GetCleanFilesAsync()
        {
            return Task.Run(() => GetCleanFiles());
        }

        /// <inheritdoc/>
        public Task<List<TunePerformance>> GetTunePerformanceAsync()
        {
            return Task.Run(() => GetTunePerformance());
        }

        /// <inheritdoc/>
        public Task<long> GetTunePerformanceEstimatedTimeAsync()
        {
            return Task.Run(() => GetTunePerformanceEstimatedTime());
        }

        /// <inheritdoc/>
        public Task<List<CdmDataMigration>> GetCdmDataMigrationsAsync()
        {
            // Calls GetCdmDataMigration, singular, and returns its list unchanged.
            return Task.Run(() => GetCdmDataMigration());
        }

        /// <inheritdoc/>
        public Task<List<DataMigrationSettings>> GetDataMigrationSettingsAsync()
        {
            return Task.Run(() => GetDataMigrationSettings());
        }

        /// <inheritdoc/>
        public Task<List<DataMigrationCommonFiles>> GetDataMigrationCommonFilesAsync()
        {
            return Task.Run(() => GetDataMigrationCommonFiles());
        }

        /// <inheritdoc/>
        public Task<long> GetHardwareScanEstimatedTimeAsync()
        {
            return Task.Run(() => GetHardwareScanEstimatedTime());
        }

        /// <inheritdoc/>
        public Task<List<HardwareDiagResults>> GetHardwareDiagsAsync()
        {
            return Task.Run(() => GetHardwareDiags());
        }

        /// <summary>
        /// Queues GetHardwareDiagResultDetails and returns its list unchanged; with no parameters,
        /// nothing is captured.
        /// </summary>
        public Task<List<HardwareDiagResultDetails>> GetHardwareDiagResultDetailsAsync()
        {
            return Task.Run(() => GetHardwareDiagResultDetails());
        }

        /// <inheritdoc/>
        public Task<List<HardwareTestHistory>> GetHardwareTestHistoryDetailsAsync(DateTime startDate, DateTime endDate)
        {
            // DateTime is a value type and neither parameter is reassigned, so the queued call
            // reads exactly the range passed here. This wrapper does not check that startDate
            // precedes endDate.
            return Task.Run(() => GetHardwareTestHistoryDetails(startDate, endDate));
        }

        /// <inheritdoc/>
        public Task<long> GetDriverScanEstimatedTimeAsync()
        {
            return Task.Run(() => GetDriverScanEstimatedTime());
        }

        /// <inheritdoc/>
        public Task<List<DriverScan>> GetDriverDetailsAsync()
        {
            return Task.Run(() => GetDriverDetails());
        }

        /// <inheritdoc/>
        public Task<List<DriverScanDetails>> GetDriverScanDetailsByScanIdAsync(long driverScanId)
        {
            // driverScanId is captured as a long and passed straight to
            // GetDriverScanDetailsByScanId.
            return Task.Run(() => GetDriverScanDetailsByScanId(driverScanId));
        }

        /// <inheritdoc/>
        public Task<List<DriverScanDetails>> GetDriverScanDetailsAsync()
        {
            return Task.Run(() => GetDriverScanDetails());
        }

        /// <inheritdoc/>
        public Task<List<DriverInstallDetails>> GetDriverInstallDetailsAsync()
        {
            return Task.Run(() => GetDriverInstallDetails());
        }

        /// <inheritdoc/>
        public Task<List<string>> GetDriverDetailsForInstalledDriversAsync()
        {
            return Task.Run(() => GetDriverDetailsForInstalledDrivers());
        }

        /// <inheritdoc/>
        public Task<List<CaseDetails>> GetCaseDetailsAsync()
        {
            return Task.Run(() => GetCaseDetails());
        }

        /// <inheritdoc/>
        public Task<CaseDetails> GetCaseDetailsByCaseIdAsync(string caseId)
        {
            return Task.Run(() => GetCaseDetailsByCaseId(caseId));
        }

        /// <inheritdoc/>
        public Task<List<BsodAlertDetails>> GetBsodAlertDetailsAsync()
        {
            return Task.Run(() => GetBsodAlertDetails());
        }

        /// <inheritdoc/>
        public Task<List<OptimizeNetwork>> GetOptimizeNetworkAsync()
        {
            return Task.Run(() => GetOptimizeNetwork());
        }

        /// <inheritdoc/>
        public Task<List<AntiVirus>> GetAntiVirusScanDetailsAsync()
        {
            return Task.Run(() => GetAntiVirusScanDetails());
        }

        /// <inheritdoc/>
        public Task<bool> SaveSystemChangeAsync(SystemChangeInfo systemChangeInfo)
        {
            // Forwards to SaveSystemChangeDetails, whose name differs from this method's, with the
            // same SystemChangeInfo reference.
            return Task.Run(() => SaveSystemChangeDetails(systemChangeInfo));
        }

        /// <inheritdoc/>
        public Task<dynamic?> GetDynamicDataAsync(string tableName)
        {
            // FirstOrDefault keeps only the first row GetDynamicData returns for tableName, or the
            // default when there are none. Because it runs inside the lambda, the sequence is also
            // enumerated on the thread pool.
            return Task.Run(() => GetDynamicData(tableName)
                               .FirstOrDefault());
        }

        /// <inheritdoc/>
        public Task<IEnumerable<AlertDetails>> GetRecentlyProcessedAlertsAsync()
        {
            return Task.Run(() => GetRecentlyProcessedAlerts());
        }

        /// <inheritdoc/>
        public Task<bool> SaveAlertDetailsAsync(IEnumerable<AlertDetails> alertDetails, string batchId, bool isEnqued = false,
                                                bool isManualAlert = false, bool? isSkip = null)
        {
            // If omitted, isEnqued, isManualAlert and isSkip keep their defaults of false, false
            // and null. A null isSkip is forwarded as null and is not turned into false here.
            return Task.Run(() => SaveAlertDetails(alertDetails, batchId, isEnqued, isManualAlert, isSkip));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateBatchIdAsync(string oldBatchId, string newBatchId)
        {
            // oldBatchId and newBatchId reach UpdateBatchId in the same order as declared, with no
            // check that they differ.
            return Task.Run(() => UpdateBatchId(oldBatchId, newBatchId));
        }

        /// <inheritdoc/>
        public Task<IEnumerable<AlertDetails>> GetLastDeniedAlertDetailsAsync()
        {
            return Task.Run(() => GetLastDeniedAlertDetails());
        }

        /// <inheritdoc/>
        public Task<List<AlertDetails>> GetAllAlertsBasedOnAlertStatusAsync(EAlertStatus eAlertStatus)
        {
            // eAlertStatus is an enum captured by value and forwarded unchanged to the synchronous
            // query.
            return Task.Run(() => GetAllAlertsBasedOnAlertStatus(eAlertStatus));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateAlertSkipStatusAsync(string batchId)
        {
            return Task.Run(() => UpdateAlertSkipStatus(batchId));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateAlertStatusAsync(string batchId, EAlertStatus alertStatus, bool isExpiredWarranty = false)
        {
            // When omitted, isExpiredWarranty defaults to false. batchId and alertStatus are
            // forwarded in declared order.
            return Task.Run(() => UpdateAlertStatus(batchId, alertStatus, isExpiredWarranty));
        }

        /// <inheritdoc/>
        public Task<List<AlertDetails>> GetAllDroppedAlertsAsync()
        {
            return Task.Run(() => GetAllDroppedAlerts());
        }

        /// <inheritdoc/>
        public Task<bool> UpdateAlertSentTimestampAsync(AlertDetails alert)
        {
            // The alert reference is captured, so changes made to that object before the task runs
            // are visible to UpdateAlertSentTimestamp.
            return Task.Run(() => UpdateAlertSentTimestamp(alert));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateEnqueueBatchesAsync(bool isEnqued, string batchId)
        {
            // Here isEnqued comes before batchId, matching UpdateEnqueueBatches, whereas
            // UpdateAlertStatusAsync puts batchId first; keep the order when calling.
            return Task.Run(() => UpdateEnqueueBatches(isEnqued, batchId));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateAlertStatusToProcessedAsync(bool isManual = false)
        {
            // When omitted, isManual defaults to false.
            return Task.Run(() => UpdateAlertStatusToProcessed(isManual));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateCaseDetailsInAlertsAsync(string caseId, IEnumerable<AlertDetails> filteredAlerts)
        {
            // filteredAlerts is passed as given. If it is a deferred query, any enumeration
            // happens in UpdateCaseDetailsInAlerts on the thread pool, not at this call.
            return Task.Run(() => UpdateCaseDetailsInAlerts(caseId, filteredAlerts));
        }

        /// <inheritdoc/>
        public Task<bool> SaveCaseDetailsAsync(List<CaseDetails> caseDetails)
        {
            // The caseDetails list reference is captured, so changes to it before the task runs
            // reach SaveCaseDetails.
            return Task.Run(() => SaveCaseDetails(caseDetails));
        }

        /// <inheritdoc/>
        public Task<bool> UpdateLastSevenDaysCaseDetailsAsync()
        {
            // Takes no input; the returned bool comes straight from
            // UpdateLastSevenDaysCaseDetails.
            return Task.Run(() => UpdateLastSevenDaysCaseDetails());
        }

        /// <inheritdoc/>
        public Task<List<AlertDetails>> GetAlertsOfLastUpdatedBatchWithRecommendationAsync()
        {
            // Returns the list from GetAlertsOfLastUpdatedBatchWithRecommendation unchanged.
            return Task.Run(() => GetAlertsOfLastUpdatedBatchWithRecommendation());
        }
    }
}
