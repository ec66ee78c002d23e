/*
 * Reads stored driver scan, driver dependency, software scan and antivirus records through
 * UnitOfWork and maps the entity rows into domain models for callers. Each public or top-level
 * read opens a transaction and commits on success. On any exception it logs the message, rolls
 * back and returns its default or partial result instead of throwing. GetDriverDependencyDetails
 * and the three dashboard scan helpers open no transaction of their own and run inside their
 * caller's. The dashboard helpers share the chosen scan type and a running total through ref
 * parameters and are called in a fixed priority order.
 */
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.DordeTor.Client.Utilities;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : Torritix.Client.Framework.Interfaces.IAgentPlugin, Torritix.DordeTor.Client.AgentContracts.ICentralDataStore
    {
        /// <summary>
        /// Returns the non-BSOD-causing driver rows of the newest completed scan modified within
        /// the last seven days, each with its dependency lists attached. The list is empty when no
        /// scan qualifies.
        /// </summary>
        private List<DomainModel.DriverUpdate.DriverScanDetails> GetAllLastScanDriverDetails()
        {
            // Created up front so that a failure anywhere in the query still returns an empty list
            // and not null. The assignment only happens once ToList has completed.
            List<DomainModel.DriverUpdate.DriverScanDetails> driverScanDetailsList = new List<DomainModel.DriverUpdate.DriverScanDetails>();
            try
            {
                UnitOfWork.BeginTransaction();
                // Take(1) after OrderByDescending(ID) keeps only the highest-ID completed scan
                // inside the window. For example, with scan 12 older than seven days, scan 11 not
                // completed and scan 10 completed three days ago, only scan 10 is joined.
                // ModifiedTime is a Unix timestamp converted before it is compared with local
                // DateTime.Now. GetDriverDependencyDetails runs once per row inside this open
                // transaction. A ScanType value that Enum.Parse rejects throws, which sends
                // control to the catch block. LaunchContext is parsed with ELaunchContext.None
                // passed as the fallback.
                driverScanDetailsList = UnitOfWork.Repository<Entities.DriverScan>().Read()
                   .Where(d => d.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() >= DateTime.Now.AddDays(-7) && d.Status == EDriverScanStatus.Completed.ToString())
                    .OrderByDescending(d => d.ID)
                    .Take(1)
                    .Join(
                        UnitOfWork.Repository<Entities.DriverScanDetails>().Read().Where(x => x.IsBSodCausing==false),

                                scan => scan.ID,
                                driverRow => driverRow.DriverScan.ID,
                                (scan, driverRow) => new { driverDetails = driverRow }
                                        )
                        .Select(x => new DomainModel.DriverUpdate.DriverScanDetails
                        {
                            DriverTorritixVersion = x.driverDetails.DriverTorritixVersion,
                            DriverId = x.driverDetails.DriverId,
                            RecordID = x.driverDetails.RecordID,
                            DriverTitle = x.driverDetails.DriverTitle,
                            DriverReleaseDate = x.driverDetails.DriverReleaseDate,
                            DriverDescription = x.driverDetails.DriverDescription,
                            DriverCategory = x.driverDetails.DriverCategory,
                            DriverCategoryName = x.driverDetails.DriverCategoryName,
                            DriverType = x.driverDetails.DriverType,
                            DriverTypeName = x.driverDetails.DriverTypeName,
                            CatalogVersion = x.driverDetails.CatalogVersion,
                            RebootRequired = x.driverDetails.RebootRequired,
                            DriverImportanceLevel = x.driverDetails.DriverImportanceLevel,
                            DriverUniqeID = x.driverDetails.DriverUniqeID,
                            DriverSize = x.driverDetails.DriverSize,
                            FileName = x.driverDetails.FileName,
                            DownloadUrl = x.driverDetails.DownloadUrl,
                            ImportantUrl = x.driverDetails.ImportantUrl,
                            IsInventoryComponent = x.driverDetails.IsInventoryComponent,
                            HashAlgorithm = x.driverDetails.HashAlgorithm,
                            Dependencies = GetDriverDependencyDetails(x.driverDetails.RecordID),
                            HashValue = x.driverDetails.HashValue,
                            SortOrder = x.driverDetails.SortOrder,
                            ComponentIdMatchingInventory = x.driverDetails.ComponentIdMatchingInventory,
                            InventoryVersion = x.driverDetails.InventoryVersion,
                            IsDependency = x.driverDetails.IsDependency,
                            HasDependency = x.driverDetails.HasDependency,
                            IsDockUpdate = x.driverDetails.IsDockUpdate,
                            IsIsvLocked = x.driverDetails.IsIsvLocked,
                            SharedModules = x.driverDetails.SharedModules,
                            PluginId = x.driverDetails.PluginId,
                            IsBSodCausing = x.driverDetails.IsBSodCausing,
                            BsodRate = x.driverDetails.BsodRate,
                            BsodVersion = x.driverDetails.BsodVersion,
                            IsBiosPasswordSet = x.driverDetails.IsBiosPasswordSet,
                            DriverScan = new DomainModel.DriverUpdate.DriverScan
                            {
                                ModifiedTime = x.driverDetails.DriverScan.ModifiedTime,
                                ScanType = (EScanSource)Enum.Parse(typeof(EScanSource), x.driverDetails.DriverScan.ScanType),
                                LaunchContext = EnumUtility<ELaunchContext>.TryParse(x.driverDetails.DriverScan.LaunchContext, ELaunchContext.None)
                            },
                            IsPowerAdapterRequired = x.driverDetails.IsPowerAdapterRequired,


                        }).ToList();
                // Commit comes only after ToList, because the query is lazy and every read,
                // including the per-row dependency lookups, must run before the transaction ends.
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured during Reading the Driver Details: " + ex.Message);
                // Rolling back here leaves driverScanDetailsList as the empty list created at the
                // start.
                UnitOfWork.RollbackTransaction();
            }
            return driverScanDetailsList;
        }
        /// <summary>
        /// Wraps GetDriverDependencyDetails in its own transaction so that the helper can be called
        /// on its own. It returns null on failure, while a record with no stored dependency row
        /// gives an empty UpdateDependency.
        /// </summary>
        private DomainModel.DriverUpdate.UpdateDependency GetDriverDependency(long recordId)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Malformed GUID text in any of the comma lists makes Guid.Parse throw inside this
                // call, which leads to the null result below.
                DomainModel.DriverUpdate.UpdateDependency updateDependency = GetDriverDependencyDetails(recordId);
                UnitOfWork.CommitTransaction();
                return updateDependency;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during Reading the GetDependencyDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            // Reached only through the catch block, so null here means a read or parse failure and
            // not a missing record.
            return null;
        }
        /// <summary>
        /// Requires an open transaction from the caller. It looks up the first dependency row whose
        /// linked driver details carry recordId and turns its three comma-separated GUID strings
        /// into lists.
        /// </summary>
        private DomainModel.DriverUpdate.UpdateDependency GetDriverDependencyDetails(long recordId)
        {
            var driverDepencyRecords = UnitOfWork.Repository<Entities.DriverDependency>().Read();
            // The null-conditional guards a null repository read. Then dependency stays null and
            // the empty UpdateDependency is returned.
            Entities.DriverDependency dependency = driverDepencyRecords?.FirstOrDefault(x => x.DriverDetailsID.RecordID == recordId);
            var updateDependency = new DomainModel.DriverUpdate.UpdateDependency();
            if (dependency != null)
            {
                // Null or empty text gives an empty list instead of null. A string holding two
                // comma-separated GUIDs yields a two-item list, and an empty item, as from a
                // trailing comma, makes Guid.Parse throw.
                updateDependency.RequiredBy = (string.IsNullOrEmpty(dependency.RequiredBy))
                    ? new List<Guid>()
                    : dependency.RequiredBy.Split(',').Select(s => Guid.Parse(s)).ToList();
                updateDependency.Requires = (string.IsNullOrEmpty(dependency.Requires))
                    ? new List<Guid>()
                    : dependency.Requires.Split(',').Select(s => Guid.Parse(s)).ToList();
                updateDependency.Roots = (string.IsNullOrEmpty(dependency.Roots))
                    ? new List<Guid>()
                    : dependency.Roots.Split(',').Select(s => Guid.Parse(s)).ToList();
            }
            // When no row matches, all three lists keep whatever the UpdateDependency constructor
            // gives them.
            return updateDependency;
        }
        #region Dashboard - Software Scan
        /// <summary>
        /// Picks the first software scan category, in the order clean files, network, antivirus,
        /// whose latest primary scan from the expected launch context reports a positive count. It
        /// returns None when none does or when reading fails.
        /// </summary>
        public ESoftwareScanType GetScanTypeWhichHasOptimizationsAvailable()
        {
            this._logger.Info("Fetching findings of software scan.");
            long optimizationAvailable = 0;
            ESoftwareScanType scanType = ESoftwareScanType.None;
            try
            {
                UnitOfWork.BeginTransaction();
                // optimizationAvailable starts at zero and is passed by ref, so each later helper
                // adds to whatever total the earlier ones left.
                CleanFilesScan(ref scanType, ref optimizationAvailable);
                // A later helper runs only while scanType is still None. For example, a clean-file
                // recovery of 0 leaves None, and a network count of 4 then makes the total 4 and
                // selects OptimizeNetwork, so the antivirus check is skipped.
                if (scanType == ESoftwareScanType.None)
                    OptimizeNetworkScan(ref scanType, ref optimizationAvailable);
                if (scanType == ESoftwareScanType.None)
                    AntiVirusDetailsScan(ref scanType, ref optimizationAvailable);
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                this._logger.Error("Error occured in getting Scan type which has optimizations available : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return scanType;
        }
        private void CleanFilesScan(ref ESoftwareScanType scanType, ref long optimizationAvailable)
        {
            // The ModifiedTime ordering is applied before the PrimaryScan filter, so
            // FirstOrDefault returns the newest primary row.
            var cleanFileScan = UnitOfWork.Repository<DomainModel.CleanFile>().Read().OrderByDescending(x => x.ModifiedTime).FirstOrDefault(y => y.ScanType == EScanType.PrimaryScan.ToString());
            // Only the most recent PrimaryScan row counts, and only if it was launched from the
            // DordeTor context. Rows with an empty LaunchContext or another context leave
            // scanType unchanged.
            if (cleanFileScan != null && !string.IsNullOrEmpty(cleanFileScan.LaunchContext))
            {
                if (cleanFileScan.LaunchContext.Equals(ELaunchContext.DordeTor.ToString()))
                {
                    var result = new ScanResult
                    {
                        ScanName = ESoftwareScanType.CleanFile.ToString(),
                        PotentialRecoveryInMB = Convert.ToInt64(cleanFileScan.PotentialRecoveryInMB)
                    };
                    // PotentialRecoveryInMB is the only figure added for this category.
                    optimizationAvailable += result.PotentialRecoveryInMB;
                    // A total of zero or less resets scanType to None, which lets the caller fall
                    // through to the next category.
                    scanType = (optimizationAvailable > 0) ? ESoftwareScanType.CleanFile : ESoftwareScanType.None;
                }
            }
        }
        /// <summary>
        /// Same selection rule as CleanFilesScan, applied to network optimization rows and using
        /// their OptimizationsAvailable count.
        /// </summary>
        private void OptimizeNetworkScan(ref ESoftwareScanType scanType, ref long optimizationAvailable)
        {
            var optimizeNetworkScan = UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Read().OrderByDescending(x => x.ModifiedTime).FirstOrDefault(y => y.ScanType == EScanType.PrimaryScan.ToString());
            if (optimizeNetworkScan != null && !string.IsNullOrEmpty(optimizeNetworkScan.LaunchContext))
            {
                if (optimizeNetworkScan.LaunchContext.Equals(ELaunchContext.DordeTor.ToString()))
                {
                    var result = new ScanResult
                    {
                        ScanName = ESoftwareScanType.OptimizeNetwork.ToString(),
                        OptimizationsAvailable = Convert.ToInt64(optimizeNetworkScan.OptimizationsAvailable)
                    };
                    optimizationAvailable += result.OptimizationsAvailable;
                    // With a total from earlier helpers still at zero, 3 available optimizations
                    // give 3 and select OptimizeNetwork.
                    scanType = (optimizationAvailable > 0) ? ESoftwareScanType.OptimizeNetwork : ESoftwareScanType.None;
                }
            }
        }
        /// <summary>
        /// Same rule again for antivirus rows, with the last-chance position in the caller's order.
        /// </summary>
        private void AntiVirusDetailsScan(ref ESoftwareScanType scanType, ref long optimizationAvailable)
        {
            var antiViruScan = UnitOfWork.Repository<Entities.AntiVirus>().Read().OrderByDescending(x => x.ModifiedTime).FirstOrDefault(y => y.ScanType == EScanType.PrimaryScan.ToString());
            if (antiViruScan != null && !string.IsNullOrEmpty(antiViruScan.LaunchContext))
            {
                if (antiViruScan.LaunchContext.Equals(ELaunchContext.DordeTor.ToString()))
                {
                    var result = new ScanResult
                    {
                        ScanName = ESoftwareScanType.AntiVirusDetails.ToString(),
                        VirusDetected = Convert.ToInt64(antiViruScan.VirusDetected),
                        SpywareDetected = Convert.ToInt64(antiViruScan.SpywareDetected)
                    };
                    // Virus and spyware counts are summed. For example, 2 viruses and 3 spyware
                    // items add 5, which selects AntiVirusDetails.
                    optimizationAvailable += (result.VirusDetected + result.SpywareDetected);
                    scanType = (optimizationAvailable > 0) ? ESoftwareScanType.AntiVirusDetails : ESoftwareScanType.None;
                }
            }
        }
        #endregion Dashboard - Software Scan 

        #region  Torritix Privacy Protect Report
        /// <summary>
        /// Copies every stored antivirus product row into a report model. Non-empty product name
        /// and type are passed through DecryptSaString, and the other fields are copied as stored.
        /// </summary>
        public List<DomainModel.TorritixPrivacyProtect.AVDetailsModel> GetAVDetailsModelList()
        {
            List<DomainModel.TorritixPrivacyProtect.AVDetailsModel> result = new List<DomainModel.TorritixPrivacyProtect.AVDetailsModel>();
            try
            {
                UnitOfWork.BeginTransaction();
                // ToList materializes the rows so the transaction can be committed before any
                // mapping or decryption runs.
                List<Entities.AVDetails> avDetailsList = UnitOfWork.Repository<Entities.AVDetails>().Read()?.ToList();
                UnitOfWork.CommitTransaction();
                // A null read result leaves the returned list empty rather than failing.
                if (avDetailsList != null)
                {
                    foreach (var avDetails in avDetailsList)
                    {
                        // Null or empty text becomes string.Empty without calling DecryptSaString.
                        result.Add(new DomainModel.TorritixPrivacyProtect.AVDetailsModel()
                        {
                            ProductName = string.IsNullOrEmpty(avDetails.ProductName) ? string.Empty : DecryptSaString(avDetails.ProductName),
                            ProductType = string.IsNullOrEmpty(avDetails.ProductType) ? string.Empty : DecryptSaString(avDetails.ProductType),
                            SignatureStatus = avDetails.SignatureStatus,
                            IsMcAfeeAV = avDetails.IsMcAfeeAV,
                            ProductStatus = avDetails.ProductStatus
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred at GetAVDetailsModelList:" + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return result;
        }

        /// <summary>
        /// Returns the subscription data from the first stored row only. When no row exists or
        /// reading fails, it returns a freshly constructed model.
        /// </summary>
        public DomainModel.TorritixPrivacyProtect.McAfeeSubscriptionModel GetMcAfeeSubscriptionModel()
        {
            DomainModel.TorritixPrivacyProtect.McAfeeSubscriptionModel subscriptionModel = new DomainModel.TorritixPrivacyProtect.McAfeeSubscriptionModel();
            try
            {
                UnitOfWork.BeginTransaction();
                // FirstOrDefault relies on the table holding a single relevant row, because no
                // ordering is applied.
                Entities.McAfeeSubscription mcAfeeData = UnitOfWork.Repository<Entities.McAfeeSubscription>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                if (mcAfeeData != null)
                {
                    // The fresh model created above is replaced only when a row was found.
                    subscriptionModel = AssigningMcAfeeData(mcAfeeData);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred at GetMcAfeeSubscriptionModel:" + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return subscriptionModel;
        }
        /// <summary>
        /// Maps one subscription row. Every string field goes through DecryptSaString without the
        /// empty-check used for antivirus details, while dates, flags and numeric fields are copied
        /// unchanged.
        /// </summary>
        private DomainModel.TorritixPrivacyProtect.McAfeeSubscriptionModel AssigningMcAfeeData(Entities.McAfeeSubscription mcAfeeData) 
        {
            return new DomainModel.TorritixPrivacyProtect.McAfeeSubscriptionModel
            {
                Affid = DecryptSaString(mcAfeeData.Affid),
                Culture = DecryptSaString(mcAfeeData.Culture),
                ExpiredSince = mcAfeeData.ExpiredSince,
                IsExpired = mcAfeeData.IsExpired,
                IsTrialVersion = mcAfeeData.IsTrialVersion,
                LCID = DecryptSaString(mcAfeeData.LCID),
                LocalizedProductName = DecryptSaString(mcAfeeData.LocalizedProductName),
                LocalizedProductSuitName = DecryptSaString(mcAfeeData.LocalizedProductSuitName),
                PackageId = DecryptSaString(mcAfeeData.PackageId),
                ProductExpiryDays = mcAfeeData.ProductExpiryDays,
                ProductName = DecryptSaString(mcAfeeData.ProductName),
                ProductRegistrationStatus = mcAfeeData.ProductRegistrationStatus,
                ProductStatus = mcAfeeData.ProductStatus,
                ProductSuitName = DecryptSaString(mcAfeeData.ProductSuitName),
                ProductType = DecryptSaString(mcAfeeData.ProductType),
                Rcode = DecryptSaString(mcAfeeData.Rcode),
                ReleaseVersion = DecryptSaString(mcAfeeData.ReleaseVersion),
                SignatureStatus = DecryptSaString(mcAfeeData.SignatureStatus),
             };
        }
        #endregion  Torritix Privacy Protect Report

        #region Endpoint Security - Antivirus Details

        /// <summary>
        /// Builds antivirus scan history entries from primary scans modified within the last day,
        /// pairing each with a following fix scan when one is found.
        /// </summary>
        public List<ScanResult> GetAntiVirusScanHistoryForHB()
        {
            List<ScanResult> antiVirusScanHistoryList = new List<ScanResult>();
            try
            {
                UnitOfWork.BeginTransaction();
                // The one-day limit is measured as elapsed TotalDays from local DateTime.Now, so a
                // scan 1.5 days old is excluded. The Where is lazy and is enumerated by the
                // foreach inside this transaction.
                var fetchAntiVirusScanRecords = UnitOfWork.Repository<Entities.AntiVirus>().Read()
                    ?.Where(x => ((DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays <= 1)
                    && x.ScanType == EScanType.PrimaryScan.ToString());
                if (fetchAntiVirusScanRecords != null)
                {
                    foreach (var antiVirusScanRecord in fetchAntiVirusScanRecords)
                    {
                        // Each pass uses its own PrimaryScan record and the first FixScan row saved
                        // after it and before the next PrimaryScan row, so every qualifying scan
                        // yields its own history entry.
                        var nextScanRecord = UnitOfWork.Repository<Entities.AntiVirus>().Read()
                                ?.FirstOrDefault(x => (x.ScanType == EScanType.FixScan.ToString() || x.ScanType == EScanType.PrimaryScan.ToString()) && x.Id > antiVirusScanRecord.Id);
                        // A following PrimaryScan row counts as no fix for this pass, so the
                        // history falls back to the primary-only path.
                        var fixScanRecord = nextScanRecord?.ScanType == EScanType.FixScan.ToString() ? nextScanRecord : null;

                        // When such a FixScan row exists, the primary and fix records are combined.
                        // Otherwise only the primary record feeds the history.
                        if (fixScanRecord != null)
                        {
                            // FixScan and AntivirusScan receive the accumulating list and return
                            // the list that replaces it for the next pass.
                            antiVirusScanHistoryList = FixScan(antiVirusScanRecord, fixScanRecord, antiVirusScanHistoryList);
                        }
                        else
                        {
                            antiVirusScanHistoryList = AntivirusScan(antiVirusScanRecord, antiVirusScanHistoryList);
                        }
                    }
                }
                UnitOfWork.CommitTransaction();
                // Returns inside the try only after the commit succeeds.
                return antiVirusScanHistoryList;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during Reading the GetAntiVirusScanHistoryForHB : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            // Reached after a failure, so the list holds whatever entries were built before the
            // exception.
            return antiVirusScanHistoryList;
        }
        #endregion Endpoint Security - Antivirus Details
    }
}
