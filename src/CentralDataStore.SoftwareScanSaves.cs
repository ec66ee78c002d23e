/*
 * Saves the results of several maintenance features (file cleaning, network and performance
 * tuning, antivirus scans and DIY network checks), updates alert status and maps app settings to
 * default strings, using UnitOfWork transactions throughout. Scan saves stamp a parent row with
 * the current batch id, create it together with its detail rows in one transaction and return the
 * parent's Id. Fix saves look up the stored parent by the incoming object's Id, overwrite some of
 * its fields and commit, then refresh the matching detail rows in a second, separate transaction.
 * A fix save therefore needs an Id that matches a stored row, such as the one its scan save
 * returned. Every public method catches any exception, logs its message through _logger and rolls
 * back, so callers get 0 or false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using AlertEntities = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : Torritix.Client.Framework.Interfaces.IAgentPlugin, Torritix.Client.Framework.Common.IFrameworkPlugin, AgentContracts.ICentralDataStore, AgentContracts.IDordeTorPluginType
    {
        /// <summary>
        /// UpdatePurchaseDetailsForAlert
        /// </summary>
        public bool UpdatePurchaseDetailsForAlert(string eventId, string trapId, bool isNeverReminMe)
        {
            try
            {
                UnitOfWork.BeginTransaction();

                // Filters the stored alerts by exact, case-sensitive string equality on both
                // EventId and TrapId. A stored alert whose EventId or TrapId is null makes Equals
                // throw, which lands in the catch and returns false.
                var matchingAlerts = UnitOfWork.Repository<AlertEntities.AlertDetails>().Read()?.Where(x => x.EventId.Equals(eventId) && x.TrapId.Equals(trapId));
                if (matchingAlerts != null && matchingAlerts.Any())
                {
                    foreach (var alert in matchingAlerts)
                    {
                        // A true flag sets only RESMASKED. A false flag sets RESUNMASKED and also
                        // clears ShowSkip.
                        if (isNeverReminMe)
                        {
                            alert.AlertStatus = DomainModel.EAlertStatus.RESMASKED;
                        }
                        else
                        {
                            alert.AlertStatus = DomainModel.EAlertStatus.RESUNMASKED;
                            alert.ShowSkip = false;
                        }
                    }
                }

                // Reached even when no alert matches, so an unknown event and trap pair still
                // returns true. The matched alerts are changed in place before this commit, with
                // no separate repository Update call.
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, then the transaction opened above is
                // rolled back and false is returned.
                _logger.Error("An exception occured in UpdatePurchaseDetailsForAlert : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Sets the AppSetting values to default value
        /// </summary>
        /// <param name="appSetting">AppSetting whose value is to set to default</param>
        private static string SetDefaultValueForAppSetting(DomainModel.EAppSetting appSetting)
        {
            // Maps each setting to the string used as its default, and boolean settings are
            // written as the lowercase text "true". For example, EnablePushNotification gives
            // "true" and PreferredLanguage gives "en-US".
            string settingValue;
            switch (appSetting)
            {
                case DomainModel.EAppSetting.PreferredLanguage: // Supporting only US language
                    settingValue = "en-US";
                    break;
                case DomainModel.EAppSetting.EnableAutomaticUpdates: // Enabled											 
                    settingValue = "true";
                    break;
                case DomainModel.EAppSetting.EnablePushNotification: // Enabled
                    settingValue = "true";
                    break;
                case DomainModel.EAppSetting.MessageCenterDateRange: // No built-in range
                    settingValue = string.Empty;
                    break;
                case DomainModel.EAppSetting.ScanForPendingUpdates: // Enabled
                    settingValue = "true";
                    break;
                case DomainModel.EAppSetting.DownloadNewUpdates: // Enabled
                    settingValue = "true";
                    break;
                // Any enum value without its own case falls back to an empty string, the same
                // result as MessageCenterDateRange.
                default:
                    settingValue = string.Empty;
                    break;
            }
            return settingValue;
        }

        #region CleanFiles

        /// <summary>
        /// To save the clean files scan details
        /// </summary>
        /// <param name="cleanFile">Overall result of scan/fix</param>
        /// <param name="cleanFileDetails">Item details of scan/fix</param>
        /// <returns>Saved result id</returns>
        public long SaveCleanFilesScanResult(DomainModel.CleanFile cleanFile, List<DomainModel.CleanFileDetails> cleanFileDetails)
        {
            // Stays 0 when anything throws, so a 0 return is the caller's only sign that the scan
            // was not saved.
            long resultId = 0;
            try
            {
                //Get currect batch id
                long batchId = GetCurrentScanId();
                // The batch id is fetched before the transaction opens. The same GetCurrentScanId
                // call supplies BatchId in every scan and fix save in this file, so results saved
                // under one current scan id share a batch.
                UnitOfWork.BeginTransaction();
                // ModifiedTime values throughout come from local DateTime.Now converted by
                // ToUnixTimeStamp.
                cleanFile.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                cleanFile.BatchId = batchId;
                UnitOfWork.Repository<DomainModel.CleanFile>().Create(cleanFile);
                // A null or empty details list is allowed, and then only the parent row is
                // created.
                if (cleanFileDetails != null && cleanFileDetails.Count > 0)
                {
                    // Each detail gets its own timestamp and a reference to the parent object
                    // created above, which links the detail rows to this CleanFile. Parent and
                    // details are created in the same transaction, so a failure in either rolls
                    // back both.
                    cleanFileDetails.ForEach(x => { x.ModifiedTime = DateTime.Now.ToUnixTimeStamp(); x.CleanFile = cleanFile; });
                    UnitOfWork.Repository<DomainModel.CleanFileDetails>().Create(cleanFileDetails);
                }
                UnitOfWork.CommitTransaction();
                // The Id is read after the commit. SaveCleanFilesFixResult later finds its record
                // by this Id.
                resultId = cleanFile.Id;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the cleanfiles scan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return resultId;
        }

        /// <summary>
        /// To Save the Clean fix result
        /// </summary>
        /// <param name="cleanFile">Overall result of scan/fix</param>
        /// <param name="cleanFileDetails">Item details of scan/fix</param>
        /// <returns>True when updated successfully else false</returns>
        public bool SaveCleanFilesFixResult(DomainModel.CleanFile cleanFile, List<DomainModel.CleanFileDetails> cleanFileDetails)
        {
            var result = false;
            try
            {
                //Get currect batch id
                long batchId = GetCurrentScanId();
                UnitOfWork.BeginTransaction();

                // The incoming object is only used as a source. Its Id locates the stored row, and
                // only the fields copied below are written.
                var storedCleanFile = UnitOfWork.Repository<DomainModel.CleanFile>().Read()?.FirstOrDefault(x => x.Id == cleanFile.Id);
                if (storedCleanFile != null)
                {
                    // Only these fields move onto the stored row, and every other stored field
                    // keeps its value. BatchId is replaced by the current batch id, so a fix saved
                    // in a later batch moves the row into that batch.
                    storedCleanFile.RecoveredStorageInMB = cleanFile.RecoveredStorageInMB;
                    storedCleanFile.DeletedFiles = cleanFile.DeletedFiles;
                    storedCleanFile.Status = cleanFile.Status;
                    storedCleanFile.ScanType = cleanFile.ScanType;
                    storedCleanFile.EndTime = cleanFile.EndTime;
                    storedCleanFile.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    storedCleanFile.BatchId = batchId;

                    UnitOfWork.Repository<DomainModel.CleanFile>().Update(storedCleanFile);
                    // The parent update is committed before the details are touched, so it stays
                    // saved even if the detail update below fails. That helper logs and rolls back
                    // its own transaction without reporting back.
                    UnitOfWork.CommitTransaction();

                    // An empty list skips the detail update entirely.
                    if (cleanFileDetails.Count > 0)
                    {
                        UpdateCleanFilesFixListDetails(storedCleanFile, cleanFileDetails);
                    }
                    // True means the stored parent row was found and updated. It says nothing
                    // about whether the detail rows were updated.
                    result = true;
                }
                else
                {
                    // No stored record has that Id: the transaction opened above is closed.
                    UnitOfWork.RollbackTransaction();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the cleanfiles fix details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return result;
        }

        /// <summary>
        /// To update the list details with fix details
        /// </summary>
        /// <param name="cleanFile">Overall result</param>
        /// <param name="cleanFileDetails">Item details</param>
        private void UpdateCleanFilesFixListDetails(DomainModel.CleanFile cleanFile, List<DomainModel.CleanFileDetails> cleanFileDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Loads every detail row whose parent is this CleanFile. This runs in its own
                // transaction, opened after the caller has already committed the parent.
                var cleanFilesDetailsDBList = UnitOfWork.Repository<DomainModel.CleanFileDetails>().Read()?.Where(x => x.CleanFile.Id == cleanFile.Id);
                if (cleanFilesDetailsDBList != null)
                {
                    DomainModel.CleanFileDetails? scanResult = null;
                    // Each stored row is matched to the first incoming item with the same ID.
                    // Incoming items with no stored row are ignored, and stored rows with no
                    // incoming item still get a fresh ModifiedTime. Example: stored IDs 1, 2 and 3
                    // with incoming items 2 and 5 means row 2 takes SuccessCount and ReclaimedInMB
                    // from item 2, rows 1 and 3 only get a new timestamp, and item 5 is dropped.
                    cleanFilesDetailsDBList.ToList().ForEach(item =>
                    {
                        // scanResult is shared across iterations but reassigned on every pass, so
                        // a value from an earlier row never carries over.
                        scanResult = cleanFileDetails.FirstOrDefault(x => x.ID == item.ID);
                        if (scanResult != null)
                        {
                            item.SuccessCount = scanResult.SuccessCount;
                            item.ReclaimedInMB = scanResult.ReclaimedInMB;
                        }
                        item.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    });
                    // The whole filtered set is passed to Update in one call.
                    UnitOfWork.Repository<DomainModel.CleanFileDetails>().Update(cleanFilesDetailsDBList);
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during updating the CleanFiles fix list details : " + ex.Message);
                // Errors stay inside this helper: it logs, rolls back its own transaction and
                // returns nothing, so the calling fix save still returns true.
                UnitOfWork.RollbackTransaction();
            }
        }

        #endregion

        #region OptimizeNetwork

        /// <summary>
        /// To save the OptimizeNetwork scan details
        /// </summary>
        /// <param name="optimizeNetwork">Overall result of scan/fix</param>
        /// <param name="optimizeNetworkDetails">Item details of scan/fix</param>
        /// <returns>Saved result id</returns>
        public long SaveOptimizeNetworkScanResult(DomainModel.OptimizeNetwork optimizeNetwork, List<DomainModel.OptimizeNetworkDetails> optimizeNetworkDetails)
        {
            // Follows the same create flow as SaveCleanFilesScanResult: 0 is returned unless the
            // commit succeeds.
            long resultId = 0;
            try
            {
                //Get currect batch id
                long batchId = GetCurrentScanId();
                UnitOfWork.BeginTransaction();
                optimizeNetwork.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                optimizeNetwork.BatchId = batchId;
                UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Create(optimizeNetwork);
                if (optimizeNetworkDetails != null && optimizeNetworkDetails.Count > 0)
                {
                    // Setting each detail's OptimizeNetwork property to the parent object links
                    // them, and all rows are created in one transaction with the parent.
                    optimizeNetworkDetails.ForEach(x => { x.ModifiedTime = DateTime.Now.ToUnixTimeStamp(); x.OptimizeNetwork = optimizeNetwork; });
                    UnitOfWork.Repository<DomainModel.OptimizeNetworkDetails>().Create(optimizeNetworkDetails);
                }
                UnitOfWork.CommitTransaction();
                // SaveOptimizeNetworkFixResult matches on this returned Id.
                resultId = optimizeNetwork.Id;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the OptimizeNetwork scan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return resultId;
        }

        /// <summary>
        /// To Save the OptimizeNetwork fix result
        /// </summary>
        /// <param name="optimizeNetwork">Overall result of scan/fix</param>
        /// <param name="optimizeNetworkDetails">Item details of scan/fix</param>
        /// <returns>True when updated successfully else false</returns>
        public bool SaveOptimizeNetworkFixResult(DomainModel.OptimizeNetwork optimizeNetwork, List<DomainModel.OptimizeNetworkDetails> optimizeNetworkDetails)
        {
            var result = false;
            try
            {
                //Get currect batch id
                long batchId = GetCurrentScanId();
                UnitOfWork.BeginTransaction();
                // The copied fields are OptimizationsDone, Status, ScanType and EndTime, plus a
                // new timestamp and the current batch id. The parent update is committed before
                // the details are handled.
                var storedOptimizeNetwork = UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Read()?.FirstOrDefault(x => x.Id == optimizeNetwork.Id);
                if (storedOptimizeNetwork != null)
                {
                    storedOptimizeNetwork.OptimizationsDone = optimizeNetwork.OptimizationsDone;
                    storedOptimizeNetwork.Status = optimizeNetwork.Status;
                    storedOptimizeNetwork.ScanType = optimizeNetwork.ScanType;
                    storedOptimizeNetwork.EndTime = optimizeNetwork.EndTime;
                    storedOptimizeNetwork.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    storedOptimizeNetwork.BatchId = batchId;
                    UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Update(storedOptimizeNetwork);
                    UnitOfWork.CommitTransaction();
                    // Details are updated in a separate transaction after the commit, so the
                    // result is true once the parent is saved, whatever happens in the helper.
                    if (optimizeNetworkDetails.Count > 0)
                    {
                        UpdateOptimizeNetworkFixListDetails(storedOptimizeNetwork, optimizeNetworkDetails);
                    }
                    result = true;
                }
                else
                {
                    // No stored record has that Id: the transaction opened above is closed.
                    UnitOfWork.RollbackTransaction();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the OptimizeNetwork fix details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return result;
        }

        /// <summary>
        /// To update the list details with fix details
        /// </summary>
        /// <param name="optimizeNetwork">Overall result</param>
        /// <param name="optimizeNetworkDetails">Item details</param>
        private void UpdateOptimizeNetworkFixListDetails(DomainModel.OptimizeNetwork optimizeNetwork, List<DomainModel.OptimizeNetworkDetails> optimizeNetworkDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Reads this parent's detail rows. For each row it copies OptimizationsDone from
                // the first incoming item with the same ID, and it refreshes ModifiedTime on every
                // row, matched or not.
                var OptimizeNetworkDetailsDBList = UnitOfWork.Repository<DomainModel.OptimizeNetworkDetails>().Read()?.Where(x => x.OptimizeNetwork.Id == optimizeNetwork.Id);
                if (OptimizeNetworkDetailsDBList != null)
                {
                    DomainModel.OptimizeNetworkDetails? scanResult = null;
                    OptimizeNetworkDetailsDBList.ToList().ForEach(item =>
                    {
                        scanResult = optimizeNetworkDetails.FirstOrDefault(x => x.ID == item.ID);
                        if (scanResult != null)
                        {
                            item.OptimizationsDone = scanResult.OptimizationsDone;
                        }
                        item.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    });
                    UnitOfWork.Repository<DomainModel.OptimizeNetworkDetails>().Update(OptimizeNetworkDetailsDBList);
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception has been encountered while updating OptimizeNetwork fix list details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
        }

        /// <summary>
        /// Saves DIY-Network insights
        /// </summary>
        /// <param name="diyDetails">DIY-Network details</param>
        public long SaveDIYNetworkAnalysis(string[] diyDetails)
        {
            // Returns the new row's Id. It returns 0 when saving fails, including when diyDetails
            // is null or has fewer than three entries, because the index access then throws into
            // the catch.
            long resultId = 0;
            try
            {
                UnitOfWork.BeginTransaction();
                // The array positions are fixed: index 0 is DIYType, 1 is Status and 2 is Info,
                // and any further entries are ignored. Unlike the scan saves, no batch id is set
                // here.
                DIYNetwork diyNetworkInfo = new()
                {
                    DIYType = diyDetails[0],
                    Status = diyDetails[1],
                    Info = diyDetails[2],
                    ModifiedTime = DateTime.Now.ToUnixTimeStamp()
                };
                UnitOfWork.Repository<DIYNetwork>().Create(diyNetworkInfo);
                UnitOfWork.CommitTransaction();
                // UpdateDIYNetworkAnalysis takes this Id to find the same record later.
                resultId = diyNetworkInfo.Id;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception has been encountered while saving DIY-Network details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return resultId;
        }

        /// <summary>
        /// Updates DIY-Network insights
        /// </summary>
        /// <param name="id">Table identifier of which needs to be updated</param>
        /// <param name="diyDetails">DIY-Network details</param>
        public bool UpdateDIYNetworkAnalysis(long id, string[] diyDetails)
        {
            var result = false;
            try
            {
                UnitOfWork.BeginTransaction();
                // Looks up the record by id. When none matches, the miss is logged, the
                // transaction is still committed and false is returned.
                var diyRecord = UnitOfWork.Repository<DIYNetwork>().Read()?.FirstOrDefault(x => x.Id == id);
                if (diyRecord != null)
                {
                    // Only Status and Info change on update, and index 0 is never read here.
                    // diyDetails still needs at least three entries, because index 2 is read next.
                    diyRecord.Status = diyDetails[1];
                    if (!string.IsNullOrEmpty(diyDetails[2]))
                    {
                        // Info accumulates: new text is appended after a comma instead of
                        // replacing the old text, and an empty or null entry leaves Info
                        // unchanged. Example: Info "dns" with diyDetails[2] "gateway" becomes
                        // "dns,gateway". If the stored Info is null, C# concatenation gives
                        // ",gateway".
                        diyRecord.Info = diyRecord.Info + "," + diyDetails[2];
                    }
                    diyRecord.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    result = true;
                }
                else
                {
                    _logger.Error($"No matches record found with the provided id. So, unable to update DIY-Network details");
                }
                // The record is changed in place with no repository Update call, and this commit
                // runs whether or not a record was found.
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception has been encountered while updating DIY-Network details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return result;
        }

        #endregion

        #region TunePerformance

        /// <summary>
        /// To save the Tune performance scan details
        /// </summary>
        /// <param name="tunePerformance">Overall result of scan/fix</param>
        /// <param name="tunePerformanceDetails">Item details of scan/fix</param>
        /// <returns>Saved result id</returns>
        public long SaveTunePerformanceScanResult(DomainModel.TunePerformance tunePerformance, List<DomainModel.TunePerformanceDetails> tunePerformanceDetails)
        {
            // Uses the same create flow as the other scan saves, returning the parent Id or 0 on
            // failure.
            long resultId = 0;
            try
            {
                //Get currect batch id
                long batchId = GetCurrentScanId();
                UnitOfWork.BeginTransaction();
                tunePerformance.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                tunePerformance.BatchId = batchId;
                UnitOfWork.Repository<DomainModel.TunePerformance>().Create(tunePerformance);
                if (tunePerformanceDetails != null && tunePerformanceDetails.Count > 0)
                {
                    // Setting each detail's TunePerformance property to the parent object links
                    // them, and all rows are created in the one transaction.
                    tunePerformanceDetails.ForEach(x => { x.ModifiedTime = DateTime.Now.ToUnixTimeStamp(); x.TunePerformance = tunePerformance; });
                    UnitOfWork.Repository<DomainModel.TunePerformanceDetails>().Create(tunePerformanceDetails);
                }
                UnitOfWork.CommitTransaction();
                resultId = tunePerformance.Id;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the TunePerformance scan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return resultId;
        }

        /// <summary>
        /// To Save the TunePerformance fix result
        /// </summary>
        /// <param name="tunePerformance">Overall result of scan/fix</param>
        /// <param name="tunePerformanceDetails">Item details of scan/fix</param>
        /// <returns>True when updated successfully else false</returns>
        public bool SaveTunePerformanceFixResult(DomainModel.TunePerformance tunePerformance, List<DomainModel.TunePerformanceDetails> tunePerformanceDetails)
        {
            var result = false;
            try
            {
                //Get currect batch id
                long batchId = GetCurrentScanId();
                UnitOfWork.BeginTransaction();
                // Copies OptimizationsDone, Status, ScanType and EndTime, then stamps the time and
                // batch id. After the commit, details are updated in a separate transaction.
                var storedTunePerformance = UnitOfWork.Repository<DomainModel.TunePerformance>().Read()?.FirstOrDefault(x => x.Id == tunePerformance.Id);
                if (storedTunePerformance != null)
                {
                    storedTunePerformance.OptimizationsDone = tunePerformance.OptimizationsDone;
                    storedTunePerformance.Status = tunePerformance.Status;
                    storedTunePerformance.ScanType = tunePerformance.ScanType;
                    storedTunePerformance.EndTime = tunePerformance.EndTime;
                    storedTunePerformance.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    storedTunePerformance.BatchId = batchId;
                    UnitOfWork.Repository<DomainModel.TunePerformance>().Update(storedTunePerformance);
                    UnitOfWork.CommitTransaction();
                    // An empty list skips the detail update. The result is still true, because the
                    // parent row is already committed.
                    if (tunePerformanceDetails.Count > 0)
                    {
                        UpdateTunePerformanceFixListDetails(storedTunePerformance, tunePerformanceDetails);
                    }
                    result = true;
                }
                else
                {
                    // No stored record has that Id: the transaction opened above is closed.
                    UnitOfWork.RollbackTransaction();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the TunePerformance fix details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return result;
        }

        /// <summary>
        /// To update the list details with fix details
        /// </summary>
        /// <param name="tunePerformance">Overall result</param>
        /// <param name="tunePerformanceDetails">Item details</param>
        private void UpdateTunePerformanceFixListDetails(DomainModel.TunePerformance tunePerformance, List<DomainModel.TunePerformanceDetails> tunePerformanceDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Uses the same matching rule as UpdateCleanFilesFixListDetails but copies only
                // OptimizationsDone. Every stored row of this parent gets a new ModifiedTime.
                var TunePerformanceDetailsDBList = UnitOfWork.Repository<DomainModel.TunePerformanceDetails>().Read()?.Where(x => x.TunePerformance.Id == tunePerformance.Id);
                if (TunePerformanceDetailsDBList != null)
                {
                    DomainModel.TunePerformanceDetails? scanResult = null;
                    TunePerformanceDetailsDBList.ToList().ForEach(item =>
                    {
                        scanResult = tunePerformanceDetails.FirstOrDefault(x => x.ID == item.ID);
                        if (scanResult != null)
                        {
                            item.OptimizationsDone = scanResult.OptimizationsDone;
                        }
                        item.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    });
                    UnitOfWork.Repository<DomainModel.TunePerformanceDetails>().Update(TunePerformanceDetailsDBList);
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception has been encountered while updating Tune Performance fix list details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
        }

        #region Anti-Virus Scan

        /// <summary>
        /// Save Antivirus Scan Details
        /// </summary>
        /// <param name="antiVirus">Overall result of scan</param>
        /// <param name="antiVirusDetails">Detailed scan result</param>
        /// <returns>Antivirus Scan Table Identifier</returns>
        public long SaveAntiVirusScanResult(DomainModel.AntiVirus antiVirus, List<DomainModel.AntiVirusDetails> antiVirusDetails)
        {
            // Returns the Id of the stored entity copy, not of the antiVirus argument, or 0 on
            // failure.
            long resultID = 0;
            try
            {
                // Unlike the other scan saves, the domain objects are not written directly. They
                // are copied into the plugin's Entities types, and the repositories create those
                // copies.
                Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirus antiVirusScanInfo = new ();
                List<Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirusDetails> antiVirusDetailsList = new List<Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirusDetails>();

                //Get currect batch id
                long batchID = GetCurrentScanId();
                UnitOfWork.BeginTransaction();

                // The timestamp and batch id are set on the domain object before CopyTo runs, so
                // they are already in place when its values are copied into antiVirusScanInfo.
                antiVirus.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                antiVirus.BatchId = batchID;

                // Copy from antiVirus class to antiVirusScanInfo class
                antiVirus.CopyTo(antiVirusScanInfo);

                UnitOfWork.Repository<Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirus>().Create(antiVirusScanInfo);

                if (antiVirusDetails != null && antiVirusDetails.Count > 0)
                {
                    antiVirusDetails.ForEach(x => { x.ModifiedTime = DateTime.Now.ToUnixTimeStamp();

                                                        // Each detail is mapped field by field, and the
                                                        // domain Group becomes AvGroup. Every copy points at
                                                        // antiVirusScanInfo, the entity rather than the
                                                        // domain object, so the detail rows link to the row
                                                        // created above. The domain item's ModifiedTime is
                                                        // set first and then copied.
                                                        antiVirusDetailsList.Add(new Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirusDetails()
                                                        {
                                                            ID = x.ID,
                                                            Description = x.Description,
                                                            AvGroup = x.Group,
                                                            Path = x.Path,
                                                            IsIgnore = x.IsIgnore,
                                                            IsFix = x.IsFix,
                                                            AntiVirus = antiVirusScanInfo,
                                                            ModifiedTime = x.ModifiedTime
                                                        });
                                                    });
                    // All mapped details are created in the same transaction as the parent, so a
                    // failure rolls back both.
                    UnitOfWork.Repository<Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirusDetails>().Create(antiVirusDetailsList);
                }

                UnitOfWork.CommitTransaction();
                // The Id is read from the entity copy after the commit. The antiVirus argument's
                // own Id is not set by this method.
                resultID = antiVirusScanInfo.Id;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during the saving the antivirus scan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return resultID;
        }

        #endregion

        #endregion
    }
}
