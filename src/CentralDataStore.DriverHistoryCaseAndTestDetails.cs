/*
 * Reads the newest records from the repositories and turns them into domain-model values for the
 * rest of the class: the last driver scan and install times, the latest restore point, the newest
 * case behind case-created alerts, alerts by status, and the device test rows of one diagnostic
 * run. Each repository read opens a UnitOfWork transaction and commits right after the query. On
 * an exception it logs and rolls back, returning a default (MinValue, null or an empty list)
 * instead of throwing. Install time falls back to scan time. Device test details call the
 * summarizing helper for each component that did not pass.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.DordeTor.Client.AgentContracts;
using Microsoft.Extensions.Configuration;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities;
using System.Collections.Generic;
using System;
using System.Linq;
using DomainModelDriverUpdate = Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using DomainModel = Torritix.DordeTor.Client.DomainModel;
using System.Threading.Tasks;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// Provides DordeTor CDS to read/write any data.
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        #region Private Methods
        /// <summary>
        /// Get driver scan last modified time
        /// </summary>
        private DateTime GetLastDriverScanTime()
        {
            DateTime driverScanLastTime = DateTime.MinValue;
            try
            {
                UnitOfWork.BeginTransaction();
                // The row with the highest ID counts as the latest, not the one with the newest
                // ModifiedTime. The null-conditional operators leave driverScan null when Read
                // returns null, so the result stays MinValue.
                DriverScan driverScan = UnitOfWork.Repository<DriverScan>().Read()?.OrderByDescending(x => x.ID)?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                if (driverScan != null)
                {
                    // ModifiedTime is stored as a Unix timestamp and converted to a DateTime for
                    // callers.
                    driverScanLastTime = driverScan.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp();
                }
            }
            catch (Exception ex)
            {
                // A failed read is logged and rolled back, and the caller gets MinValue, the same
                // value as when no scan exists.
                _logger.Error("Error getting last driver scan record " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return driverScanLastTime;
        }

        /// <summary>
        /// Get DriverInstall last modified time
        /// </summary>
        private DateTime GetLastDriverInstallTime()
        {
            DateTime driverInstallLastTime = DateTime.MinValue;
            try
            {
                UnitOfWork.BeginTransaction();
                // As with scans, the highest ID is taken as the most recent install.
                DriverInstall driverInstall = UnitOfWork.Repository<DriverInstall>().Read()?.OrderByDescending(x => x.ID)?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                if (driverInstall != null)
                {
                    driverInstallLastTime = driverInstall.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error getting last driver scan record " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            // MinValue means either no install row or a failed read; both fall back to the last
            // scan time, so MinValue is returned only when neither source has a record.
            if (driverInstallLastTime == DateTime.MinValue)
            {
                driverInstallLastTime = GetLastDriverScanTime();
            }
            return driverInstallLastTime;
        }

        /// <summary>
        /// Get Latest Restore Point
        /// </summary>
        /// <returns>Returns Latest restore point</returns>
        private DomainModelDriverUpdate.RestorePoint GetLatestRestorePoint()
        {
            DomainModelDriverUpdate.RestorePoint restorePoint = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // Takes the restore point with the highest ID; null is returned when none exists
                // or the read fails.
                RestorePoint dbCentralDataStoreRP = UnitOfWork.Repository<RestorePoint>().Read()?.OrderByDescending(x => x.ID)?.FirstOrDefault();
                UnitOfWork.CommitTransaction();

                if (dbCentralDataStoreRP != null)
                {
                    // Copies the entity into the domain model and converts the stored Unix
                    // ModifiedTime to a DateTime.
                    restorePoint = new DomainModelDriverUpdate.RestorePoint()
                    {
                        ID = dbCentralDataStoreRP.ID,
                        Name = dbCentralDataStoreRP.Name,
                        IsUsed = dbCentralDataStoreRP.IsUsed,
                        ModifiedTime = dbCentralDataStoreRP.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                        SequenceNumber = dbCentralDataStoreRP.SequenceNumber
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Error occurred while getting latest restore point: {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return restorePoint;
        }

        /// <summary>
        /// Extract Unique query details
        /// </summary>
        /// <returns>Extracted list of case details</returns>
        private List<DomainModel.CaseDetails> GetUniqueCaseDetails()
        {
            var caseList = new List<DomainModel.CaseDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                // Where is deferred, so the status filter runs when alerts is enumerated below,
                // after the commit.
                var alerts = UnitOfWork.Repository<AlertDetails>().Read()?.Where(x => x.AlertStatus == DomainModel.EAlertStatus.CaseCreated);
                UnitOfWork.CommitTransaction();
                if (alerts == null || !alerts.Any())
                {
                    return caseList;
                }

                List<DomainModel.CaseDetails> caseListDetails = new List<DomainModel.CaseDetails>();
                // GetCaseDetails must return a non-null list; a null would throw on Count, be
                // caught, and produce an empty result.
                var caseDetailsList = GetCaseDetails();
                if (caseDetailsList.Count > 0)
                {
                    foreach (var alert in alerts)
                    {
                        // Several alerts can share a CaseId and add the same case rows more than
                        // once; the grouping below collapses them.
                        caseListDetails.AddRange(caseDetailsList.Where(x => x.CaseId == alert.CaseId));
                    }
                }
                // Keeps one row per CaseId, the one with the latest LastUpdatedOn, which is a
                // string of Unix seconds parsed by Convert.ToInt64. Example: case 7 with
                // LastUpdatedOn "100" and "200" keeps the "200" row.
                var distinctCaseDetails = caseListDetails.GroupBy(x => x.CaseId)
                    .Select(g => g.OrderByDescending(e => Convert.ToInt64(e.LastUpdatedOn).ConvertToSystemDateTimeFromUnixTimeStamp())
                    .First()).ToList();

                // From the distinct cases it picks the one created most recently. This is null
                // when the list is empty, which is why the count is checked before it is used.
                var caseDetails = distinctCaseDetails.OrderByDescending(x => Convert.ToInt64(x.CreatedOn).ConvertToSystemDateTimeFromUnixTimeStamp()).FirstOrDefault();

                if (distinctCaseDetails.Count > 0)
                {
                    // The returned list holds at most one case. CreatedOn is reformatted as an
                    // abbreviated month, a two-digit day and a four-digit year.
                    caseList.Add(new DomainModel.CaseDetails()
                    {
                        CaseId = caseDetails.CaseId,
                        CreatedOn = Convert.ToInt64(caseDetails.CreatedOn).ConvertToSystemDateTimeFromUnixTimeStamp().ToString("MMM dd, yyyy"),
                        Status = caseDetails.Status,
                        IsClosedByUser = caseDetails.IsClosedByUser
                    });
                }
                return caseList;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured in GetUniqueCaseDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return caseList;
        }

        /// <summary>
        /// Returns the alerts with the given status, converted by GetAlertDomainModel. On failure
        /// it returns null, not an empty list, so callers must check for null.
        /// </summary>
        private List<DomainModel.AlertDetails> GetAllAlertsBasedOnAlertStatus(DomainModel.EAlertStatus eAlertStatus)
        {
            List<DomainModel.AlertDetails> alertDetails = null;

            try
            {
                UnitOfWork.BeginTransaction();
                // Read is not null-conditional here, so a null repository result throws, is
                // caught, and yields null.
                IEnumerable<AlertDetails> dbAlertDetails = UnitOfWork.Repository<AlertDetails>().Read().Where(x => x.AlertStatus == eAlertStatus);
                UnitOfWork.CommitTransaction();
                alertDetails = GetAlertDomainModel(dbAlertDetails.ToList());
            }
            catch (Exception ex)
            {
                _logger.Error("Error Occurred in GetAllAlertsBasedOnAlertStatus " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return alertDetails;
        }


        /// <summary>
        /// Gets PlusUser details based on the service tag
        /// </summary>
        private bool IsPlusUser()
        {
            // Blocks synchronously on both async warranty calls. ConfigureAwait(false) means their
            // continuations do not need the caller's synchronization context.
            var warranty = GetWarrantyAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            var warrantyList = GetWarrantyListAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            // An exclusive entitlement counts when its service level code matches the EXCL enum
            // name and its status is "Active", both compared ignoring case, and when it has not
            // expired against local time.
            var activeExclusiveEntitlement = warrantyList?.FirstOrDefault(x => string.Equals(x.ServiceLevelCode, DomainModel.EExclusiveEntitlementType.EXCL.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                                                          && x.ExpiryDate >= DateTime.Now && string.Equals(x.StatusDescription, "Active", StringComparison.InvariantCultureIgnoreCase));

            // A non-null warranty is required even when an active exclusive entitlement exists.
            // Otherwise a ProPlus or ProSupportPlus status, or the entitlement, makes the user a
            // plus user.
            if (warranty != null && ((warranty.Status == DomainModel.EWarrantyStatus.ProPlus || warranty.Status == DomainModel.EWarrantyStatus.ProSupportPlus)
                                                    || activeExclusiveEntitlement != null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Get device test status details
        /// </summary>
        /// <returns>DeviceTestStatus</returns>
        private List<DomainModel.DeviceTestDetails> GetDeviceTestStatusDetails(DomainModel.HardwareDiagResults diagHistory, List<DomainModel.HardwareDiagResultDetails> diagHistoryDetail)
        {
            var deviceTestDetailsList = new List<DomainModel.DeviceTestDetails>();
            try
            {
                if (diagHistory != null)
                {
                    // Detail rows are tied to this run by comparing six fields of their parent
                    // result, not by an ID. A null diagHistoryDetail throws and ends in an empty
                    // list.
                    var scanDetails = diagHistoryDetail.Where(a => a.HardwareDiagResults.ModifiedTime == diagHistory.ModifiedTime && a.HardwareDiagResults.ScanSource == diagHistory.ScanSource && a.HardwareDiagResults.ScriptDuration == diagHistory.ScriptDuration
                                               && a.HardwareDiagResults.ScriptResult == diagHistory.ScriptResult && a.HardwareDiagResults.ScriptResultKey == diagHistory.ScriptResultKey && a.HardwareDiagResults.IndividualScanType == diagHistory.IndividualScanType);
                    //Get non passed device list
                    var diagHistoryDetailsNonPassed = scanDetails.Where(x => !x.DeviceResultKey.Equals("passed", StringComparison.CurrentCultureIgnoreCase));
                    if (diagHistoryDetailsNonPassed.Any())
                    {
                        // Deduplicates by DeviceId and then by Description, keeping the first row
                        // of each group. ToList fixes the result so the repeated Any calls below
                        // do not rerun the query.
                        diagHistoryDetailsNonPassed = diagHistoryDetailsNonPassed.GroupBy(x => x.DeviceId).Select(g => g.FirstOrDefault()).GroupBy(x => x.Description).
                                                                    Select(g => g.FirstOrDefault()).ToList();
                    }
                    //Get passed device list excluding non passed list
                    var diagHistoryDetailPassed = diagHistoryDetailsNonPassed.Any() ? scanDetails.Where(x => x.DeviceResultKey.Equals("passed", StringComparison.CurrentCultureIgnoreCase)
                                                                 && !diagHistoryDetailsNonPassed.Any(y => y.Description == x.Description)).GroupBy(x => x.DeviceId)
                                                                      .Select(g => g.FirstOrDefault()).GroupBy(x => x.Description).Select(g => g.FirstOrDefault()) :
                                                    scanDetails.Where(x => x.DeviceResultKey.Equals("passed", StringComparison.CurrentCultureIgnoreCase)).GroupBy(x => x.DeviceId)
                                                                        .Select(g => g.FirstOrDefault()).GroupBy(x => x.Description).
                                                                          Select(g => g.FirstOrDefault());
                    // Rows that did not pass come first, followed by passed rows whose Description
                    // does not appear among the failures, so each component is listed once and a
                    // failure wins. Example: Memory failing on one device and passing on another
                    // appears only as failed.
                    var orderedDeviceDetails = diagHistoryDetailsNonPassed.ToList();

                    orderedDeviceDetails.AddRange(diagHistoryDetailPassed);

                    if (orderedDeviceDetails.Count > 0)
                    {
                        // Each row becomes a DeviceTestDetails. The summary is built only when
                        // DeviceResult, lowercased, is not "passed"; a null DeviceResult throws.
                        foreach (var item in orderedDeviceDetails)
                        {
                            deviceTestDetailsList.Add(new DomainModel.DeviceTestDetails()
                            {
                                Component = item.Description,
                                Result = item.DeviceResult,
                                ResultKey = item.DeviceResultKey,
                                TestName = item.TestName,
                                ComponentKey = item.Type,
                                SummarizedTestErrorDetails = item.DeviceResult.ToLower() != "passed" ? (GetSummarizedTestErrorDetails(item.Description, diagHistoryDetailsNonPassed.ToList(), scanDetails)) : null
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // There is no transaction here, so nothing is rolled back. An exception part way
                // through returns the entries built so far.
                _logger.Error("An exception occured in GetDeviceTestDetails : " + ex.Message);
            }
            return deviceTestDetailsList;
        }

        /// <summary>
        /// Maps a scan source to its context string. Local and Unknown both map to the manual
        /// context, and Remote maps to a literal. Any other member returns its enum name in upper
        /// case.
        /// </summary>
        private static string GetScanSource(DomainModel.EScanSource source)
        {
            if (source == DomainModel.EScanSource.Local || source == DomainModel.EScanSource.Unknown)
            {
                return CentralDataConstants.ManualContext;
            }
            else if (source == DomainModel.EScanSource.ADS)
            {
                return CentralDataConstants.ScheduledLaunchContext;
            }
            else if (source == DomainModel.EScanSource.AMCaaS)
            {
                return CentralDataConstants.EsupportWebContext;
            }
            else if (source == DomainModel.EScanSource.Remote)
            {
                return "IOTREMOTESCAN";
            }
            return source.ToString().ToUpper();
        }

        /// <summary>
        /// Get summarized test error details
        /// </summary>
        private List<DomainModel.TestErrorDetails> GetSummarizedTestErrorDetails(string description, List<DomainModel.HardwareDiagResultDetails> failedDeviceList,
            IEnumerable<DomainModel.HardwareDiagResultDetails> scanDetails)
        {
            List<DomainModel.TestErrorDetails> summarizedTestErrorDetails = new List<DomainModel.TestErrorDetails>();
            if (failedDeviceList != null && failedDeviceList.Count > 0)
            {
                // When called from GetDeviceTestStatusDetails, the list is already unique per
                // Description, so at most one device matches and the loop runs at most once.
                var failedDevices = failedDeviceList.Where(x => x.Description.Equals(description));
                if (failedDevices != null && failedDevices.Any())
                {
                    var failedSummaryDevice = failedDevices.Select(x => x.Description).ToList();
                    failedSummaryDevice.ForEach(device =>
                    {
                        // GetSummarizedDetails receives every detail row of the run, not only the
                        // failed rows, so it can use the full scan context for the component.
                        summarizedTestErrorDetails.AddRange(GetSummarizedDetails(device, scanDetails));
                    });
                }
                else
                {
                    // No matching failed device gives an empty list, and so does a null or empty
                    // failedDeviceList. Callers therefore never receive null from this method.
                    return new List<DomainModel.TestErrorDetails>();
                }
            }
            return summarizedTestErrorDetails;
        }

        #endregion
    }
}
