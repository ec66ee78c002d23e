/*
 * Reads rows from the central data store through UnitOfWork repositories and maps them into domain
 * objects: security scan results, alerts, hardware test history, driver scans and their inventory,
 * and deployment and site config values. Most readers wrap the repository read in BeginTransaction
 * and CommitTransaction, log and roll back on any exception, and return an empty or default result
 * instead of throwing. The scan helpers append one ScanResult to a list the caller supplies and
 * return that same list. GetInventoryData selects the newest qualifying driver scan and passes its
 * ID to GetDriverScanDetailsByScanId, which begins its own transaction while the outer one is
 * still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities;
using AlertDetails = Torritix.DordeTor.Client.DomainModel.AlertDetails;
using DriverScan = Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScan;
using AntiVirus = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirus;
using AntiVirusDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirusDetails;
using HardwareDiagResultDetails = Torritix.DordeTor.Client.DomainModel.HardwareDiagResultDetails;
using DriverScanDetails = Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore;


public partial class CentralDataStore
{      
    /// <summary>
    /// Merges a clean scan with the fix scan that followed it into one result. The clean scan's
    /// detail rows are only checked for existence; every mapped field comes from the two scan
    /// headers. Counts of detected items come from the clean scan and counts of deleted items come
    /// from the fix scan. If cleanDataScan is null or has no detail rows, the list comes back
    /// unchanged. Otherwise fixDataScan is dereferenced, so it must be non-null.
    /// </summary>
    private List<ScanResult> FixScan(AntiVirus cleanDataScan, AntiVirus fixDataScan, List<ScanResult> softwareScanDetails)
    {
        // Clean and Fix Scan Results
        var cleanScanDetails = cleanDataScan == null ? null : UnitOfWork.Repository<AntiVirusDetails>().Read()?.Where(x => x.AntiVirus.Id == cleanDataScan.Id);
        // ToList materializes the detail query, so the Count check runs it against the repository.
        if (cleanScanDetails != null && cleanScanDetails.ToList().Count > 0)
        {
            // The status comes from the fix scan when it is non-empty, otherwise from the clean
            // scan. The time always comes from the fix scan. The default type "SCAN" keeps its
            // uppercase here, while AntivirusScan lowercases it.
            List<ScanResult> scanResults = cleanScanDetails.Select(cleanFileDetail => new ScanResult
            {
                ScanName = CentralDataConstants.SecurityForHB,
                Type = string.IsNullOrEmpty(cleanDataScan.DIY) ? EScanType.SCAN.ToString() : cleanDataScan.DIY,
                Triggered = GetLaunchContext(cleanDataScan.LaunchContext),
                FinalResult = (!string.IsNullOrEmpty(fixDataScan.Status)) ? GetSREScanFinalResult(fixDataScan.Status) : GetSREScanFinalResult(cleanDataScan.Status),
                Time = fixDataScan.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                FilesScanned = cleanDataScan.FilesScanned,
                VirusDetected = cleanDataScan.VirusDetected,
                VirusDeleted = fixDataScan.VirusDeleted,
                SpywareDetected = cleanDataScan.SpywareDetected,
                SpywareDeleted = fixDataScan.SpywareDeleted
            }).ToList();           

            // Each mapped element holds the same header values, so only the first is added. That
            // gives one entry per clean and fix pair, however many detail rows exist.
            softwareScanDetails.Add(scanResults.FirstOrDefault());
        }
        return softwareScanDetails;
    }
  
    /// <summary>
    /// Builds a result from a lone clean scan with no fix step, taking every count and the status
    /// from that scan. A missing DIY value becomes the lowercased scan type name. cleanDataScan
    /// must be non-null.
    /// </summary>
    private static List<ScanResult> AntivirusScan(AntiVirus cleanDataScan, List<ScanResult> softwareScanDetails)
    {
        ScanResult scanresult = new()
        {
            ScanName = CentralDataConstants.SecurityForHB,
            Type = string.IsNullOrEmpty(cleanDataScan.DIY) ? EScanType.SCAN.ToString().ToLower() : cleanDataScan.DIY,
            Triggered = GetLaunchContext(cleanDataScan.LaunchContext),
            FinalResult = GetSREScanFinalResult(cleanDataScan.Status),
            Time = cleanDataScan.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
            FilesScanned = cleanDataScan.FilesScanned,
            VirusDetected = cleanDataScan.VirusDetected,
            VirusDeleted = cleanDataScan.VirusDeleted,
            SpywareDetected = cleanDataScan.SpywareDetected,
            SpywareDeleted = cleanDataScan.SpywareDeleted
        };

        softwareScanDetails.Add(scanresult);
        return softwareScanDetails;
    }

    /// <summary>
    /// Matches SCHEDULED ignoring case. Every other value, including an empty string, maps to
    /// MANUAL. A null launchContext throws, because Equals is called on it.
    /// </summary>
    private static string GetLaunchContext(string launchContext)
    {
        return (launchContext.Equals(ELaunchContext.SCHEDULED.ToString(), StringComparison.InvariantCultureIgnoreCase) ? ELaunchContext.SCHEDULED.ToString() : ELaunchContext.MANUAL.ToString());
    }

    /// <summary>
    /// Normalizes a stored status into a display result. Null or empty gives an empty string. Any
    /// status containing the ScanStatusComplete constant, in any case, collapses to exactly that
    /// constant. Anything else is uppercased, so "aborted" becomes "ABORTED".
    /// </summary>
    private static string GetSREScanFinalResult(string finalStatus)
    {
        if (!string.IsNullOrEmpty(finalStatus))
        {
            if (finalStatus.Contains(CentralDataConstants.ScanStatusComplete, StringComparison.CurrentCultureIgnoreCase))
            {
                return CentralDataConstants.ScanStatusComplete;
            }
            return finalStatus.ToUpper();
        }
        return string.Empty;
    }

    /// <summary>
    /// get alert information
    /// </summary>
    /// <returns></returns>
    public List<AlertDetails> GetAlertInformationforHB()
    {
        try
        {
            UnitOfWork.BeginTransaction();
            // Keeps alerts modified within one day of local time. For example, an alert modified
            // 30 hours ago is 1.25 days old and is dropped.
            var alertDetailsInCds = UnitOfWork.Repository<Entities.AlertDetails>().Read()?.
                                            Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays <= 1);
            // Where is deferred, so the filtering and mapping below run during ToList, after the
            // commit.
            UnitOfWork.CommitTransaction();
            // Drops alerts whose AutoCaseType equals "DISABLED", ignoring case. If Read returned
            // null, this Where throws; the catch then logs it and the method returns an empty
            // list.
            return alertDetailsInCds.Where(item => string.Compare(item.AutoCaseType, "DISABLED", true) != 0).Select(alert => new AlertDetails()
            {
                TrapId = alert.TrapId,
                EventId = alert.EventId,
                AlertMessage = alert.AlertMessage,
                AlertTimeStamp = alert.AlertTimeStamp,
                EventSource = alert.EventSource,
                Severity = alert.Severity,
                Commodity = alert.Commodity,
                AutoCaseType = alert.AutoCaseType,
            }).ToList();
        }
        catch (Exception exception)
        {
            _logger.Error($"An exception occured in GetAlertInformationforHB : {exception.Message}");
            // After a rollback, control falls through to the empty list below. Callers cannot tell
            // a failure from having no recent alerts.
            UnitOfWork.RollbackTransaction();
        }

        return new List<AlertDetails>();
    }

    /// <summary>
    /// Get alerts for support dashboard
    /// </summary>
    /// <returns></returns>
    public List<AlertDetails> GetAlertsForSupportDashboard()
    {
        List<AlertDetails> alertDetails = new();
        try
        {
            UnitOfWork.BeginTransaction();
            // Alerts qualify only if their AlertTimeStamp is within the last 28 days and the
            // recommendation is APPLICABLE with a non-empty diagnostic id. They also need a
            // non-empty event source and a status of DIAGNOSTIC_INITIATED or raw value 130. The
            // 28-day window uses AlertTimeStamp, unlike the one-day window above, which uses
            // ModifiedTime.
            var alertDetailsInCds = UnitOfWork.Repository<Entities.AlertDetails>().Read()?.Where(x => x.AlertTimeStamp.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-28)
                                                                                        && x.AlertRecommendations.RecommendationStatus == ERecommendationStatus.APPLICABLE
                                                                                        && !string.IsNullOrEmpty(x.AlertRecommendations.ODEDiagnosticId)
                                                                                        && !string.IsNullOrEmpty(x.EventSource.ToString())
                                                                                        && (x.AlertStatus == EAlertStatus.DIAGNOSTIC_INITIATED || (int)x.AlertStatus == 130));
            UnitOfWork.CommitTransaction();

            if (alertDetailsInCds != null && alertDetailsInCds.Any())
            {
                foreach (var entityAlert in alertDetailsInCds)
                {
                    AlertDetails alertDetailFromCds = new();
                    // CopyTo fills the new domain alert from the entity. The recommendations are
                    // then copied separately into the domain object's AlertRecommendations, and
                    // only when the entity has them.
                    entityAlert.CopyTo(alertDetailFromCds);
                    if (entityAlert.AlertRecommendations != null)
                    {
                        entityAlert.AlertRecommendations.CopyTo(alertDetailFromCds.AlertRecommendations);
                    }
                    alertDetails.Add(alertDetailFromCds);
                }
            }

            return alertDetails;
        }
        catch (Exception exception)
        {
            _logger.Error($"Error occurred while getting alerts fro eSupport Dashboard{exception.Message}");
            UnitOfWork.RollbackTransaction();
        }
        // The list is declared outside the try, so after an exception it holds every alert mapped
        // before the failure. The result can therefore be partial rather than empty.
        return alertDetails;
    }

    /// <summary>
    /// Get HardwareTest History details
    /// </summary>
    /// <param name="startDate"></param>
    /// <param name="endDate"></param>
    /// <returns></returns>
    public List<HardwareTestHistory> GetHardwareTestHistoryDetails(DateTime startDate, DateTime endDate)
    {
        List<HardwareTestHistory> hardwareTestHistories = new();
        try
        {
            // The date range is half-open. A diagnostic modified exactly at startDate is included,
            // and one modified exactly at endDate is excluded. No transaction is opened here;
            // reading is left to GetHardwareDiags and GetHardwareDiagResultDetails.
            var diagHistories = GetHardwareDiags().Where(x => x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() >= startDate && x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() < endDate).ToList();
            List<HardwareDiagResultDetails> diagHistoriesDetailExisting = GetHardwareDiagResultDetails();

            if (diagHistories != null && diagHistories.Count > 0)
            {
                // Device-test flows get their type from the matching result details through
                // GetDeviceDescription, and all other flows use GetDeviceType. Since the list is
                // assigned only after ToList completes, an exception leaves it empty rather than
                // partially filled.
                hardwareTestHistories = diagHistories.Select(hist => new HardwareTestHistory
                {
                    Time = hist.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                    FinalResult = hist.ScriptResult,
                    FinalResultKey = hist.ScriptResultKey.ToUpper(),
                    Type = hist.IndividualScanType.Equals(EDiagnosticFlowType.DeviceTest.ToString(), StringComparison.InvariantCultureIgnoreCase) ? GetDeviceDescription(hist, diagHistoriesDetailExisting) : GetDeviceType(hist),
                    Triggered = GetScanSource(hist.ScanSource),
                    ScanName = "HARDWARETEST",
                    DeviceTestStatus = GetDeviceTestStatusDetails(hist, diagHistoriesDetailExisting),
                }).ToList();
            }
        }
        catch (Exception exception)
        {
            _logger.Error($"An exception occured in GetHardwareTestHistoryDetails : {exception.Message}");
        }

        return hardwareTestHistories;
    }

    /// <summary>
    /// GetLast DriverScan Info Details
    /// </summary>
    /// <returns></returns>
    public DriverScan GetLastDriverScanInfoDetails()
    {
        // An empty DriverScan is returned when the table has no rows or reading fails.
        var response = new DriverScan();
        try
        {
            UnitOfWork.BeginTransaction();
            //Get the last entry in the CDS scan table             
            var cdsScan = UnitOfWork.Repository<Entities.DriverScan>().Read().OrderByDescending(x => x.ModifiedTime).FirstOrDefault();
            if (cdsScan != null)
            {
                // Enum.Parse is case-sensitive and throws on a stored string that names no member.
                // The new object is assigned only after all three parses succeed, so a bad value
                // leaves the empty default in place and rolls back.
                response = new DriverScan
                {
                    AvailableDriversForUpdate = cdsScan.AvailableDriversForUpdate,
                    LaunchContext = (ELaunchContext)Enum.Parse(typeof(ELaunchContext), cdsScan.LaunchContext),
                    ModifiedTime = cdsScan.ModifiedTime,
                    ScanType = (EScanSource)Enum.Parse(typeof(EScanSource), cdsScan.ScanType),
                    SessionId = cdsScan.SessionId,
                    Status = (EDriverScanStatus)Enum.Parse(typeof(EDriverScanStatus), cdsScan.Status),
                    ID = cdsScan.ID
                };
            }
            UnitOfWork.CommitTransaction();
        }
        catch (Exception exception)
        {
            _logger.Error("An exception occurred during Reading the driver scan data from table : " + exception.Message);
            UnitOfWork.RollbackTransaction();
        }
        return response;
    }

    /// <summary>
    /// Get the deployment setting value (SA/SCM) for the given key
    /// </summary>
    /// <param name="depDetail"></param>
    /// <returns></returns>
    public string GetDeploymentDetails(EAppSetting depDetail)
    {
        // Declared outside the try so the debug log below can still see whether the row was
        // encrypted.
        DeploymentSettings? deployment = null;
        string value = string.Empty;
        try
        {
            UnitOfWork.BeginTransaction();
            deployment = UnitOfWork.Repository<DeploymentSettings>().Read()?.
                            FirstOrDefault(x => x.Key == depDetail.ToString());
            UnitOfWork.CommitTransaction();
            if (deployment != null)
            {
                // Encrypted rows are decrypted with DecryptSaString before being returned. Plain
                // rows are returned as stored.
                value = deployment.IsEncrypted ? DecryptSaString(deployment.Value) : deployment.Value;
            }
        }
        catch (Exception exception)
        {
            _logger.Error("Exception occured in GetDeploymentDetailsValue: " + exception.Message);
            UnitOfWork.RollbackTransaction();
        }

        // The encryption key setting and every value stored encrypted are masked in the log; other
        // keys are logged with their value.
        _logger.Debug($"DeploymentDetails key: {depDetail}, Value: {(depDetail.Equals(EAppSetting.EncryptDecryptKey) || deployment?.IsEncrypted == true ? $"~{depDetail}~" : value)}");
        // A missing key or a failed read both yield an empty string.
        return value;
    }

    /// <summary>
    /// Returns a site config value, but first checks the IS_ACTIVE setting. When the device is
    /// marked inactive, a request for IS_ACTIVE returns "False" and a request for any other key
    /// returns an empty string.
    /// </summary>
    public string GetSiteConfigSettingsValue(ESiteConfigSettings commercialSetting)
    {
        try
        {
            UnitOfWork.BeginTransaction();
            var siteConfigSettings = UnitOfWork.Repository<SiteConfigSettings>().Read();
            // checking for Device State
            var deviceStateInfo = siteConfigSettings?.FirstOrDefault(x => x.Key == ESiteConfigSettings.IS_ACTIVE.ToString());
            // Only a value that converts to false counts as inactive. A missing IS_ACTIVE row or a
            // value ToNullableBool cannot read yields null, and the lookup continues.
            if (deviceStateInfo?.Value.ToNullableBool() == false)
            {
                _logger.Warning($"GetSiteConfigSettingsValue : {commercialSetting} | Device is Inactive.");
                // The commit comes before the early return so this path does not leave the
                // transaction open.
                UnitOfWork.CommitTransaction();
                return commercialSetting == ESiteConfigSettings.IS_ACTIVE ? bool.FalseString : string.Empty;
            }

            var commercialInfo = siteConfigSettings?.FirstOrDefault(x => x.Key == commercialSetting.ToString());
            UnitOfWork.CommitTransaction();
            if (commercialInfo != null)
            {
                return commercialInfo.Value;
            }
        }
        catch (Exception exception)
        {
            _logger.Error("Exception occurred while getting Site Config Setting Value: " + exception.Message);
            UnitOfWork.RollbackTransaction();
        }
        // Reached when the key is absent or an exception occurred. Both cases look like an empty
        // setting to the caller.
        return string.Empty;
    }

    /// <summary>
    /// Get inventory data for Driver Scan last 7 days
    /// </summary>
    /// <returns></returns>
    private List<DriverScanDetails> GetInventoryData()
    {
        List<DriverScanDetails> response = new();
        try
        {
            UnitOfWork.BeginTransaction();
            //Get the last entry in the CDS scan table             
            var cdsScan = UnitOfWork.Repository<Entities.DriverScan>().Read().Where(d => d.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() >= DateTime.Now.AddDays(-7) && // last 7 days inventory
                                                                                d.Status != EDriverScanStatus.ERROR.ToString() // Excluded failed scans
                                                                            ).OrderByDescending(x => x.ID).FirstOrDefault();
            if (cdsScan != null)
            {
                // This nested call begins and commits its own transaction while the one begun
                // above is still open. With no qualifying scan, the empty list is returned.
                response = GetDriverScanDetailsByScanId(cdsScan.ID);
            }
            UnitOfWork.CommitTransaction();
            return response;
        }
        catch (Exception exception)
        {
            _logger.Error("Error occurred while getting inventory data " + exception.Message);
            UnitOfWork.RollbackTransaction();
        }
        return response;
    }

    /// <summary>
    /// GetDriverScanDetailsByScanId
    /// </summary>
    /// <param name="driverScanId"></param>
    /// <returns></returns>
    public List<DriverScanDetails> GetDriverScanDetailsByScanId(long driverScanId)
    {
        List<DriverScanDetails> response = new();
        try
        {
            UnitOfWork.BeginTransaction();
            // Take(1) limits the outer sequence to at most one scan, so SelectMany yields that
            // scan's inventory rows once. An unknown ID gives an empty list.
            var scanInfo = UnitOfWork.Repository<Entities.DriverScan>().Read().Where(d => d.ID == driverScanId).Take(1);
            var inventoryInfo = UnitOfWork.Repository<InventoryDetails>().Read();
            // Both queries are deferred. The join and mapping run during ToList below, after this
            // commit.
            UnitOfWork.CommitTransaction();
            response = scanInfo?.SelectMany(scan => inventoryInfo?.Where(x => x.DriverScan.ID == scan.ID)
                                  .Select(driver => new DriverScanDetails
                                  {
                                      RebootRequired = driver.RebootRequired,
                                      CatalogVersion = driver.CatalogVersion,
                                      DriverType = driver.DriverType,
                                      DriverTypeName = driver.DriverTypeName,
                                      PluginId = driver.PluginId,
                                      DriverCategory = driver.DriverCategory,
                                      DriverCategoryName = driver.DriverCategoryName,
                                      DriverDescription = driver.DriverDescription,
                                      DriverReleaseDate = driver.DriverReleaseDate,
                                      DriverTitle = driver.DriverTitle,
                                      DriverId = driver.DriverId,
                                      DriverTorritixVersion = driver.DriverTorritixVersion,
                                      DriverImportanceLevel = driver.DriverImportanceLevel,
                                      IsInventoryComponent = driver.IsInventoryComponent,
                                      DownloadUrl = driver.DownloadUrl,
                                      DriverUniqeID = driver.DriverUniqeID,
                                      FileName = driver.FileName,
                                      DriverSize = driver.DriverSize,
                                      HashValue = driver.HashValue,
                                      BsodRate = driver.BsodRate,
                                      BsodVersion = driver.BsodVersion,
                                      InventoryVersion = driver.InventoryVersion
                                  })).ToList();
            return response;
        }
        catch (Exception exception)
        {
            _logger.Error("Error occurred while getting scan details based on driver scanId " + exception.Message);
            // The response stays empty here, because it is only replaced once ToList has finished.
            UnitOfWork.RollbackTransaction();
        }
        return response;
    }
}
