/*
 * Reads data from the central data store and reshapes it for callers: alerts, install and asset
 * details, connect details, crash counts, checksums, migration results and driver scans. Most
 * methods follow one pattern through the partial class's shared UnitOfWork and _logger members:
 * begin a transaction, read one repository, commit, then map the entity rows into domain-model
 * objects or simple values. In their catch blocks the methods log the message, call
 * RollbackTransaction and return a fallback such as an empty list, zero, an empty string, null or
 * a default object, so a caller cannot tell a failure from absent data. Alert reads go through
 * GetAlertDomainModel, which both GetAlertDetails and
 * GetAlertsOfLastUpdatedBatchWithRecommendation use, and GetRecentlyProcessedAlerts filters
 * GetAlertDetails output further. Most stored times are Unix timestamps that are converted with
 * ConvertToSystemDateTimeFromUnixTimeStamp and compared against local DateTime.Now.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.Versioning;
using AlertDetails = Torritix.DordeTor.Client.DomainModel.AlertDetails;
using InstallDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.InstallDetails;
using CheckSumDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.CheckSumDetails;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// Central Data store class
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Returns the alerts processed in the last hour that have a recommendation status
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AlertDetails> GetRecentlyProcessedAlerts()
        {
            try
            {
                var details = GetAlertDetails();
                // Keeps alerts stamped within the last hour whose recommendation exists and has a
                // status other than Undefined. An alert stamped 40 minutes ago with status Denied
                // passes, and one stamped 61 minutes ago does not. The Where is deferred, so the
                // one-hour window is measured against the clock at the moment the caller
                // enumerates the result.
                return details?.Where(x => x.AlertTimeStamp.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddHours(-1)
                                     && x.AlertRecommendations != null && x.AlertRecommendations.RecommendationStatus != ERecommendationStatus.Undefined);
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occurred while getting recently processed Alerts: {ex}");
            }
            // Reached only after an exception, and gives an empty list rather than null.
            return new List<AlertDetails>();
        }

        /// <summary>
        /// Builds domain copies of alerts modified in the past 24 hours whose recommendation status
        /// is Denied, and returns an empty list when none qualify.
        /// </summary>
        public IEnumerable<AlertDetails> GetLastDeniedAlertDetails()
        {
            var deniedAlerts = new List<AlertDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                // ModifiedTime is a Unix timestamp. With the clock at 10:00, a row modified at
                // 10:30 the previous day qualifies and one modified at 09:30 does not. ToList
                // loads the rows before the commit below.
                var alertsList = UnitOfWork.Repository<Entities.AlertDetails>().Read()
                                                                    .Where(item => item.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-1) &&
                                                                                                                item.AlertRecommendations.RecommendationStatus == ERecommendationStatus.Denied)
                                                                    .ToList();
                UnitOfWork.CommitTransaction();
                if (alertsList != null && alertsList.Count > 0)
                {
                    foreach (var alert in alertsList)
                    {
                        var alertDetails = new AlertDetails();
                        alert.CopyTo(alertDetails);
                        if (alert.AlertRecommendations != null)
                        {
                            // After the general copy, the status, service type, recommended
                            // service type and ReplacebleUnit fields are assigned explicitly from
                            // the entity, so these four match the stored values in the returned
                            // model.
                            alert.AlertRecommendations.CopyTo(alertDetails.AlertRecommendations);
                            alertDetails.AlertRecommendations.RecommendationStatus = alert.AlertRecommendations.RecommendationStatus;
                            alertDetails.AlertRecommendations.ServiceType = alert.AlertRecommendations.ServiceType;
                            alertDetails.AlertRecommendations.RecommendedServiceType = alert.AlertRecommendations.RecommendedServiceType;
                            alertDetails.AlertRecommendations.ReplacebleUnit = alert.AlertRecommendations.ReplacebleUnit;
                        }
                        deniedAlerts.Add(alertDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while GetLastDeniedAlertDetails : " + ex.Message);
                // Rollback follows the log so the transaction begun above is closed. Any alerts
                // added to the list before the exception stay in the returned list.
                UnitOfWork.RollbackTransaction();
            }
            return deniedAlerts;
        }

        /// <summary>
        /// Method to get unix timestamp of the available upgrade
        /// </summary>
        /// <returns></returns>
        private long GetUpgradeUnixTimestamp()
        {
            // Takes the first InstallDetails row and returns its UpgradeDateTime as stored,
            // without converting it.
            try
            {
                UnitOfWork.BeginTransaction();
                var installDetails = UnitOfWork.Repository<InstallDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                // When no row exists, installDetails is null and the property access throws. The
                // catch path then returns 0, so 0 stands for both a missing record and a failed
                // read.
                return installDetails.UpgradeDateTime;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured in GetUpgradeUnixTimestamp : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return 0;
        }

        /// <summary>
        /// Get Alerts for Last alert Updated Batch
        /// </summary>
        private List<AlertDetails> GetAlertsOfLastUpdatedBatchWithRecommendation()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // All alert rows are read once. The filters and the batch lookup below run over
                // this same sequence after the commit.
                var allAlerts = UnitOfWork.Repository<Entities.AlertDetails>().Read();
                UnitOfWork.CommitTransaction();
                if (allAlerts != null && allAlerts.Any())
                {
                    // An alert qualifies when its status is ProactiveAlertReceived or
                    // RecommendationAvailable and its recommendation is dated within the last 28
                    // days.
                    var aletWithProactiveRecommendation = allAlerts.Where((a) => (a.AlertStatus == EAlertStatus.ProactiveAlertReceived || a.AlertStatus == EAlertStatus.RecommendationAvailable) && a.AlertRecommendations.RecommendationDateTime.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-28));
                    if (aletWithProactiveRecommendation != null && aletWithProactiveRecommendation.Any())
                    {
                        // The most recently modified qualifying alert picks the batch. For
                        // example, qualifying alert A is in batch 7 and was modified at 100,
                        // qualifying alert B is in batch 9 and was modified at 200, and a Skipped
                        // alert C is also in batch 9. Here B wins, so batch 9 is chosen.
                        var lastUpdatedAlert = aletWithProactiveRecommendation.OrderByDescending(a => a.ModifiedTime).FirstOrDefault();
                        // Every alert in that batch is returned whatever its own status or date,
                        // so in the example both B and C come back.
                        var alertsForTheLastUpdatedBatch = allAlerts.Where((x) => x.BatchId == lastUpdatedAlert.BatchId);
                        _logger.Debug($"Count of alertsForTheLastUpdatedBatch: {alertsForTheLastUpdatedBatch.Count()}");
                        return GetAlertDomainModel(alertsForTheLastUpdatedBatch.ToList());
                    }
                }
                _logger.Debug("No alerts for the last updated batch with recommendation.");
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured in GetAlertsOfLastUpdatedBatchWithRecommendation : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return new List<AlertDetails>();
        }

        /// <summary>
        /// Method to fetch alert details from CentralDataStore
        /// </summary>
        /// <returns></returns>
        private List<AlertDetails> GetAlertDetails()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Reads every alert row with no filtering. The conversion through
                // GetAlertDomainModel runs inside the try, so mapping errors also land in the
                // catch.
                var alertList = UnitOfWork.Repository<Entities.AlertDetails>().Read().ToList();
                UnitOfWork.CommitTransaction();
                return GetAlertDomainModel(alertList);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during Getting Alert Details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return new List<AlertDetails>();
        }

        /// <summary>
        /// Convert AlertDetails Entity list to AlertDomainModel list
        /// </summary>
        /// <param name="alerts"></param>
        /// <returns></returns>
        private List<AlertDetails> GetAlertDomainModel(List<Entities.AlertDetails> alerts)
        {
            // Produces exactly one domain object per entity, in input order, so the incoming and
            // outgoing counts in the debug log are equal. This method catches nothing; the callers
            // in this file call it inside their try blocks.
            var domainAlerts = new List<AlertDetails>();
            foreach (var entry in alerts)
            {
                var alertDetails = new AlertDetails();
                entry.CopyTo(alertDetails);
                if (entry.AlertRecommendations != null)
                {
                    // Only the recommendation object goes through CopyTo here. Unlike
                    // GetLastDeniedAlertDetails, no recommendation fields are assigned one by one
                    // afterwards.
                    entry.AlertRecommendations.CopyTo(alertDetails.AlertRecommendations);
                }
                domainAlerts.Add(alertDetails);
            }
            _logger.Debug($"GetAlertDomainModel: incoming [{alerts.Count}], outgoing [{domainAlerts.Count}]");
            return domainAlerts;
        }

        /// <summary>
        /// Method to fetch alert details from CentralDataStore
        /// </summary>
        /// <returns></returns>
        private List<Entities.AlertDetails> GetAlertDetailsEntity()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Returns the entity rows without mapping them. If Read gives null, the
                // null-conditional makes the method return null; the empty list comes only from
                // the catch path.
                var alertList = UnitOfWork.Repository<Entities.AlertDetails>().Read()?.ToList();
                UnitOfWork.CommitTransaction();
                return alertList;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during GetAlertDetailsEntity : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return new List<Entities.AlertDetails>();
        }

        /// <summary>
        /// Method to get hardware status and alert type
        /// </summary>
        /// <param name="alertList"></param>
        /// <param name="status"></param>
        /// <param name="isAnyBatteryAlert"></param>
        private static void GetHardWareStatusAndAlertTypeInternal(IEnumerable<Entities.AlertDetails> alertList, ref EHardwareStatus status, ref bool isAnyBatteryAlert)
        {
            // An alert counts only if all of these hold: it is not from the Preboot event source,
            // ShowSkip is true (a null ShowSkip counts as false), and its status is neither
            // PrebootPrescanAlreadyExists nor Skipped.
            var alerts = alertList.Where(x => x.EventSource != EEventSource.Preboot
                                                    && x.ShowSkip.GetValueOrDefault() && x.AlertStatus != EAlertStatus.PrebootPrescanAlreadyExists
                                                    && x.AlertStatus != EAlertStatus.Skipped);
            // When nothing passes the filter, both ref arguments keep the values the caller set,
            // so those values act as the defaults. The battery check ignores case, so BATTERY and
            // battery both set isAnyBatteryAlert.
            if (alerts != null && alerts.Any())
            {
                /// Fetch Hardware status based on alert's commodity value
                status = DiagnosticUtility.GetHardwareStatus(alerts.Select(x => x.Commodity));
                /// Check for any battery alert
                isAnyBatteryAlert = alerts.Any(x => string.Compare(x.Commodity, "Battery", StringComparison.OrdinalIgnoreCase) == 0);
            }
        }

        /// <summary>
        /// Method to fetch Device Asset Details(product line descr & shipped date) from CentralDataStore
        /// </summary>
        /// <returns></returns>
        private DomainModel.AssetDetails GetDeviceAssetDetails()
        {
            // The result and its RetailInfo are created up front, so callers get a non-null object
            // with a non-null RetailInfo. Its fields stay at their defaults when no row exists or
            // the read fails.
            DomainModel.AssetDetails assetDetails = new()
            {
                RetailInfo = new DomainModel.RetailInfo()
            };
            try
            {
                UnitOfWork.BeginTransaction();
                var assetDataValue = UnitOfWork.Repository<Entities.AssetDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                if (assetDataValue != null)
                {
                    assetDetails.CompanyNumber = assetDataValue.CompanyNumber;
                    assetDetails.LocalChannel = assetDataValue.LocalChannel;
                    assetDetails.ProductLOB = assetDataValue.ProductLOB;
                    // ShippedDate is stored as a Unix timestamp and converted to a DateTime here.
                    // The other fields are copied as stored, with ProductLineDesc going into
                    // ProductLineDescription.
                    assetDetails.ShippedDate = assetDataValue.ShippedDate.ConvertToSystemDateTimeFromUnixTimeStamp(); 
                    assetDetails.ProductLineDescription = assetDataValue.ProductLineDesc;
                    assetDetails.RetailInfo.RetailTag = assetDataValue.RetailTag;
                    assetDetails.RetailInfo.RetailTagRegistration = assetDataValue.RetailTagRegistration;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("DataStoreException occured in GetProxy: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return assetDetails;
        }

        /// <summary>
        /// Method to fetch Torritix connect details from CentralDataStore
        /// </summary>
        /// <returns></returns>
        public Torritix.DordeTor.Client.DomainModel.TorritixConnectDetails GetTorritixConnectDetails()
        {
            // Starts as an empty object, so a missing row, a null repository or a failed read all
            // return a default instance rather than null.
            DomainModel.TorritixConnectDetails torritixConnectDetails = new();
            try
            {
                IRepository<Entities.TorritixConnectDetails> repository = UnitOfWork.Repository<Entities.TorritixConnectDetails>();
                // The transaction is begun only when the repository exists, so a null repository
                // skips both Begin and Commit.
                if (repository != null)
                {
                    UnitOfWork.BeginTransaction();
                    Entities.TorritixConnectDetails torritixConnectDetailsObj = repository.Read()?.FirstOrDefault();
                    UnitOfWork.CommitTransaction();
                    if (torritixConnectDetailsObj != null)
                    {
                        // CopyTo fills the shared fields first. Both timestamps are then
                        // overwritten with DateTime values converted from their Unix-format entity
                        // fields.
                        torritixConnectDetailsObj.CopyTo(torritixConnectDetails);
                        torritixConnectDetails.TorritixConnectTimeStamp = torritixConnectDetailsObj.TorritixConnectTimeStampUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp();
                        torritixConnectDetails.ToolKitTimeStamp = torritixConnectDetailsObj.ToolKitTimeStampUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured during Reading the torritix connect Details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return torritixConnectDetails;
        }

        /// <summary>
        /// Get the count of app crash and BSOD in past 24 hours
        /// </summary>
        /// <returns></returns>
        public int GetAppCrashBsodCountInLast24Hours()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var appCrashBsodDetailsEntity = UnitOfWork.Repository<AppCrashBsodDetails>().Read();
                // The count runs inside the transaction, before the commit. AppCrash.DateTime is a
                // string: null or empty values are skipped, and the rest go through
                // Convert.ToDateTime with the current culture. Text it cannot parse throws, which
                // sends the method to the catch and a result of 0. At 10:00, an entry from 11:00
                // the day before is counted and one from 09:00 the day before is not.
                var numberOfRecords = appCrashBsodDetailsEntity.Count(x => (!string.IsNullOrEmpty(x.AppCrash.DateTime)) && Convert.ToDateTime(x.AppCrash.DateTime) >= DateTime.Now.AddHours(-24));
                UnitOfWork.CommitTransaction();
                return numberOfRecords;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during Get App crash count : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return 0;
        }

        /// <summary>
        /// Get the latest checksum details
        /// </summary>
        /// <returns></returns>
        public string GetCheckSumDetails(EDriverType heartBeatdata)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Rows are sorted by descending ID, and the first whose Type equals the enum
                // member's name from ToString is taken, so the newest stored checksum for that
                // type wins.
                var latestCheckSum = UnitOfWork.Repository<CheckSumDetails>().Read()?.OrderByDescending(x => x.ID).FirstOrDefault(x => x.Type == heartBeatdata.ToString());
                UnitOfWork.CommitTransaction();
                // An empty string means no matching row; the catch path also returns an empty
                // string after a failed read.
                if (latestCheckSum == null)
                {
                    return string.Empty;
                }
                else
                {
                    return latestCheckSum.CheckSumValue.ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured While getting GetCheckSumDetails  : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return string.Empty;
        }

        /// <summary>
        /// This method is used to get DataMigration Common Files Details
        /// </summary>
        /// <param name="migrationId"></param>
        /// <returns></returns>
        public DomainModel.DataMigrationCommonFiles GetMigrationCommonFilesByMigrationId(string migrationId)
        {
            // Null is returned for a null or empty id, when no row matches, and after an
            // exception.
            DomainModel.DataMigrationCommonFiles dataMigrationCommonFilesDetails = null;
            if (!string.IsNullOrEmpty(migrationId))
            {
                try
                {
                    UnitOfWork.BeginTransaction();
                    // Ids are compared as text. The stored DataMigrationId is turned into a string
                    // and compared ordinally with the argument, so the argument must match that
                    // text exactly, including case.
                    Entities.DataMigrationCommonFiles dataMigrationCommonFilesDetail = UnitOfWork.Repository<Entities.DataMigrationCommonFiles>().Read().FirstOrDefault(x => x.DataMigrationId.ToString() == migrationId);
                    UnitOfWork.CommitTransaction();
                    if (dataMigrationCommonFilesDetail != null)
                    {
                        // Only the listed id, file count and byte fields are copied into a new
                        // domain object.
                        dataMigrationCommonFilesDetails = new DomainModel.DataMigrationCommonFiles()
                        {
                            DataMigrationId = dataMigrationCommonFilesDetail.DataMigrationId,
                            SuccessFileCount = dataMigrationCommonFilesDetail.SuccessFileCount,
                            SkippedFileCount = dataMigrationCommonFilesDetail.SkippedFileCount,
                            DataTransferredInBytes = dataMigrationCommonFilesDetail.DataTransferredInBytes,
                            FileBackedUpOrReplacedCount = dataMigrationCommonFilesDetail.FileBackedUpOrReplacedCount,
                            AlreadyExistingDataInBytes = dataMigrationCommonFilesDetail.AlreadyExistingDataInBytes,
                        };
                    }
                    // This info line is written whether or not a row was found.
                    _logger.Info("Get Migration CommonFiles details");
                }
                catch (Exception ex)
                {
                    _logger.Error("Error occured while executing GetMigrationCommonFilesByMigrationId : " + ex.Message);
                    UnitOfWork.RollbackTransaction();
                }
            }
            return dataMigrationCommonFilesDetails;
        }

        /// <summary>
        /// This method is used to get DataMigration Settings details for specific migration id
        /// </summary>
        /// <param name="migrationId"></param>
        /// <returns></returns>
        public DomainModel.DataMigrationSettings GetMigrationSettingsByMigrationId(string migrationId)
        {
            DomainModel.DataMigrationSettings dataMigrationSettingsDetails = null;
            if (!string.IsNullOrEmpty(migrationId))
            {
                try
                {
                    UnitOfWork.BeginTransaction();
                    // Uses the same lookup rules as GetMigrationCommonFilesByMigrationId: null for
                    // an empty id, no match or an error, and a text comparison of DataMigrationId
                    // with the argument.
                    Entities.DataMigrationSettings dataMigrationSetting = UnitOfWork.Repository<Entities.DataMigrationSettings>().Read().FirstOrDefault(x => x.DataMigrationId.ToString() == migrationId);
                    UnitOfWork.CommitTransaction();
                    if (dataMigrationSetting != null)
                    {
                        // Only the id, the success and skipped settings counts, and the
                        // transferred byte total are carried over.
                        dataMigrationSettingsDetails = new DomainModel.DataMigrationSettings()
                        {
                            DataMigrationId = dataMigrationSetting.DataMigrationId,
                            SuccessSettingsCount = dataMigrationSetting.SuccessSettingsCount,
                            SkippedSettingsCount = dataMigrationSetting.SkippedSettingsCount,
                            DataTransferredInBytes = dataMigrationSetting.DataTransferredInBytes
                        };
                    }
                    _logger.Info("Get Migration Settings details");
                }
                catch (Exception ex)
                {
                    _logger.Error("Error occured while executing GetMigrationSettingsByMigrationId: " + ex.Message);
                    UnitOfWork.RollbackTransaction();
                }
            }
            return dataMigrationSettingsDetails;
        }

        /// <summary>
        /// Method to check the last DriverScan complete date is 30mins older or not
        /// </summary>
        /// <returns></returns>
        private bool IsDriverScanRequired()
        {
            // Defaults to true, so a scan counts as required when no completed scan exists or the
            // read fails.
            bool isDriverScanRequired = true;
            try
            {
                UnitOfWork.BeginTransaction();
                // The newest completed scan is the one with the highest ID. Take(1) followed by
                // FirstOrDefault yields that same single row.
                var driverscan = UnitOfWork.Repository<DriverScan>().Read()
                    .Where(x => x.Status == EDriverScanStatus.Completed.ToString()).OrderByDescending(x => x.ID).Take(1).FirstOrDefault();
                if (driverscan != null)
                {
                    // A scan is required when the last one finished 30 minutes ago or earlier. At
                    // 10:00, a scan modified at 09:40 gives false, and one modified at exactly
                    // 09:30 gives true because the comparison includes equality.
                    isDriverScanRequired = driverscan.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() <= DateTime.Now.AddMinutes(-30);
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during Reading the DriverScanRanInLastThirtyMinutes : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return isDriverScanRequired;
        }

        /// <summary>
        /// Method to get the last time DriverScan completed
        /// </summary>
        /// <returns></returns>
        private DomainModel.DriverUpdate.DriverScan GetLastDriverScanCompleteDetails()
        {
            // Starts as an empty scan object, so callers receive a non-null result even when no
            // completed scan exists.
            DomainModel.DriverUpdate.DriverScan lastCompletedScan = new DomainModel.DriverUpdate.DriverScan();
            try
            {
                UnitOfWork.BeginTransaction();
                // Unlike IsDriverScanRequired, the latest completed scan here is chosen by
                // ModifiedTime rather than by ID.
                var driverscan = UnitOfWork.Repository<DriverScan>().Read()
                    .Where(x => x.Status == EDriverScanStatus.Completed.ToString()).OrderByDescending(x => x.ModifiedTime).Take(1).FirstOrDefault();
                if (driverscan != null)
                {
                    // LaunchContext, ScanType and Status are stored as strings and parsed back
                    // into enums with Enum.Parse, which throws on an unknown name. The assignment
                    // happens only after the whole initializer succeeds, so a parse failure leaves
                    // the empty default object to be returned. ModifiedTime is copied as the raw
                    // stored value, without conversion.
                    lastCompletedScan = new DomainModel.DriverUpdate.DriverScan()
                    {
                        AvailableDriversForUpdate = driverscan.AvailableDriversForUpdate,
                        LaunchContext = (ELaunchContext)Enum.Parse(typeof(ELaunchContext), driverscan.LaunchContext),
                        ModifiedTime = driverscan.ModifiedTime,
                        ScanType = (EScanSource)Enum.Parse(typeof(EScanSource), driverscan.ScanType),
                        SessionId = driverscan.SessionId,
                        Status = (EDriverScanStatus)Enum.Parse(typeof(EDriverScanStatus), driverscan.Status),
                        ID = driverscan.ID,
                        BatchId = driverscan.BatchId
                    };
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during Reading the driver scan data from table : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return lastCompletedScan;
        }
    }
}
