/*
 * Saves incoming alerts into the store, replaces a stored batch id with a new one, and purges rows
 * from several tables by age. SaveAlertDetails, UpdateBatchId and every purge method share one
 * pattern. Each calls BeginTransaction, reads through a UnitOfWork repository, changes or deletes
 * rows, then calls CommitTransaction. On an exception it logs the message, calls
 * RollbackTransaction and returns false. When saving, SaveAlertDetails either updates the matching
 * rows of a batch or creates new rows, using the static builders and ProcessBsodAlertDetails as
 * helpers. Those helpers open no transaction of their own, so they must run inside the one the
 * caller opened. After a successful save, an AlertReceived event goes to _agent.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// Central data store plugin class
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, IFrameworkPlugin, ICentralDataStore, IDordeTorPluginType
    {
        /// <summary>
        /// Alert Receive service self service table used to save alert details
        /// </summary>
        /// <param name="alertDetails">Alert details</param>
        /// <param name="batchId">Batch identifier</param>
        /// <param name="isEnqued">Is enqued</param>
        /// <param name="isManualAlert">is manual alert</param>
        /// <returns>successstatus</returns>
        private bool SaveAlertDetails(IEnumerable<DomainModel.AlertDetails> alertDetails, string batchId, bool isEnqued, bool isManualAlert = false, bool? isSkip = null)
        {
            // Any exception from the read, the writes, the commit or the event raise lands in the
            // single catch below.
            try
            {
                // The transaction is opened before the read so that the lookup and all creates or
                // updates below belong to one unit that commits or rolls back together.
                UnitOfWork.BeginTransaction();
                // The ?. means a null from Read() leaves alertDetailsFromDB null, which sends
                // control to the create branch. Where is deferred, so Any and each later
                // FirstOrDefault enumerate the filtered sequence again.
                var alertDetailsFromDB = UnitOfWork.Repository<Entities.AlertDetails>().Read()?.Where(x => x.BatchId == batchId);

                // The choice is made per batch, not per alert. If any row already has this
                // batchId, the whole input is handled as updates, and an input alert with no
                // matching row is neither updated nor created. Example: stored rows for events 1
                // and 2 in batch B1, input events 2 and 3; event 2 is updated and event 3 is
                // dropped.
                if (alertDetailsFromDB != null && alertDetailsFromDB.Any())
                {
                    _logger.Debug($"Update alerts[{alertDetails.Count()}] for batch {batchId} with enqueue[{isEnqued}]");
                    foreach (var alert in alertDetails)
                    {
                        // A stored row matches on EventId, EventSource and TrapId together; the
                        // BatchId test repeats the outer filter.
                        var alertFromDb = alertDetailsFromDB.FirstOrDefault(x => x.EventId == alert.EventId && x.EventSource == alert.EventSource && x.TrapId == alert.TrapId && x.BatchId == batchId);
                        if (alertFromDb != null)
                        {
                            // Fields are updated before the BSOD step, and both act on the tracked
                            // entity read above; no repository Update call is made here.
                            UpdateExistingAlertDetails(isEnqued, isSkip, alert, alertFromDb);
                            // Adds a BSOD child row for an existing alert only when the alert
                            // carries a bug check code and the lookup finds nothing yet.
                            ProcessBsodAlertDetails(alert, alertFromDb);
                        }
                    }
                }
                else
                {
                    // Reached when the batch has no stored rows or Read() returned null; every
                    // input alert becomes a new row.
                    _logger.Debug($"Create alerts[{alertDetails.Count()}] for batch {batchId} with enqueue[{isEnqued}]");
                    foreach (var alert in alertDetails)
                    {
                        // The new row's BatchId comes from the alert itself, not from the batchId
                        // parameter used for the lookup.
                        var alertDetailsToBeAdded = CreateNewAlertDetails(isEnqued, isSkip, alert);
                        // The recommendations object is given a back-reference to its parent, so
                        // both are linked before the parent is created.
                        alertDetailsToBeAdded.AlertRecommendations = CreateNewAlertRecommendations(alert, isManualAlert, alertDetailsToBeAdded);
                        // Any BSOD child is created through the repository before its parent's
                        // Create call, but within the same open transaction.
                        ProcessBsodAlertDetails(alert, alertDetailsToBeAdded);
                        UnitOfWork.Repository<Entities.AlertDetails>().Create(alertDetailsToBeAdded);
                    }
                }
                // The event is raised only after this commit returns; if the commit throws, no
                // event is raised.
                UnitOfWork.CommitTransaction();
                _logger.Info($"Raising Event : {ECentralDataStoreEvents.AlertReceived}");
                EventManagerArgs arg = new EventManagerArgs(null);
                arg.EventName = ECentralDataStoreEvents.AlertReceived.ToString();
                // An exception thrown here is caught too, so the method can return false even
                // though the rows were already committed.
                _agent.RaiseEvent(ECentralDataStoreEvents.AlertReceived.ToString(), this, arg, false);

                return true;
            }
            catch (Exception e)
            {
                // Only the exception message is logged, not its stack trace.
                _logger.Error("An exception occured while saving the alert details : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            // Only reached through the catch; the success path returns true inside the try.
            return false;
        }

        /// <summary>
        /// Modifies the primary key field value of a table
        /// </summary>
        /// <param name="oldBatchId">Old Batch Id</param>
        /// <param name="newBatchId">New Batch Id</param>
        /// <returns>Status</returns>
        private bool UpdateBatchId(string oldBatchId, string newBatchId)
        {
            // Every stored alert row carrying oldBatchId is given newBatchId in one transaction.
            try
            {
                UnitOfWork.BeginTransaction();

                // Same deferred, null-tolerant batch lookup as in SaveAlertDetails.
                var alertDetailsFromDB = UnitOfWork.Repository<Entities.AlertDetails>().Read()?.Where(x => x.BatchId == oldBatchId);
                // An empty or null result still commits an empty transaction and returns true, so
                // true does not mean any row was renamed.
                if (alertDetailsFromDB != null && alertDetailsFromDB.Any())
                {
                    foreach (var alertDetails in alertDetailsFromDB)
                    {
                        // Only the tracked entity is changed; no repository Update call follows,
                        // so the new value reaches storage only through the unit of work's
                        // handling of changed entities at commit.
                        alertDetails.BatchId = newBatchId;
                    }
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception e)
            {
                // Unlike SaveAlertDetails, this catch returns false directly; true is returned
                // only after a commit completes.
                _logger.Error("An exception occured while updating the batch id : " + e.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the new table instance for alert recommendations
        /// </summary>
        /// <param name="alertDetail">Alert details</param>
        /// <param name="isManualAlert">if manual alert</param>
        /// <param name="alertDetailsToBeAdded">alert details</param>
        /// <returns>alert recommendations</returns>
        private static Entities.AlertRecommendations CreateNewAlertRecommendations(DomainModel.AlertDetails alertDetail, bool isManualAlert, Entities.AlertDetails alertDetailsToBeAdded)
        {
            // With no recommendations on the alert the status defaults to NoAction; manual alerts
            // override any status with NotApplicable below.
            var recommendationStatus = alertDetail.AlertRecommendations?.RecommendationStatus ?? ERecommendationStatus.NoAction;
            // Each missing numeric field becomes 0 and each missing string falls back to
            // string.Empty through GetStringAfterRecommendationNullCheck. ODEDiagnosticId may stay
            // null. RecommendationDateTime is the local DateTime.Now converted with
            // ToUnixTimeStamp.
            return new Entities.AlertRecommendations
            {
                ServiceType = alertDetail.AlertRecommendations?.ServiceType ?? 0,
                RecommendedServiceType = alertDetail.AlertRecommendations?.RecommendedServiceType ?? 0,
                ReplacebleUnit = alertDetail.AlertRecommendations?.ReplacebleUnit ?? 0,
                RecommendationId = GetStringAfterRecommendationNullCheck(alertDetail.AlertRecommendations, alertDetail.AlertRecommendations?.RecommendationId, string.Empty),
                RecommendationCode = GetStringAfterRecommendationNullCheck(alertDetail.AlertRecommendations, alertDetail.AlertRecommendations?.RecommendationCode, string.Empty),
                RecommendationMessage = GetStringAfterRecommendationNullCheck(alertDetail.AlertRecommendations, alertDetail.AlertRecommendations?.RecommendationMessage, string.Empty),
                RecommendationStatus = isManualAlert ? ERecommendationStatus.NotApplicable : recommendationStatus,
                RecommendationDateTime = DateTime.Now.ToUnixTimeStamp(),
                ODEDiagnosticId = alertDetail.AlertRecommendations?.ODEDiagnosticId,
                AlertDetails = alertDetailsToBeAdded
            };
        }

        /// <summary>
        /// Creates the new table instance for alert details
        /// </summary>
        /// <param name="isEnqued">is enqued</param>
        /// <param name="isSkip">is skip</param>
        /// <param name="alertDetail">alert details</param>
        /// <returns>alert details</returns>
        private static Entities.AlertDetails CreateNewAlertDetails(bool isEnqued, bool? isSkip, DomainModel.AlertDetails alertDetail)
        {
            // Fields are copied one to one from the domain alert. IsEnqueued comes from the
            // caller, and ModifiedTime is stamped with the current local time as a unix timestamp.
            // An explicit isSkip wins over the alert's ShowSkip: isSkip null with ShowSkip true
            // gives true, while isSkip false gives false whatever the alert says.
            return new Entities.AlertDetails
            {
                EventId = alertDetail.EventId,
                EventSource = alertDetail.EventSource,
                TrapId = alertDetail.TrapId,
                BatchId = alertDetail.BatchId,
                Severity = alertDetail.Severity,
                AlertMessage = alertDetail.AlertMessage,
                AlertTimeStamp = alertDetail.AlertTimeStamp,
                Commodity = alertDetail.Commodity,
                EPpid = alertDetail.EPpid,
                EpsaValidationCode = alertDetail.EpsaValidationCode,
                RequestTechnician = alertDetail.RequestTechnician,
                IsEnqueued = isEnqued,
                AlertStatus = alertDetail.AlertStatus,
                FusId = alertDetail.FusId,
                CaseId = alertDetail.CaseId,
                DiagFilePath = alertDetail.DiagFilePath,
                LastAlertSentTimestamp = alertDetail.LastAlertSentTimestamp,
                ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
                AutoCaseType = alertDetail.AutoCaseType,
                ShowSkip = isSkip ?? alertDetail.ShowSkip
            };
        }

        /// <summary>
        /// Updates the existing alert details
        /// </summary>
        /// <param name="isEnqueued">enqueued</param>
        /// <param name="isSkip">skip</param>
        /// <param name="alert">alert</param>
        /// <param name="existingAlert">existing alert</param>
        private static void UpdateExistingAlertDetails(bool isEnqueued, bool? isSkip, DomainModel.AlertDetails alert, Entities.AlertDetails existingAlert)
        {
            // existingAlert.AlertRecommendations is dereferenced without a check, so a stored
            // alert with no recommendations throws here, and SaveAlertDetails rolls the whole
            // batch back.
            existingAlert.AlertRecommendations.RecommendationId = GetStringAfterRecommendationNullCheck(alert.AlertRecommendations, alert.AlertRecommendations?.RecommendationId, existingAlert.AlertRecommendations.RecommendationId);
            existingAlert.AlertRecommendations.RecommendationCode = GetStringAfterRecommendationNullCheck(alert.AlertRecommendations, alert.AlertRecommendations?.RecommendationCode, existingAlert.AlertRecommendations.RecommendationCode);
            existingAlert.AlertRecommendations.RecommendationMessage = GetStringAfterRecommendationNullCheck(alert.AlertRecommendations, alert.AlertRecommendations?.RecommendationMessage, existingAlert.AlertRecommendations.RecommendationMessage);
            // When the incoming alert has recommendations, its numeric values replace the stored
            // ones even when they are 0; only a null recommendations object keeps the stored
            // values.
            existingAlert.AlertRecommendations.ServiceType = alert.AlertRecommendations != null ? alert.AlertRecommendations.ServiceType : existingAlert.AlertRecommendations.ServiceType;
            existingAlert.AlertRecommendations.RecommendedServiceType = alert.AlertRecommendations != null ? alert.AlertRecommendations.RecommendedServiceType : existingAlert.AlertRecommendations.RecommendedServiceType;
            existingAlert.AlertRecommendations.ReplacebleUnit = alert.AlertRecommendations != null ? alert.AlertRecommendations.ReplacebleUnit : existingAlert.AlertRecommendations.ReplacebleUnit;
            // RecommendationStatus follows the same rule, and manual alerts get no NotApplicable
            // override on update, unlike the create path.
            existingAlert.AlertRecommendations.RecommendationStatus = alert.AlertRecommendations != null ? alert.AlertRecommendations.RecommendationStatus : existingAlert.AlertRecommendations.RecommendationStatus;
            // ODEDiagnosticId is stricter than the fields above: a null incoming id keeps the
            // stored one even when a recommendations object is present.
            existingAlert.AlertRecommendations.ODEDiagnosticId = alert.AlertRecommendations != null && alert.AlertRecommendations.ODEDiagnosticId != null ? alert.AlertRecommendations.ODEDiagnosticId : existingAlert.AlertRecommendations.ODEDiagnosticId;
            // From here to AlertStatus the incoming values overwrite unconditionally, so a null
            // RequestTechnician or LastAlertSentTimestamp replaces a stored value.
            existingAlert.RequestTechnician = alert.RequestTechnician;
            existingAlert.IsEnqueued = isEnqueued;
            existingAlert.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
            existingAlert.LastAlertSentTimestamp = alert.LastAlertSentTimestamp;
            existingAlert.AutoCaseType = alert.AutoCaseType;
            // The fallback runs in three steps: caller's isSkip, then the alert's ShowSkip, then
            // the stored value. Example: isSkip null, alert.ShowSkip null, stored true gives true.
            existingAlert.ShowSkip = isSkip ?? alert.ShowSkip ?? existingAlert.ShowSkip;
            existingAlert.EventSource = alert.EventSource;
            existingAlert.AlertStatus = alert.AlertStatus;
            // Null, empty or whitespace identifiers keep the stored value. Example: an incoming
            // CaseId of "  " leaves the stored CaseId unchanged, while "C2" replaces it.
            existingAlert.BatchId = string.IsNullOrWhiteSpace(alert.BatchId) ? existingAlert.BatchId : alert.BatchId;
            existingAlert.FusId = string.IsNullOrWhiteSpace(alert.FusId) ? existingAlert.FusId : alert.FusId;
            existingAlert.CaseId = string.IsNullOrWhiteSpace(alert.CaseId) ? existingAlert.CaseId : alert.CaseId;
        }

        /// <summary>
        /// Process bsod alert details
        /// </summary>
        /// <param name="alertDetail">alert details</param>
        /// <param name="alertEntity">alert details</param>
        private void ProcessBsodAlertDetails(DomainModel.AlertDetails alertDetail, Entities.AlertDetails alertEntity)
        {
            // Nothing happens unless the alert has a BSOD object with a non-empty BugCheckCode.
            if (alertDetail.BsodAlertDetails != null && !string.IsNullOrEmpty(alertDetail.BsodAlertDetails.BugCheckCode))
            {
                var bsodDetails = GetBosdDetailsForAlert(alertDetail);
                // A new row is created only when the lookup returns null or an empty sequence, so
                // a second save of the same alert does not add a duplicate BSOD row.
                if (bsodDetails == null || !bsodDetails.Any())
                {
                    var alertBsodDetailsToBeAdded = new Entities.BsodAlertDetails();
                    // All properties go through CopyTo first, then BsodTimeStamp is overwritten
                    // with its unix conversion, so the copied timestamp value does not survive.
                    alertDetail.BsodAlertDetails.CopyTo(alertBsodDetailsToBeAdded);
                    alertBsodDetailsToBeAdded.BsodTimeStamp = alertDetail.BsodAlertDetails.BsodTimeStamp.ToUnixTimeStamp();
                    // Linking to the parent entity ties the child to either a newly built alert or
                    // a stored one, depending on the caller.
                    alertBsodDetailsToBeAdded.AlertDetails = alertEntity;
                    // Only registered with the unit of work; the caller's CommitTransaction
                    // persists it or the caller's rollback discards it.
                    UnitOfWork.Repository<Entities.BsodAlertDetails>().Create(alertBsodDetailsToBeAdded);
                }
            }
        }

        /// <inheritdoc />
        public bool DeleteAntiVirus(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // A row is selected when more than frequency whole days have passed since
                // ModifiedTime, judged against local now. Example: with frequency 30, a row 30.5
                // days old is deleted and one exactly 30 days old is kept. Frequency 0 selects
                // every row in the past.
                var antiViruses = UnitOfWork.Repository<Entities.AntiVirus>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                // Read() has no ?. here, so a null result throws into the catch and the method
                // returns false.
                if (antiViruses.Any())
                {
                    // An empty selection skips Delete, yet the transaction is still committed and
                    // true returned.
                    UnitOfWork.Repository<Entities.AntiVirus>().Delete(antiViruses);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the antiVirus table: " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <inheritdoc />
        public bool DeleteAntiVirusDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Same age rule as DeleteAntiVirus, applied to the AntiVirusDetails table and its
                // ModifiedTime.
                var antiVirusDetails = UnitOfWork.Repository<Entities.AntiVirusDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (antiVirusDetails.Any())
                {
                    // Delete receives the deferred filtered sequence, so the age test is evaluated
                    // again when the repository enumerates it.
                    UnitOfWork.Repository<Entities.AntiVirusDetails>().Delete(antiVirusDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the antiVirusDetails table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete app crash bsod details
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>true if success</returns>
        public bool DeleteAppCrashBsodDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Rows older than frequency days by ModifiedTime are selected; a negative
                // frequency also selects rows modified just now.
                var appCrashBsodCollection = UnitOfWork.Repository<Entities.AppCrashBsodDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (appCrashBsodCollection.Any())
                {
                    UnitOfWork.Repository<Entities.AppCrashBsodDetails>().Delete(appCrashBsodCollection);
                }
                // Commits even when nothing was deleted, so true means the purge ran without an
                // exception, not that rows were removed.
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the AppCrashBsodDetails table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete app crash details
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>true if success</returns>
        public bool DeleteAppCrashDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Same age filter on AppCrashDetails; DateTime.Now is read again for each row the
                // predicate tests.
                var appCrashDetailsCollection = UnitOfWork.Repository<Entities.AppCrashDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (appCrashDetailsCollection.Any())
                {
                    // Only the AppCrashDetails rows are passed to Delete; no other table is
                    // touched in this call.
                    UnitOfWork.Repository<Entities.AppCrashDetails>().Delete(appCrashDetailsCollection);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the AppCrashDetails table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete app crash event details
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>true if success</returns>
        public bool DeleteAppCrashEventDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Age filter on AppCrashEventDetails by ModifiedTime, strictly greater than
                // frequency days.
                var appCrashEventDetailsCollection = UnitOfWork.Repository<Entities.AppCrashEventDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (appCrashEventDetailsCollection.Any())
                {
                    UnitOfWork.Repository<Entities.AppCrashEventDetails>().Delete(appCrashEventDetailsCollection);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the AppCrashEventDetails table : " + e.Message);
                // A failure here rolls back only this purge, since each purge method opens its own
                // transaction.
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete app crash troubleshooting steps
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>true if success</returns>
        public bool DeleteAppCrashTroubleshootingSteps(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Troubleshooting step rows are aged by their own ModifiedTime, independently of
                // the crash rows in the methods above.
                var appCrashTroubleshootingSteps = UnitOfWork.Repository<Entities.AppCrashTroubleshootingSteps>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (appCrashTroubleshootingSteps.Any())
                {
                    // Deletes every selected step row in this one transaction, or none of them if
                    // the commit fails.
                    UnitOfWork.Repository<Entities.AppCrashTroubleshootingSteps>().Delete(appCrashTroubleshootingSteps);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the AppCrashTroubleshootingSteps table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes the applicable records in the AVDetails table and related table records
        /// </summary>
        /// <param name="frequency">Deletion frequency</param>
        /// <returns>status</returns>
        public bool DeleteAVDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // This table is aged by ModifiedDate rather than ModifiedTime; the same strict
                // more-than-frequency-days test applies.
                var aVDetails = UnitOfWork.Repository<Entities.AVDetails>().Read().Where(x => (DateTime.Now - x.ModifiedDate.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (aVDetails.Any())
                {
                    // Only AVDetails rows are passed to Delete here.
                    UnitOfWork.Repository<Entities.AVDetails>().Delete(aVDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the AVDetails table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }
        /// <summary>
        /// Delete all Cases from Case table
        /// </summary>
        /// <returns>successstatus</returns>
        public bool DeleteAllCases()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // No filter is applied: every CaseDetails row is read and deleted.
                var caseDetails = UnitOfWork.Repository<Entities.CaseDetails>().Read();
                if (caseDetails.Any())
                {
                    // All case rows go in one Delete call, so a failure keeps every row after
                    // rollback.
                    UnitOfWork.Repository<Entities.CaseDetails>().Delete(caseDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occurred While purging the CaseDetails table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete Case Details
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>successstatus</returns>
        public bool DeleteCaseDetails(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Unlike DeleteAllCases, only cases whose ModifiedTime is more than frequency days
                // old are removed.
                var caseDetails = UnitOfWork.Repository<Entities.CaseDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (caseDetails.Any())
                {
                    UnitOfWork.Repository<Entities.CaseDetails>().Delete(caseDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the CaseDetails table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete Clean File Details Map
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>successstatus</returns>
        public bool DeleteCleanFileDetailsMap(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // The repository is keyed on the DomainModel type CleanFileDetails, not on a type
                // from the Entities namespace.
                var cleanFileDetails = UnitOfWork.Repository<DomainModel.CleanFileDetails>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (cleanFileDetails.Any())
                {
                    // Deletes the aged CleanFileDetails rows; an empty selection still commits and
                    // returns true.
                    UnitOfWork.Repository<DomainModel.CleanFileDetails>().Delete(cleanFileDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the CleanFileDetailsMap table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Delete Clean Files Map
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>successstatus</returns>
        public bool DeleteCleanFilesMap(int frequency)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Also keyed on a DomainModel type, CleanFile, with the same strict age test on
                // ModifiedTime.
                var cleanFilesMapCollection = UnitOfWork.Repository<DomainModel.CleanFile>().Read().Where(x => (DateTime.Now - x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).TotalDays > frequency);
                if (cleanFilesMapCollection.Any())
                {
                    // Only the selected CleanFile rows are deleted; the CleanFileDetails rows are
                    // purged separately by DeleteCleanFileDetailsMap.
                    UnitOfWork.Repository<DomainModel.CleanFile>().Delete(cleanFilesMapCollection);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An exception occured While purging the CleanFilesMap table : " + e.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }
    }
}
