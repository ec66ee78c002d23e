/*
 * Purges aged rows from a set of feature tables, keeps deployment setting key/value rows, and
 * marks restore points as used, all through the shared UnitOfWork. Every public method opens a
 * transaction, reads and changes rows, commits and returns true. On any exception it logs the
 * message through _logger, rolls back and returns false instead of throwing. The purge methods
 * convert each row's Unix-timestamp ModifiedTime to a DateTime and remove rows whose age in days,
 * measured against DateTime.Now, exceeds frequency. Deployment settings are looked up by the
 * EAppSetting name, optionally encrypted with EncryptSaString, and then changed or created.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Entities = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using HardwareDiagResults = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.HardwareDiagResults;
using HardwareDiagResultDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.HardwareDiagResultDetails;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// Service Implementation 
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Deletes DriverInstall Details
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteDriverInstall(int frequency)
        {
            try
            {
                // Each purge method follows these steps: begin, select aged rows, delete them if
                // any exist, then commit. Each method runs in its own transaction, so a failure in
                // one purge leaves rows already committed by another purge untouched.
                UnitOfWork.BeginTransaction();
                // Rows are selected when the age in days is strictly greater than frequency, and
                // TotalDays is fractional. With frequency 30, a row 30.5 days old is deleted and
                // one exactly 30.0 days old is kept. With frequency 0, every row stamped before
                // now goes. The filter stays deferred until Any() or Delete enumerates it.
                IEnumerable<DriverInstall> driverInstallResult = UnitOfWork.Repository<DriverInstall>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                // Any() is the first point that runs the query. When nothing is old enough the
                // Delete call is skipped, but the commit below still runs.
                if (driverInstallResult.Any())
                {
                    UnitOfWork.Repository<DriverInstall>().Delete(driverInstallResult);
                }
                // The commit is reached on both the empty and the non-empty path, so the
                // transaction opened at the top of the try is always closed here on success.
                UnitOfWork.CommitTransaction();
                // True means the transaction committed, not that any row was removed. An empty
                // table also yields true.
                return true;
            }
            catch (Exception exception)
            {
                // Only exception.Message is logged, not the stack trace. An exception thrown by
                // BeginTransaction itself also lands here and is followed by a rollback.
                _logger.Error($"An exception occured While purging the DriverInstall table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            // Reached only through the catch, so false always means an exception was logged and
            // rolled back.
            return false;
        }

        /// <summary>
        /// Deletes DriverScan Details
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteDriverScan(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Applies the same strictly-greater age rule to DriverScan rows, using their own
                // ModifiedTime values.
                IEnumerable<DriverScan> driverScanResult = UnitOfWork.Repository<DriverScan>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (driverScanResult.Any())
                {
                    UnitOfWork.Repository<DriverScan>().Delete(driverScanResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                // The log names the table DriverScan, which matches the entity purged above.
                _logger.Error($"An exception occured While purging the DriverScan table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes DriverScanDetails
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteDriverScanDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Detail rows are picked by their own ModifiedTime, not by the time of any scan
                // row. This purge is unrelated to DeleteDriverScan, and neither method calls the
                // other.
                IEnumerable<DriverScanDetails> driverScanDetailsResult = UnitOfWork.Repository<DriverScanDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (driverScanDetailsResult.Any())
                {
                    UnitOfWork.Repository<DriverScanDetails>().Delete(driverScanDetailsResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the DriverScanDetails table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes InventoryDetails 
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteInventoryDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Applies the same age rule to InventoryDetails rows, in a transaction separate
                // from the other purges.
                IEnumerable<InventoryDetails> inventoryDetailsResult = UnitOfWork.Repository<InventoryDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (inventoryDetailsResult.Any())
                {
                    UnitOfWork.Repository<InventoryDetails>().Delete(inventoryDetailsResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                // The log text calls the table DeleteInventoryDetails, so search the logs for that
                // string rather than for the entity name.
                _logger.Error($"An exception occurred While purging the DeleteInventoryDetails table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes HardwareDiagResults 
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteHardwareDiagResults(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Unlike the other purges, the parent set is materialized with ToList here.
                // DateTime.Now is therefore evaluated once for the whole set, before any children
                // are touched.
                IEnumerable<HardwareDiagResults> hardwareDetailsResult = UnitOfWork.Repository<HardwareDiagResults>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency).ToList();
                if (hardwareDetailsResult.Any())
                {
                    foreach (HardwareDiagResults hardwareDetails in hardwareDetailsResult)
                    {
                        // Children are found per parent by comparing their HardwareDiagResults
                        // value with the parent using ==. That means one read per aged parent:
                        // three old parents give one parent query plus three child queries.
                        IEnumerable<HardwareDiagResultDetails> hardwareDiagResultDetails = UnitOfWork.Repository<HardwareDiagResultDetails>().Read().Where(x => x.HardwareDiagResults == hardwareDetails);
                        if (hardwareDiagResultDetails.Any())
                        {
                            // Child rows are removed before their parent, so none of the matched
                            // detail rows still refers to a parent deleted below.
                            UnitOfWork.Repository<HardwareDiagResultDetails>().Delete(hardwareDiagResultDetails);
                        }
                    }
                    // The parents were taken once into a list, so exactly the parents whose
                    // children were deleted above are deleted here.
                    UnitOfWork.Repository<HardwareDiagResults>().Delete(hardwareDetailsResult);
                }
                // All the child and parent deletes commit together. If any delete throws, the
                // rollback undoes both levels.
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occurred While purging the HardwareDiagResults table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes OptimizeNetworkDetailsMap details
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteOptimizeNetworkDetailsMap(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // The rows removed are OptimizeNetworkDetails entities, selected by their own
                // ModifiedTime and not through any OptimizeNetwork row.
                IEnumerable<OptimizeNetworkDetails> optimizeNetworkDetailsResult = UnitOfWork.Repository<OptimizeNetworkDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (optimizeNetworkDetailsResult.Any())
                {
                    UnitOfWork.Repository<OptimizeNetworkDetails>().Delete(optimizeNetworkDetailsResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                // The log text names the table OptimizeNetworkDetailsMap, which differs from the
                // entity type name used above.
                _logger.Error($"An exception occured While purging the OptimizeNetworkDetailsMap table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes OptimizeNetworkMap details
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteOptimizeNetworkMap(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Purges OptimizeNetwork rows on their own ModifiedTime. Nothing here removes the
                // related detail rows, which only DeleteOptimizeNetworkDetailsMap purges.
                IEnumerable<OptimizeNetwork> optimizeNetworkResult = UnitOfWork.Repository<OptimizeNetwork>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (optimizeNetworkResult.Any())
                {
                    UnitOfWork.Repository<OptimizeNetwork>().Delete(optimizeNetworkResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                // The log text uses OptimizeNetworkMap, not the OptimizeNetwork entity name.
                _logger.Error($"An exception occured While purging the OptimizeNetworkMap table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete SystemHardwareChanges map
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteSystemHardwareChanges(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Applies the age rule to SystemHardwareChanges rows only. Property-change rows
                // are purged separately by DeleteSystemHardwarePropertyChanges.
                IEnumerable<SystemHardwareChanges> systemHardwareChangesResult = UnitOfWork.Repository<SystemHardwareChanges>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (systemHardwareChangesResult.Any())
                {
                    UnitOfWork.Repository<SystemHardwareChanges>().Delete(systemHardwareChangesResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the SystemHardwareChanges table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete SystemHardwarePropertyChanges map
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteSystemHardwarePropertyChanges(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // SystemHardwarePropertyChanges rows are aged on their own ModifiedTime,
                // independent of any SystemHardwareChanges row.
                IEnumerable<SystemHardwarePropertyChanges> systemHardwarePropertyChangesResult = UnitOfWork.Repository<SystemHardwarePropertyChanges>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (systemHardwarePropertyChangesResult.Any())
                {
                    UnitOfWork.Repository<SystemHardwarePropertyChanges>().Delete(systemHardwarePropertyChangesResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the SystemHardwarePropertyChanges table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes SystemProgramServiceChange 
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteSystemProgramServiceChange(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Applies the same strictly-greater age rule to SystemProgramServiceChange rows.
                IEnumerable<SystemProgramServiceChange> systemProgramServiceChangeResult = UnitOfWork.Repository<SystemProgramServiceChange>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (systemProgramServiceChangeResult.Any())
                {
                    UnitOfWork.Repository<SystemProgramServiceChange>().Delete(systemProgramServiceChangeResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the SystemProgramServiceChange table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete SystemSoftwareChanges map
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteSystemSoftwareChanges(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Applies the age rule to SystemSoftwareChanges rows only. Property-change rows
                // are handled by DeleteSystemSoftwarePropertyChanges.
                IEnumerable<SystemSoftwareChanges> systemSoftwareChangesResult = UnitOfWork.Repository<SystemSoftwareChanges>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (systemSoftwareChangesResult.Any())
                {
                    UnitOfWork.Repository<SystemSoftwareChanges>().Delete(systemSoftwareChangesResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the SystemSoftwareChanges table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete SystemSoftwarePropertyChanges map
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteSystemSoftwarePropertyChanges(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // SystemSoftwarePropertyChanges rows are selected by their own ModifiedTime, with
                // no link to the change rows.
                IEnumerable<SystemSoftwarePropertyChanges> systemSoftwarePropertyChangesResult = UnitOfWork.Repository<SystemSoftwarePropertyChanges>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (systemSoftwarePropertyChangesResult.Any())
                {
                    UnitOfWork.Repository<SystemSoftwarePropertyChanges>().Delete(systemSoftwarePropertyChangesResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the SystemSoftwarePropertyChanges table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes TunePerformanceDetailsMap details
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteTunePerformanceDetailsMap(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // The rows removed are TunePerformanceDetails entities, although the method and
                // its log name end in DetailsMap.
                IEnumerable<TunePerformanceDetails> tunePerformanceDetailsResult = UnitOfWork.Repository<TunePerformanceDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (tunePerformanceDetailsResult.Any())
                {
                    UnitOfWork.Repository<TunePerformanceDetails>().Delete(tunePerformanceDetailsResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the TunePerformanceDetailsMap table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes TunePerformanceMap details
        /// </summary>
        /// <param name="frequency">Frequency</param>
        /// <returns>True or False</returns>
        public bool DeleteTunePerformanceMap(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Purges TunePerformance rows. The detail rows are purged only by
                // DeleteTunePerformanceDetailsMap, in its own transaction.
                IEnumerable<TunePerformance> tunePerformanceResult = UnitOfWork.Repository<TunePerformance>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (tunePerformanceResult.Any())
                {
                    UnitOfWork.Repository<TunePerformance>().Delete(tunePerformanceResult);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error($"An exception occured While purging the TunePerformanceMap table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Saves Deployment Details.
        /// </summary>
        /// <param name="appSetting">App setting</param>
        /// <param name="value">value</param>
        /// <param name="needsEncryption">Encryption required</param>
        /// <returns>If saved successfully then true otherwise false.</returns>
        public bool SaveDeploymentDetails(EAppSetting appSetting, string value, bool needsEncryption)
        {
            // Stays false until the commit succeeds, so any path that throws returns false.
            bool isSaved = false;
            try
            {
                UnitOfWork.BeginTransaction();
                // The key match ignores case, so a stored key that differs from
                // appSetting.ToString() only in letter case is reused rather than duplicated. If
                // Read() returns null, the ?. yields null and a new row is created.
                Entities.DeploymentSettings? deploymentDetailsValue = UnitOfWork.Repository<Entities.DeploymentSettings>().Read()?.FirstOrDefault(x => x.Key.Equals(appSetting.ToString(), StringComparison.InvariantCultureIgnoreCase));
                if (deploymentDetailsValue != null)
                {
                    // IsEncrypted records whether Value holds EncryptSaString output or the plain
                    // text. Readers of the row rely on that flag to know which form they have.
                    deploymentDetailsValue.Value = needsEncryption ? EncryptSaString(value) : value;
                    deploymentDetailsValue.IsEncrypted = needsEncryption;
                    // ModifiedTime is kept as a Unix timestamp, the same form the purge methods
                    // convert back with ConvertToSystemDateTimeFromUnixTimeStamp. No Update call
                    // follows; the new values are only set on the entity returned by Read() before
                    // the commit.
                    deploymentDetailsValue.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                }
                else
                {
                    // A new row takes appSetting.ToString() as its key, in the enum member's own
                    // casing, and follows the same encryption and timestamp rules as the update
                    // branch.
                    UnitOfWork.Repository<Entities.DeploymentSettings>().Create(new Entities.DeploymentSettings { Key = appSetting.ToString(), Value = needsEncryption ? EncryptSaString(value) : value, IsEncrypted = needsEncryption, ModifiedTime = DateTime.Now.ToUnixTimeStamp() });
                }
                // The commit covers either the in-place change or the Create call, whichever
                // branch ran.
                UnitOfWork.CommitTransaction();
                isSaved = true;
            }
            catch (Exception exception)
            {
                // An exception from EncryptSaString, from the lookup or from the commit all end
                // here, followed by a rollback.
                _logger.Error($"Exception occurred while saving the DeploymentDetails value: {exception.Message}");
                UnitOfWork.RollbackTransaction();
                // This resets a flag that is already false, because it is set true only after
                // a successful commit.
                isSaved = false;
            }
            return isSaved;
        }

        /// <summary>
        /// Deletes Deployment Details.
        /// </summary>
        /// <param name="appSetting">App setting</param>
        /// <returns>If deleted successfully then true otherwise false.</returns>
        public bool DeleteDeploymentDetails(EAppSetting appSetting)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // String.Equals is called here with no comparison argument, so the stored key must
                // equal appSetting.ToString() exactly, letter case included.
                Entities.DeploymentSettings? deployDetails = UnitOfWork.Repository<Entities.DeploymentSettings>().Read().FirstOrDefault(x => x.Key.Equals(appSetting.ToString()));
                // A missing key is not an error. The transaction still commits and the method
                // returns true.
                if (deployDetails is not null)
                {
                    UnitOfWork.Repository<Entities.DeploymentSettings>().Delete(deployDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception exception)
            {
                // Returns false only after an exception has been logged and the transaction rolled
                // back.
                _logger.Error($"An exception occured While deleting DeploymentDetailsValue table : {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Marks the unused restore point whose SequenceNumber equals restoreId as used, along with
        /// every unused point whose ModifiedTime is later than it. It returns true only when a
        /// point was found and the commit succeeded. Example: with unused points 5 (time 100), 6
        /// (time 200) and 8 (time 300), plus a used point 7 (time 300), restoreId 6 sweeps only 8,
        /// then marks 6.
        /// </summary>
        private bool UpdateDriverRestorePoint(int restoreId)
        {
            bool updated = false;
            try
            {
                UnitOfWork.BeginTransaction();
                // An already used point with this SequenceNumber counts as not found. Calling
                // again with the same restoreId after a success therefore returns false.
                RestorePoint? restorePoint = UnitOfWork.Repository<RestorePoint>().Read().FirstOrDefault(x => x.SequenceNumber == restoreId && !x.IsUsed);
                if (restorePoint is null)
                {
                    _logger.Info($"No details found with respect to the restore id: {restoreId}");
                    // The transaction is committed even when nothing was found, so the begin on
                    // the first line of the try never stays open on this early return.
                    UnitOfWork.CommitTransaction();
                    // Returns false here, the same value as the exception path. The caller cannot
                    // tell "not found" apart from a failure by the result alone.
                    return updated;
                }
                else
                {
                    // Logs the point's values before they change, so the log shows the original
                    // ModifiedTime that serves as the sweep cutoff.
                    _logger.Info($"Selected restore point: {restorePoint.SequenceNumber} | Modified Time: {restorePoint.ModifiedTime} | Is Used: {restorePoint.IsUsed}");
                }

                // This must run before the selected point is touched. Its own ModifiedTime is the
                // cutoff here, and the update below moves it to now. Only unused points strictly newer
                // than the selected one are swept; a point with the same ModifiedTime is left as
                // it is.
                List<RestorePoint> restorePoints = UnitOfWork.Repository<RestorePoint>().Read().Where(x => x.ModifiedTime > restorePoint.ModifiedTime && !x.IsUsed).ToList();
                // newerPoint is each newer point, never the selected one. The changes are only set on the
                // loaded entities; no Update call follows, so they reach the store only through
                // the commit below.
                restorePoints.ForEach(newerPoint => { _logger.Debug($"Restore point: {newerPoint.SequenceNumber} marked as used"); newerPoint.IsUsed = true; newerPoint.ModifiedTime = DateTime.Now.ToUnixTimeStamp(); });
                // The selected point is updated after the sweep. Setting it first would change the
                // cutoff that the query above compares against.
                restorePoint.IsUsed = true;
                // The selected point gets a current Unix timestamp, like the swept points, so
                // after the commit all of them carry times from this call.
                restorePoint.ModifiedTime = DateTime.Now.ToUnixTimeStamp();

                _logger.Info($"Restore point: {restorePoint.SequenceNumber} marked as used");

                // One commit persists both the sweep and the selected point, so they are marked
                // used together or not at all.
                UnitOfWork.CommitTransaction();
                updated = true;
            }
            catch (Exception exception)
            {
                // Any exception, including one from the commit, is logged by message only. After
                // the rollback, none of the points marked in this call stay marked.
                _logger.Error($"Error Occurred in UpdateDriverRestorePoint {exception.Message}");
                UnitOfWork.RollbackTransaction();
            }
            // True only when a point was found, marked and committed. Every other path leaves the
            // value false.
            return updated;
        }
    }
}
