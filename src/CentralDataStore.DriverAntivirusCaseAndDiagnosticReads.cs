/*
 * Reads stored driver scan, driver install, antivirus, case, BSOD alert and hardware diagnostic
 * rows through the shared UnitOfWork and maps each entity to its domain model type. Each public
 * read opens a transaction, reads one repository, commits, and then maps the rows. Any exception
 * in the try block is logged, RollbackTransaction is called, and the method returns what it has
 * built so far or a fixed default. The two estimate readers keep only finished scans, sort them
 * newest first and hand them to private calculators. Those calculators average up to five positive
 * durations and turn the average into minutes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.SystemInformation;
using Torritix.DordeTor.Client.Utilities;
using Microsoft.Extensions.DependencyInjection;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// Interface Implementation of UnitOfWork. ICentralDataStore interface is
    /// chosen as Descriptor because UoW is substitution target for that.
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Get DriverScan Details
        /// </summary>
        /// <returns>List of driver scan details</returns>
        public List<DriverScan> GetDriverDetails()
        {
            // Created before the try block, so callers never get null. A failure partway through
            // the loop returns the rows already added.
            List<DriverScan> driverScans = new List<DriverScan>();
            try
            {
                UnitOfWork.BeginTransaction();
                var storedScans = UnitOfWork.Repository<Entities.DriverScan>().Read().ToList() ?? new List<Entities.DriverScan>();
                // The commit comes before mapping because the rows were already materialized by
                // ToList. The mapping loop therefore runs outside the transaction.
                UnitOfWork.CommitTransaction();

                foreach (var scan in storedScans)
                {
                    DriverScan drvScan = new DriverScan();
                    scan.CopyTo(drvScan);
                    // CopyTo does not fill the enum members. They are parsed from the stored
                    // strings, with Manual, None and NotAvailable passed as the fallback values.
                    drvScan.ScanType = EnumUtility<EScanSource>.TryParse(scan.ScanType, EScanSource.Manual);
                    drvScan.LaunchContext = EnumUtility<ELaunchContext>.TryParse(scan.LaunchContext, ELaunchContext.None);
                    drvScan.Status = EnumUtility<EDriverScanStatus>.TryParse(scan.Status, EDriverScanStatus.NotAvailable);
                    driverScans.Add(drvScan);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return driverScans;
        }

        /// <summary>
        /// GetDriverScanDetails
        /// </summary>
        /// <returns> List of driver scan details </returns>
        public List<DriverScanDetails> GetDriverScanDetails()
        {
            List<DriverScanDetails> driverScanDetails = new List<DriverScanDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                var storedScanDetails = UnitOfWork.Repository<Entities.DriverScanDetails>().Read().ToList() ?? new List<Entities.DriverScanDetails>();
                UnitOfWork.CommitTransaction();

                foreach (var scan in storedScanDetails)
                {
                    DriverScanDetails drvScandetails = new DriverScanDetails();
                    DriverScan parentScan = new DriverScan();
                    // A non-empty reclassified importance is written onto the entity's
                    // DriverImportanceLevel before CopyTo runs. This makes the copied details
                    // carry the reclassified level instead of the original one.
                    if (!string.IsNullOrEmpty(scan.ReclassifiedDriverImportance))
                    {
                        scan.DriverImportanceLevel = scan.ReclassifiedDriverImportance;
                    }
                    // The parent scan is copied into its own domain object and attached to the
                    // details. The returned details therefore hold a domain DriverScan, not the
                    // entity.
                    scan.DriverScan.CopyTo(parentScan);
                    scan.CopyTo(drvScandetails);
                    drvScandetails.DriverScan = parentScan;
                    drvScandetails.RecordID = scan.RecordID;
                    driverScanDetails.Add(drvScandetails);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the driverScan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return driverScanDetails;
        }

        /// <summary>
        /// GetDriverInstallDetails
        /// </summary>
        /// <returns> List of driver install details</returns>
        public List<DriverInstallDetails> GetDriverInstallDetails()
        {
            List<DriverInstallDetails> driverInstallDetails = new List<DriverInstallDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                var driverInstall = UnitOfWork.Repository<Entities.DriverInstall>().Read().ToList() ?? new List<Entities.DriverInstall>();
                UnitOfWork.CommitTransaction();
                foreach (var install in driverInstall)
                {
                    DriverInstallDetails driverInstallDetailsInfo = new DriverInstallDetails();
                    // Created for every install, so DriverScanDetails on the result is never null.
                    // When the install has no linked scan details, the object keeps its default
                    // values.
                    DriverScanDetails driverScanDetails = new DriverScanDetails();
                    // An empty return code, or one that is neither a member name nor a number,
                    // maps to NotAvailable, so every row is returned.
                    driverInstallDetailsInfo.InstallationErrorCode = Enum.TryParse(install.InstallationReturnCode, out EDriverInstallationErrorCode errorCode) ? errorCode : EDriverInstallationErrorCode.NotAvailable;
                    // RestorePoint is built only when the install has one. Its ModifiedTime goes
                    // through the same Unix timestamp conversion as the install's own time.
                    if (install.RestorePoint != null)
                    {
                        driverInstallDetailsInfo.RestorePoint = new DomainModel.DriverUpdate.RestorePoint()
                        {
                            SequenceNumber = install.RestorePoint.SequenceNumber,
                            IsUsed = install.RestorePoint.IsUsed,
                            ModifiedTime = install.RestorePoint.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                            Name = install.RestorePoint.Name
                        };
                    }
                    driverInstallDetailsInfo.ModifiedTime = install.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp();
                    // An empty InstallType gives Manual. A non-empty string that Enum.Parse does
                    // not recognize throws instead, which ends the loop in the catch and returns
                    // only the earlier rows.
                    driverInstallDetailsInfo.InstallType = !string.IsNullOrEmpty(install.InstallType) ? (EScanSource)Enum.Parse(typeof(EScanSource), install.InstallType) : EScanSource.Manual;
                    driverInstallDetailsInfo.LaunchContext = EnumUtility<ELaunchContext>.TryParse(install.LaunchContext, ELaunchContext.None);
                    // An empty InstallationStatus is read as Success. As with InstallType, an
                    // unrecognized non-empty value throws rather than falling back.
                    driverInstallDetailsInfo.InstallationStatus = !string.IsNullOrEmpty(install.InstallationStatus) ? (EDriverInstallationStatus)Enum.Parse(typeof(EDriverInstallationStatus), install.InstallationStatus) : EDriverInstallationStatus.Success;
                    // Only the listed fields are copied from the linked scan details, and
                    // ModifiedTime is converted from a Unix timestamp. Every other member of the
                    // new DriverScanDetails keeps its default.
                    if (install.DriverScanDetails != null)
                    {
                        driverScanDetails.RecordID = install.DriverScanDetails.RecordID;
                        driverScanDetails.ModifiedTime = install.DriverScanDetails.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp();
                        driverScanDetails.DriverId = install.DriverScanDetails.DriverId;
                        driverScanDetails.DriverDescription = install.DriverScanDetails.DriverDescription;
                        driverScanDetails.DeviceDescription = install.DriverScanDetails.DeviceDescription;
                        driverScanDetails.FileName = install.DriverScanDetails.FileName;
                        driverScanDetails.DriverUniqeID = install.DriverScanDetails.DriverUniqeID;
                        driverScanDetails.DriverSize = install.DriverScanDetails.DriverSize;
                        driverScanDetails.DriverTitle = install.DriverScanDetails.DriverTitle;
                        driverScanDetails.IsPowerAdapterRequired = install.DriverScanDetails.IsPowerAdapterRequired;
                        driverScanDetails.RebootRequired = install.DriverScanDetails.RebootRequired;
                        driverScanDetails.DriverTypeName = install.DriverScanDetails.DriverTypeName;
                    }
                    driverInstallDetailsInfo.SessionId = install.SessionId;
                    driverInstallDetailsInfo.DriverScanDetails = driverScanDetails;
                    driverInstallDetails.Add(driverInstallDetailsInfo);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during getting driver install details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return driverInstallDetails;
        }

        /// <summary>
        /// GetDriverScanEstimatedTime
        /// Get the estimated time for DriverScan to be completed based on the last completed scans
        /// </summary>
        /// <returns> driverscan Estimated timeline</returns>
        public long GetDriverScanEstimatedTime()
        {
            // Returned when there is nothing usable to average and when any step fails.
            long defaultEstimateTime = 3;
            List<Entities.DriverScan> recentScanList = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // Only rows whose Status equals the name of EDriverScanStatus.Success are kept.
                // Sorting by StartTime descending puts the newest scans first, and the
                // calculator's Take relies on that order. If Read returns null, the
                // null-conditional chain yields null, which the calculator turns into the default.
                recentScanList = UnitOfWork.Repository<Entities.DriverScan>().Read()?
                    .Where(x => x.Status == EDriverScanStatus.Success.ToString())
                    .OrderByDescending(x => x.StartTime)?.ToList();
                UnitOfWork.CommitTransaction();
                // The calculator runs after the commit. Its own catch means only repository or
                // query failures reach the catch below.
                return CalculateDriverScanEstimatedTime(defaultEstimateTime, recentScanList);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during fetching Scan Time for DriverScan : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// CalculateDriverScanEstimatedTime
        /// Calculates the estimated time for DriverScan to be completed based on the last completed scans
        /// </summary>
        /// <returns> driverscan estimted time</returns>
        private long CalculateDriverScanEstimatedTime(long defaultEstimateTime, List<Entities.DriverScan> entries)
        {
            // Sums EndTime minus StartTime over the first five entries and averages over those
            // with a positive difference. It divides by 60, per the minutes note, and truncates.
            // Example: differences 600, 900, -5, 1200 and 300 give a sum of 3000 over 4 scans, so
            // 3000 / 240 = 12.5 becomes 12. Differences 45 and 30 give 75 / 120 = 0.625, which
            // truncates to 0, so the default is returned.
            try
            {
                if (entries == null)
                {
                    return defaultEstimateTime;
                }
                int entryCount = entries.Count;
                if (entryCount == 0)
                {
                    return defaultEstimateTime;
                }
                //If there are more than 5 entries in the store, only the latest five will be taken.
                if (entryCount > 5)
                {
                    // Because the entries arrive newest first, capping the count at five keeps
                    // only the five most recent successful scans.
                    entryCount = 5;
                }
                IEnumerable<Entities.DriverScan> recentScans = entries.Take(entryCount);
                long scanTimeSum = 0;
                int scanCount = 0;

                foreach (var scan in recentScans)
                {
                    long scanTimeDiff = scan.EndTime - scan.StartTime;
                    // A zero or negative difference, such as an EndTime that was never set or one
                    // earlier than StartTime, is skipped. It is not counted either, so it does not
                    // pull the average down.
                    if (scanTimeDiff > 0)
                    {
                        scanTimeSum = scanTimeSum + scanTimeDiff;
                        scanCount++;
                    }
                }
                if (scanCount == 0)
                {
                    return defaultEstimateTime;
                }
                // result is in minutes
                scanTimeSum = (long)((double)scanTimeSum / (scanCount * 60));
                // An average below one minute truncates to 0 and is replaced by the default. The
                // estimate therefore never comes back as zero.
                return (scanTimeSum == 0) ? defaultEstimateTime : scanTimeSum;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during calculating estimated time for DriverScan : " + ex.Message);
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// Get driver id details from DriverInstall
        /// </summary>
        /// <returns>List of driver id details</returns>
        public List<string> GetDriverDetailsForInstalledDrivers()
        {
            var driverIds = new List<string>();
            try
            {
                UnitOfWork.BeginTransaction();
                // Produces one id per install row, so a driver installed more than once appears
                // more than once. driverIds is replaced only after ToList completes, so a failure
                // returns the empty list rather than partial results.
                driverIds = UnitOfWork.Repository<Entities.DriverInstall>().Read().Select(x => x.DriverScanDetails.DriverId).ToList();
                UnitOfWork.CommitTransaction();
                return driverIds;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during fetching details in GetDriverDetailsForInstalledDrivers : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return driverIds;
            }
        }

        /// <summary>
        /// Get ANtiVirus Scan Details
        /// Used to get Antivirus Scan Results
        /// </summary>
        /// <returns>List of AntiVirus items</returns>
        public List<DomainModel.AntiVirus> GetAntiVirusScanDetails()
        {
            List<DomainModel.AntiVirus> antiVirusScans = new List<DomainModel.AntiVirus>();
            try
            {
                UnitOfWork.BeginTransaction();
                // Read is not materialized here. The foreach enumerates its result after
                // CommitTransaction has already run.
                var antiVirusResult = UnitOfWork.Repository<Entities.AntiVirus>().Read();
                UnitOfWork.CommitTransaction();

                foreach (var result in antiVirusResult)
                {
                    DomainModel.AntiVirus antiVirusScanDetails = new DomainModel.AntiVirus();
                    result.CopyTo(antiVirusScanDetails);
                    // Add only if [Antivirus Feature] Torritix Plus user
                    if (IsPlusUser())
                    {
                        antiVirusScans.Add(antiVirusScanDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the AntiVirus details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return antiVirusScans;
        }

        /// <summary>
        /// GetAntivirusScanEstimatedTime
        /// Get the estimated time for AntiVirus to be completed based on the last completed scans
        /// Completed scans considered for estimated time - complete with scan , complete with fix
        /// </summary>
        /// <returns> Antivirus Estimated timeline</returns>
        public long GetAntivirusScanEstimatedTime()
        {
            // The default for antivirus is 5, compared with 3 for driver scans. It is returned
            // when no usable average exists or anything fails.
            long defaultEstimateTime = 5;
            List<Entities.AntiVirus> recentScanList = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // Only the two status strings CompleteWithScan and CompleteWithFix count as
                // completed. Ordering by StartTime descending makes the calculator's Take pick the
                // newest scans.
                recentScanList = UnitOfWork.Repository<Entities.AntiVirus>().Read()?
                    .Where(x => x.Status == "CompleteWithScan" || x.Status == "CompleteWithFix")
                    .OrderByDescending(x => x.StartTime)?.ToList();
                UnitOfWork.CommitTransaction();
                return CalculateAvScanEstimatedTime(defaultEstimateTime, recentScanList);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during fetching Scan Time for Antivirus Scan : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// CalculateAvScanEstimatedTime
        /// Calculates the estimated time for AV to be completed based on the last completed scans
        /// </summary>
        /// <returns> Antivirus estimted time</returns>
        private long CalculateAvScanEstimatedTime(long defaultEstimateTime, List<Entities.AntiVirus> entries)
        {
            // Uses the same arithmetic as the driver scan calculator, so changes should be kept in
            // step. Example: differences 1800, 2400 and 0 give 4200 over 2 scans, so 4200 / 120 =
            // 35 minutes. A single difference of 59 gives 0 and falls back to the default.
            try
            {
                if (entries == null)
                {
                    return defaultEstimateTime;
                }
                int entryCount = entries.Count;
                if (entryCount == 0)
                {
                    return defaultEstimateTime;
                }
                //If there are more than 5 entries in the store, only the latest five will be taken.
                if (entryCount > 5)
                {
                    entryCount = 5;
                }
                IEnumerable<Entities.AntiVirus> recentScans = entries.Take(entryCount);
                long scanTimeSum = 0;
                int scanCount = 0;

                foreach (var scan in recentScans)
                {
                    // A non-positive duration is left out of both the sum and the count.
                    long scanTimeDiff = scan.EndTime - scan.StartTime;
                    if (scanTimeDiff > 0)
                    {
                        scanTimeSum = scanTimeSum + scanTimeDiff;
                        scanCount++;
                    }
                }
                if (scanCount == 0)
                {
                    return defaultEstimateTime;
                }
                // result is in minutes
                scanTimeSum = (long)((double)scanTimeSum / (scanCount * 60));
                return (scanTimeSum == 0) ? defaultEstimateTime : scanTimeSum;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during calculating estimated time for Antivirus Scan: " + ex.Message);
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// Get Case Details
        /// Used to get Case Results
        /// </summary>
        /// <returns>List Of CaseDetails </returns>
        public List<DomainModel.CaseDetails> GetCaseDetails()
        {
            List<DomainModel.CaseDetails> caseDetails = new List<DomainModel.CaseDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                var caseContent = UnitOfWork.Repository<Entities.CaseDetails>().Read().ToList() ?? new List<Entities.CaseDetails>();
                UnitOfWork.CommitTransaction();
                foreach (var content in caseContent)
                {
                    DomainModel.CaseDetails caseData = new DomainModel.CaseDetails();
                    content.CopyTo(caseData);
                    // After CopyTo, LastUpdatedOn and CreatedOn are set from the default ToString
                    // of the entity values.
                    caseData.LastUpdatedOn = content.LastUpdatedOn.ToString();
                    caseData.CreatedOn = content.CreatedOn.ToString();
                    caseDetails.Add(caseData);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during GetCaseDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return caseDetails;
        }

        /// <summary>
        /// GetCaseDetailsByCaseId
        /// </summary>
        /// <returns> object of case Details </returns>
        public DomainModel.CaseDetails GetCaseDetailsByCaseId(string caseId)
        {
            // Stays null when no case matches. A failure before the object is created also leaves
            // it null, but a failure after creation returns the partly filled object.
            DomainModel.CaseDetails caseData = null;
            try
            {
                _logger.Debug("Getting Case Details by Case Id : " + caseId);
                UnitOfWork.BeginTransaction();

                // Matches on exact CaseId equality. The result is checked for null and emptiness
                // before use.
                var matchedCases = UnitOfWork.Repository<Entities.CaseDetails>().Filter(x => x.CaseId == caseId);

                UnitOfWork.CommitTransaction();

                if (matchedCases == null || !matchedCases.Any())
                {
                    return null;
                }

                // If several rows share the CaseId, the first one Filter yields is used and the
                // rest are ignored.
                var foundCase = matchedCases.First();

                caseData = new DomainModel.CaseDetails();
                foundCase.CopyTo(caseData);
                caseData.CreatedOn = foundCase.CreatedOn.ToString();

                // Parse ServiceRequestType string to enum
                _ = Enum.TryParse<DomainModel.EServiceRequestType>(
                foundCase.ServiceRequestType, out var parsed);
                // When TryParse fails, parsed holds the enum's zero value. An empty or unknown
                // stored string therefore yields that value rather than raising an error.
                caseData.ServiceRequestType = parsed;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during GetCaseDetailsByCaseId : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return caseData;
        }

        /// <summary>
        /// Get BSOD Alert Details
        /// Used to get BSOD Alert Details
        /// </summary>
        /// <returns> list of BSOD Alert Details</returns>
        public List<DomainModel.BsodAlertDetails> GetBsodAlertDetails()
        {
            List<DomainModel.BsodAlertDetails> bsodAlertDetailsList = new List<DomainModel.BsodAlertDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                var bsodAlertDetails = UnitOfWork.Repository<Entities.BsodAlertDetails>().Read().ToList() ?? new List<Entities.BsodAlertDetails>();
                UnitOfWork.CommitTransaction();

                foreach (var bsodAlert in bsodAlertDetails)
                {
                    DomainModel.BsodAlertDetails BsodAlertDetailInfo = new DomainModel.BsodAlertDetails();
                    bsodAlert.CopyTo(BsodAlertDetailInfo);
                    // The stored BSOD time is converted from a Unix timestamp with the same
                    // extension used for driver install times.
                    BsodAlertDetailInfo.BsodTimeStamp = bsodAlert.BsodTimeStamp.ConvertToSystemDateTimeFromUnixTimeStamp();
                    bsodAlertDetailsList.Add(BsodAlertDetailInfo);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return bsodAlertDetailsList;
        }

        /// <summary>
        /// Get hardware Diags
        /// Used to get Hardware Diag Results from CDS
        /// </summary>
        /// <returns> list of hardware diags results</returns>
        public List<DomainModel.HardwareDiagResults> GetHardwareDiags()
        {
            List<DomainModel.HardwareDiagResults> hardwareDiagResults = new List<DomainModel.HardwareDiagResults>();
            try
            {
                UnitOfWork.BeginTransaction();
                var hardwareDiags = UnitOfWork.Repository<Entities.HardwareDiagResults>().Read().ToList() ?? new List<Entities.HardwareDiagResults>();
                UnitOfWork.CommitTransaction();

                foreach (var hardwareDiag in hardwareDiags)
                {
                    DomainModel.HardwareDiagResults hardwareDiagResultInfo = new DomainModel.HardwareDiagResults();
                    // Initialize HardwareDiagResultDetails to an empty list
                    hardwareDiagResultInfo.HardwareDiagResultDetails = new List<DomainModel.HardwareDiagResultDetails>();

                    hardwareDiag.CopyTo(hardwareDiagResultInfo);

                    // Hardware diagnostics fall back to Schedule when ScanSource cannot be parsed,
                    // where driver scans use Manual. The entity's SourceType is exposed as
                    // IndividualScanType.
                    hardwareDiagResultInfo.ScanSource = EnumUtility<EScanSource>.TryParse(hardwareDiag.ScanSource, EScanSource.Schedule);
                    hardwareDiagResultInfo.IndividualScanType = hardwareDiag.SourceType;

                    hardwareDiagResults.Add(hardwareDiagResultInfo);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return hardwareDiagResults;
        }

        /// <summary>
        /// Get hardware Diag Result Details
        /// Used to get Hardware Diag Result Details and Main Hardware Diag Result from CDS
        /// </summary>
        /// <returns> list of hardware diags results details</returns>
        public List<DomainModel.HardwareDiagResultDetails> GetHardwareDiagResultDetails()
        {
            List<DomainModel.HardwareDiagResultDetails> hardwareDiagResultDetails = new List<DomainModel.HardwareDiagResultDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                var hardwareDiags = UnitOfWork.Repository<Entities.HardwareDiagResultDetails>().Read().ToList() ?? new List<Entities.HardwareDiagResultDetails>();
                UnitOfWork.CommitTransaction();

                foreach (var hardwareDiag in hardwareDiags)
                {
                    DomainModel.HardwareDiagResultDetails hardwareDiagResult = new DomainModel.HardwareDiagResultDetails();
                    hardwareDiag.CopyTo(hardwareDiagResult);
                    // Check if HardwareDiagResults is null before accessing its properties
                    if (hardwareDiag.HardwareDiagResults != null)
                    {
                        // The parent result is created only when the detail row links to one,
                        // otherwise it stays at its default. Its ScanSource and IndividualScanType
                        // are set the same way as in GetHardwareDiags, so the two mappings should
                        // change together.
                        hardwareDiagResult.HardwareDiagResults = new DomainModel.HardwareDiagResults();
                        hardwareDiag.HardwareDiagResults.CopyTo(hardwareDiagResult.HardwareDiagResults);
                        hardwareDiagResult.HardwareDiagResults.ScanSource = EnumUtility<EScanSource>.TryParse(hardwareDiag.HardwareDiagResults.ScanSource, EScanSource.Schedule);
                        hardwareDiagResult.HardwareDiagResults.IndividualScanType = hardwareDiag.HardwareDiagResults.SourceType;
                    }
                    // Detail rows are added whether or not a parent was found, so callers must
                    // allow a missing HardwareDiagResults.
                    hardwareDiagResultDetails.Add(hardwareDiagResult);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return hardwareDiagResultDetails;
        }

    }

}
