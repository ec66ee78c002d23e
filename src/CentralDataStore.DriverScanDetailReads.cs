/*
 * Reads driver scan results from the unit-of-work repositories and maps them into domain
 * DriverScanDetails objects for the rest of CentralDataStore. Each of the three private readers
 * opens a transaction, joins DriverScan rows to their DriverScanDetails rows that are not flagged
 * as BSOD-causing, projects the columns with the same field-by-field mapping, commits, and returns
 * a list. The two latest-scan readers narrow the scans to the single newest one modified in the
 * past seven days, then drop records that already have an install marked Installed or
 * InstallationSkippedBiosPwdSet. Any exception is logged, the transaction is rolled back, and an
 * empty list is returned instead of throwing.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using System.Runtime.Versioning;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore
    {
        /// <summary>
        /// Gets the all scan driver details.
        /// </summary>
        private List<Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails> GetAllScanDriverDetails()
        {
            // Callers cannot tell a failed read from a scan with no drivers, because both end with
            // an empty list.
            try
            {
                // The transaction spans only the query and its materialization, so ToList must
                // stay before CommitTransaction for the read to happen inside it.
                UnitOfWork.BeginTransaction();
                // Takes every scan whose Status equals the string form of
                // EDriverScanStatus.Success, so this reader is not limited by age or count. Each
                // scan is joined on scan.ID == driverRow.DriverScan.ID to its detail rows with
                // IsBSodCausing false, and only the detail row is kept. DriverImportanceLevel
                // prefers a non-empty ReclassifiedDriverImportance: with a reclassified value of
                // "A" and an original of "B" the result is "A"; with a reclassified value that is
                // null or "" it is "B". ScanType goes through Enum.Parse, which throws on a name
                // that EScanSource does not define, so one such row sends the whole read to the
                // catch block. GetDriverDependencyDetails is called once for each projected row.
                var driverScanDetails = UnitOfWork.Repository<DriverScan>().Read().Where(d => d.Status == EDriverScanStatus.Success.ToString())
                    .OrderByDescending(x => x.ID).Join(UnitOfWork.Repository<DriverScanDetails>().Read().Where(x => x.IsBSodCausing == false),
                    scan => scan.ID, driverRow => driverRow.DriverScan.ID, (scan, driverRow) => new { driverDetails = driverRow }).Select(x => new Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails()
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
                        DriverImportanceLevel =
                        !String.IsNullOrEmpty(x.driverDetails.ReclassifiedDriverImportance) ? x.driverDetails.ReclassifiedDriverImportance : x.driverDetails.DriverImportanceLevel,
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
                        ReclassifiedDriverImportance = x.driverDetails.ReclassifiedDriverImportance,
                        DriverScan = new Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScan()
                        {
                            ModifiedTime = x.driverDetails.DriverScan.ModifiedTime,
                            ScanType = (EScanSource)Enum.Parse(typeof(EScanSource), x.driverDetails.DriverScan.ScanType),
                            LaunchContext = EnumUtility<ELaunchContext>.TryParse(x.driverDetails.DriverScan.LaunchContext, ELaunchContext.Unknown)
                        },
                        IsPowerAdapterRequired = x.driverDetails.IsPowerAdapterRequired,
                        BiosCodeStatus = EnumUtility<EBiosCodeStatus>.TryParse(x.driverDetails.BiosCodeStatus.ToString(), EBiosCodeStatus.Unknown)
                    }).ToList();
                // Reached only if the whole projection succeeded. A failure inside the query skips
                // the commit and goes to the rollback below.
                UnitOfWork.CommitTransaction();
                // driverScanDetails is already a List, so this ToList returns a new list with the
                // same elements.
                return driverScanDetails.ToList();
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, so the stack trace and any inner exception are not
                // written by this call.
                _logger.Error($"Exception occured during Reading the Driver Details: {ex.Message}");
                // The rollback also runs when BeginTransaction itself threw, because it sits in
                // the same try.
                UnitOfWork.RollbackTransaction();
            }

            // Reached only after the catch block, so this empty list is the failure result.
            return new List<Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails>();
        }

        /// <summary>
        /// Gets the last scan driver details.
        /// </summary>
        private List<Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails> GetLastScanDriverDetails()
        {
            // Has the same failure handling as GetAllScanDriverDetails: log, roll back, then
            // return an empty list.
            try
            {

                // Both the scan-detail read and the definition of the install query fall between
                // this call and CommitTransaction.
                UnitOfWork.BeginTransaction();
                // Keeps only successful scans whose ModifiedTime, a Unix timestamp turned into a
                // DateTime, is no older than seven days before DateTime.Now. Take(1) after
                // ordering by descending ID leaves at most one scan. Example: with scan 10 three
                // days old and scan 12 nine days old, scan 12 fails the date test, so scan 10 is
                // the one joined. If no scan passes, the join yields nothing and the method
                // returns an empty list. The projection and its exception cases are the same as in
                // GetAllScanDriverDetails.
                var driverScanDetails = UnitOfWork.Repository<DriverScan>().Read().Where(d => d.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() >= DateTime.Now.AddDays(-7) && d.Status == EDriverScanStatus.Success.ToString())
                    .OrderByDescending(x => x.ID).Take(1).Join(UnitOfWork.Repository<DriverScanDetails>().Read().Where(x => x.IsBSodCausing == false),
                    scan => scan.ID, driverRow => driverRow.DriverScan.ID, (scan, driverRow) => new { driverDetails = driverRow }).Select(x => new Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails()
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
                        DriverImportanceLevel =
                        !String.IsNullOrEmpty(x.driverDetails.ReclassifiedDriverImportance) ? x.driverDetails.ReclassifiedDriverImportance : x.driverDetails.DriverImportanceLevel,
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
                        ReclassifiedDriverImportance = x.driverDetails.ReclassifiedDriverImportance,
                        DriverScan = new Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScan()
                        {
                            ModifiedTime = x.driverDetails.DriverScan.ModifiedTime,
                            ScanType = (EScanSource)Enum.Parse(typeof(EScanSource), x.driverDetails.DriverScan.ScanType),
                            LaunchContext = EnumUtility<ELaunchContext>.TryParse(x.driverDetails.DriverScan.LaunchContext, ELaunchContext.Unknown)
                        },
                        IsPowerAdapterRequired = x.driverDetails.IsPowerAdapterRequired,
                        BiosCodeStatus = EnumUtility<EBiosCodeStatus>.TryParse(x.driverDetails.BiosCodeStatus.ToString(), EBiosCodeStatus.Unknown)
                    }).ToList();
                
                // installedRecordIds stays an unexecuted query here and is only run by Contains in the
                // return below, after CommitTransaction. Moving the return or the commit changes
                // whether that read happens inside the transaction.
                var installedRecordIds = UnitOfWork.Repository<DriverInstall>().Read().Where(x => x.InstallationStatus.EqualsAny(EDriverInstallationStatus.Installed.ToString(),
                EDriverInstallationStatus.InstallationSkippedBiosPwdSet.ToString())).Select(x => x.DriverScanDetails.RecordID);
                // The commit is called before the installed-record filter below is evaluated.
                UnitOfWork.CommitTransaction();
                // Drivers whose scan-detail record already has an install marked Installed or
                // InstallationSkippedBiosPwdSet are dropped, so a driver skipped because a BIOS
                // password was set is not offered again. The list is materialized first, so this
                // filter runs in memory against installedRecordIds.
                return driverScanDetails.ToList().Where(m => !installedRecordIds.Contains(m.RecordID)).ToList();
            }
            catch (Exception ex)
            {
                // Uses the same log text as the other two readers, so the log does not show which
                // reader failed.
                _logger.Error($"Exception occured during Reading the Driver Details: {ex.Message}");
                // After the rollback, control continues to the empty-list return below.
                UnitOfWork.RollbackTransaction();
            }
            // Reached only after an exception was caught.
            return new List<Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails>();
        }

        /// <summary>
        /// Gets the last scan type driver details.
        /// </summary>
        /// <param name="scanSource">The scan source.</param>
        private List<Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails> GetLastScanDriverDetailsByScanType(EScanSource scanSource)
        {
            // Differs from GetLastScanDriverDetails only in how the single scan is chosen. The
            // join, projection, install filter and failure handling are the same.
            try
            {
                // As in the other readers, the scan projection is materialized inside this
                // transaction before the commit.
                UnitOfWork.BeginTransaction();
                // Picks the scan by ScanType, compared as the string name of scanSource, and by
                // the same seven-day ModifiedTime window. No Status condition is applied here, so
                // the newest such scan is taken whatever its status. Example: for scanSource X,
                // with a scan of type X having ID 7 and one of type Y having ID 9, both modified
                // yesterday, only scan 7 is joined. Take(1) on descending ID again leaves at most
                // one scan.
                var driverScanDetails = UnitOfWork.Repository<DriverScan>().Read().Where(d => d.ScanType == scanSource.ToString() && d.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() >= DateTime.Now.AddDays(-7))
                    .OrderByDescending(x => x.ID).Take(1).Join(UnitOfWork.Repository<DriverScanDetails>().Read().Where(x => x.IsBSodCausing == false),
                    scan => scan.ID, driverRow => driverRow.DriverScan.ID, (scan, driverRow) => new { driverDetails = driverRow }).Select(x => new Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails()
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
                        DriverImportanceLevel =
                        !String.IsNullOrEmpty(x.driverDetails.ReclassifiedDriverImportance) ? x.driverDetails.ReclassifiedDriverImportance : x.driverDetails.DriverImportanceLevel,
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
                        ReclassifiedDriverImportance = x.driverDetails.ReclassifiedDriverImportance,
                        DriverScan = new Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScan()
                        {
                            ModifiedTime = x.driverDetails.DriverScan.ModifiedTime,
                            ScanType = (EScanSource)Enum.Parse(typeof(EScanSource), x.driverDetails.DriverScan.ScanType),
                            LaunchContext = EnumUtility<ELaunchContext>.TryParse(x.driverDetails.DriverScan.LaunchContext, ELaunchContext.Unknown)
                        },
                        IsPowerAdapterRequired = x.driverDetails.IsPowerAdapterRequired,
                        BiosCodeStatus = EnumUtility<EBiosCodeStatus>.TryParse(x.driverDetails.BiosCodeStatus.ToString(), EBiosCodeStatus.Unknown)
                    }).ToList();
                // This is a query definition and is not run here. It selects the RecordID of every
                // scan-detail record whose install status is Installed or
                // InstallationSkippedBiosPwdSet.
                var installedRecordIds = UnitOfWork.Repository<DriverInstall>().Read().Where(x => x.InstallationStatus.EqualsAny(EDriverInstallationStatus.Installed.ToString(),
                EDriverInstallationStatus.InstallationSkippedBiosPwdSet.ToString())).Select(x => x.DriverScanDetails.RecordID);
                // The commit comes before the install query is evaluated, the same order as in
                // GetLastScanDriverDetails.
                UnitOfWork.CommitTransaction();
                // Keeps a projected driver only when its RecordID is not among the installed or
                // BIOS-password-skipped record IDs. The predicate is evaluated once for each
                // record in the materialized list.
                return driverScanDetails.ToList().Where(m => !installedRecordIds.Contains(m.RecordID)).ToList();
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged here, with the same text as the other readers.
                _logger.Error($"Exception occured during Reading the Driver Details: {ex.Message}");
                // Rolls back whatever the failed read left open, whether the failure came from
                // BeginTransaction, the query or the commit.
                UnitOfWork.RollbackTransaction();
            }
            // Reached only after the catch block, so the caller gets an empty list and no
            // exception.
            return new List<Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails>();
        }
    }
}
