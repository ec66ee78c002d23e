/*
 * Saves antivirus product and subscription snapshots, and updates alert and case records in the
 * central data store. Each method runs one unit-of-work transaction and follows the same shape:
 * begin, read the relevant repository, replace or change rows, commit and return true. On any
 * exception it logs the message, rolls back and returns false. The AV and subscription savers
 * delete all stored rows and insert the new snapshot, encrypting text fields through
 * EncryptSaString. The alert helpers select rows by batch id or by a
 * BatchId/EventId/EventSource/TrapId key and change status, skip and enqueue flags in place, while
 * the case helpers upsert by CaseId and close stale cases.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.SystemInformation;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Torritix.DordeTor.Client.DomainModel.TorritixPrivacyProtect;
using CaseDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.CaseDetails;
using AlertDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AlertDetails;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// This class attends to the queries of calling plugins with respect to Central Data Store instance.
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Save DPP Antivirus
        /// </summary>
        /// <param name="avDetails"></param>
        /// <returns></returns>
        public bool SaveAVDetailsModelList(List<AVDetailsModel> avDetails)
        {
            try
            {
                // A null or empty list skips the transaction entirely and falls through to return
                // false, so false covers both empty input and a failure.
                if (avDetails != null && avDetails.Count > 0)
                {
                    UnitOfWork.BeginTransaction();

                    // Replace-all semantics: every stored AV row is deleted before the new list is
                    // inserted, inside the same transaction that the catch block rolls back.
                    var existingAVDetails = UnitOfWork.Repository<AVDetails>().Read()?.ToList();
                    if (existingAVDetails != null)
                    {
                        UnitOfWork.Repository<AVDetails>().Delete(existingAVDetails);
                    }

                    foreach (var avdetail in avDetails)
                    {
                        // Null or empty names and types are stored as string.Empty instead of
                        // being passed to EncryptSaString; each row is stamped with the current
                        // local time as a Unix timestamp.
                        UnitOfWork.Repository<AVDetails>().Create(new AVDetails
                        {
                            ProductStatus = avdetail.ProductStatus,
                            SignatureStatus = avdetail.SignatureStatus,
                            ProductName = !string.IsNullOrEmpty(avdetail.ProductName) ? EncryptSaString(avdetail.ProductName) : string.Empty,
                            ProductType = !string.IsNullOrEmpty(avdetail.ProductType) ? EncryptSaString(avdetail.ProductType) : string.Empty,
                            IsMcAfeeAV = avdetail.IsMcAfeeAV,
                            ModifiedDate = Extension.ToUnixTimeStamp(System.DateTime.Now)
                        });
                    }

                    // The commit is reached only after every row has been created; an exception
                    // from any Create skips it and goes to the rollback.
                    UnitOfWork.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error occurred while saving DPP AV data at SaveTorritixPrivacyProtectAntiVirusInformation: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            // Reached both for empty input and after a caught failure.
            return false;
        }

        /// <summary>
        /// Save the McAfee Subscription data
        /// </summary>
        /// <param name="mcAfeeSubscriptionModels"></param>
        /// <returns></returns>
        public bool SaveMcAfeeSubscriptionModels(McAfeeSubscriptionModel mcAfeeSubscriptionModels)
        {
            try
            {
                // Only null input is rejected; unlike the AV list saver, the string fields below
                // are passed to EncryptSaString without an empty check.
                if (mcAfeeSubscriptionModels != null)
                {
                    UnitOfWork.BeginTransaction();

                    // Same replace-all pattern: existing subscription rows are deleted and the
                    // single record built below is created in their place.
                    var existingSubscriptions = UnitOfWork.Repository<McAfeeSubscription>().Read()?.ToList();
                    if (existingSubscriptions != null)
                    {
                        UnitOfWork.Repository<McAfeeSubscription>().Delete(existingSubscriptions);
                    }

                    // Numeric, boolean and status fields are stored as given, while every string
                    // field goes through EncryptSaString.
                    UnitOfWork.Repository<McAfeeSubscription>().Create(new McAfeeSubscription
                    {
                        ProductStatus = mcAfeeSubscriptionModels.ProductStatus,
                        Affid = EncryptSaString(mcAfeeSubscriptionModels.Affid),
                        ProductExpiryDays = mcAfeeSubscriptionModels.ProductExpiryDays,
                        ExpiredSince = mcAfeeSubscriptionModels.ExpiredSince,
                        IsExpired = mcAfeeSubscriptionModels.IsExpired,
                        ProductRegistrationStatus = mcAfeeSubscriptionModels.ProductRegistrationStatus,
                        IsTrialVersion = mcAfeeSubscriptionModels.IsTrialVersion,
                        ProductSuitName = EncryptSaString(mcAfeeSubscriptionModels.ProductSuitName),
                        SignatureStatus = EncryptSaString(mcAfeeSubscriptionModels.SignatureStatus),
                        ProductName = EncryptSaString(mcAfeeSubscriptionModels.ProductName),
                        ProductType = EncryptSaString(mcAfeeSubscriptionModels.ProductType),
                        LCID = EncryptSaString(mcAfeeSubscriptionModels.LCID),
                        LocalizedProductName = EncryptSaString(mcAfeeSubscriptionModels.LocalizedProductName),
                        LocalizedProductSuitName = EncryptSaString(mcAfeeSubscriptionModels.LocalizedProductSuitName),
                        Culture = EncryptSaString(mcAfeeSubscriptionModels.Culture),
                        PackageId = EncryptSaString(mcAfeeSubscriptionModels.PackageId),
                        Rcode = EncryptSaString(mcAfeeSubscriptionModels.Rcode),
                        ReleaseVersion = EncryptSaString(mcAfeeSubscriptionModels.ReleaseVersion),
                        ModifiedDate = Extension.ToUnixTimeStamp(System.DateTime.Now)
                    });

                    UnitOfWork.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error occurred while saving AV data at SaveDPPAntiVirusInformation: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Deletes the McAfee Info in the DB
        /// </summary>
        public bool DeleteMcAfeeInformation()
        {
            try
            {
                // Clears all subscription rows; true is returned even when none existed, so true
                // does not imply that any row was removed.
                UnitOfWork.BeginTransaction();
                var existingSubscriptions = UnitOfWork.Repository<McAfeeSubscription>().Read()?.ToList();
                if (existingSubscriptions != null)
                {
                    UnitOfWork.Repository<McAfeeSubscription>().Delete(existingSubscriptions);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while deleting the McAfee data : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Closes cases that are not yet ClosedLocal and were created more than seven days ago.
        /// Example: at day 20 the cutoff is day 13, so an Open case created on day 10 becomes
        /// ClosedLocal, while one created on day 15 is untouched.
        /// </summary>
        private bool UpdateLastSevenDaysCaseDetails()
        {
            try
            {
                UnitOfWork.BeginTransaction();

                IEnumerable<CaseDetails> caseDetails = UnitOfWork.Repository<CaseDetails>().Read();
                // An empty table commits the empty transaction and still reports success.
                if (caseDetails == null || !caseDetails.Any())
                {
                    UnitOfWork.CommitTransaction();
                    _logger.Debug("No cases to read from DB.");
                    return true;
                }

                // Status is compared as the enum's string name, matching how it is written below.
                // The cutoff is recomputed from DateTime.Now per element, and ToList fixes the
                // result so the Any check, the loop and the log line all see one set.
                caseDetails = caseDetails?.Where(x => x.Status != ECaseStatus.ClosedLocal.ToString()
                && x.CreatedOn < Extension.ToUnixTimeStamp(DateTime.Now.AddDays(-7)))?.ToList();

                if (caseDetails == null || !caseDetails.Any())
                {
                    UnitOfWork.CommitTransaction();
                    _logger.Debug("No cases in open status for last 7 days.");
                    return true;
                }

                // Entities are changed in place; no Update call is issued between these edits and
                // the commit.
                foreach (var caseDetail in caseDetails)
                {
                    caseDetail.Status = ECaseStatus.ClosedLocal.ToString();
                    caseDetail.ModifiedTime = Extension.ToUnixTimeStamp(DateTime.Now);
                }

                // Logs the closed case ids as one comma-separated list.
                _logger.Info($"UpdateLastSevenDaysCaseDetails - Case IDs: {string.Join(",", caseDetails.Select(c => c.CaseId))}, Status: Closed");

                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured during updating last seven days Case Details : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }


        /// <summary>
        /// Sets ShowSkip on every stored alert to the given value; an empty table still commits and
        /// returns true.
        /// </summary>
        public bool UpdateUserSkipInAlerts(bool shouldShowSkip)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var alertDetails = UnitOfWork.Repository<AlertDetails>().Read();
                if (alertDetails != null && alertDetails.Any())
                {
                    foreach (var alert in alertDetails)
                    {
                        alert.ShowSkip = shouldShowSkip;
                    }
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured in UpdateUserSkipInAlerts: {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        private bool UpdateAlertSkipStatus(string batchId)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Only alerts of the batch that are not enqueued are marked skippable. If Read
                // returns null, Where throws and the method rolls back and returns false.
                var alertDetails = UnitOfWork.Repository<AlertDetails>().Read().Where(x => x.BatchId == batchId && !x.IsEnqueued);
                if (alertDetails != null && alertDetails.Any())
                {
                    foreach (var alert in alertDetails)
                    {
                        alert.ShowSkip = true;
                    }
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured in UpdateAlertSkipStatus : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Sets AlertStatus for one batch. When a status other than None is applied and
        /// isExpiredWarranty is false, alerts whose recommendation is Automatic are left alone.
        /// Example: a batch with one Automatic and one other alert, set to Processed, changes only
        /// the other one; with status None or isExpiredWarranty true, both change.
        /// </summary>
        private bool UpdateAlertStatus(string batchId, EAlertStatus alertStatus,bool isExpiredWarranty=false)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var alertDetails = UnitOfWork.Repository<AlertDetails>().Read().Where(x => x.BatchId == batchId);
                if (alertDetails!=null && alertStatus != EAlertStatus.None && !isExpiredWarranty)
                {
                    // AlertRecommendations is dereferenced here, so each alert of the batch must
                    // carry one or the exception path is taken.
                    alertDetails = alertDetails?.Where(x => x.AlertRecommendations.RecommendationStatus != ERecommendationStatus.Automatic);
                }
                if (alertDetails != null && alertDetails.Any())
                {
                    foreach (var alert in alertDetails)
                    {
                        alert.AlertStatus = alertStatus;
                    }
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured in UpdateAlertStatus : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }


        /// <summary>
        /// Stamps the current time on stored alerts that match the given alert on all four of
        /// BatchId, EventId, EventSource and TrapId; zero matches still commit and return true.
        /// </summary>
        public bool UpdateAlertSentTimestamp(Torritix.DordeTor.Client.DomainModel.AlertDetails alert)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var alertDetails = UnitOfWork.Repository<AlertDetails>().Read()
                    .Where(x => x.BatchId == alert.BatchId && x.EventId == alert.EventId && x.EventSource == alert.EventSource && x.TrapId == alert.TrapId);
                foreach (var alertRecord in alertDetails)
                {
                    alertRecord.LastAlertSentTimestamp = Extension.ToUnixTimeStamp(DateTime.Now);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occurred while updating alert lastTimeStamp: {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Sets or clears IsEnqueued for every alert of a batch; UpdateAlertSkipStatus reads this
        /// flag to leave enqueued alerts alone.
        /// </summary>
        private bool UpdateEnqueueBatches(bool isEnqued, string batchId)
        {
            try
            {
                UnitOfWork.BeginTransaction(); 
                // The query is deferred, so it runs when the loop enumerates it, still inside the
                // try and the open transaction.
                var alertDetails = UnitOfWork.Repository<AlertDetails>().Read().Where(x => x.BatchId == batchId);
                foreach (var alertRecord in alertDetails)
                {
                    alertRecord.IsEnqueued = isEnqued;
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured while updating enqued alerts : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Upserts cases by CaseId. New ids get a fresh entity filled by PopulateCaseDetails and
        /// created, and known ids have their stored entity overwritten in place.
        /// </summary>
        private bool SaveCaseDetails(List<Torritix.DordeTor.Client.DomainModel.CaseDetails> caseDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // The stored list is read once before the loop. A CaseId that is repeated in the
                // input and not yet stored therefore reaches the create branch each time. If Read
                // yields null, Any throws and the method rolls back.
                var caseDetailsList = UnitOfWork.Repository<CaseDetails>().Read()?.ToList();
                foreach (var cas in caseDetails)
                {
                    if (!caseDetailsList.Any(x => x.CaseId == cas.CaseId))
                    {
                        CaseDetails caseDetail = new CaseDetails();
                        caseDetail.CaseId = cas.CaseId;
                        PopulateCaseDetails(ref caseDetail, cas);
                        UnitOfWork.Repository<CaseDetails>().Create(caseDetail);
                    }
                    else
                    {
                        var caseRecord = caseDetailsList.FirstOrDefault(x => x.CaseId == cas.CaseId);
                        if (caseRecord != null)
                        {
                            PopulateCaseDetails(ref caseRecord, cas);
                        }
                    }
                }
                // The CaseIdUpdated event is raised only after a successful commit, with Tag
                // carrying the incoming case ids. A failure before the commit raises no event.
                UnitOfWork.CommitTransaction();
                _logger.Info($"Raising Event : {ECentralDataStoreEvents.CaseIdUpdated}");
                EventManagerArgs eventManagerArgs = new EventManagerArgs(null)
                {
                    EventName = ECentralDataStoreEvents.CaseIdUpdated.ToString(),
                    Tag = caseDetails.Select(x => x.CaseId)
                };
                _agent.RaiseEvent(ECentralDataStoreEvents.CaseIdUpdated.ToString(), this, eventManagerArgs, false);

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured while saving the case details : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Copies the domain case onto the entity with CopyTo, then sets the fields below
        /// explicitly: the request type becomes its string name and date strings become Unix
        /// timestamps. A missing CreatedOn or LastUpdatedOn defaults to now and a missing ClosedOn
        /// to 0. Convert.ToDateTime uses the current culture and throws on an unparsable string,
        /// which ends in SaveCaseDetails' catch.
        /// </summary>
        private static void PopulateCaseDetails(ref CaseDetails caseDetails, Torritix.DordeTor.Client.DomainModel.CaseDetails newCaseDetails)
        {
            newCaseDetails.CopyTo(caseDetails);
            caseDetails.ServiceRequestType = newCaseDetails.ServiceRequestType.ToString();
            caseDetails.CreatedOn = !String.IsNullOrEmpty(newCaseDetails.CreatedOn) ? Convert.ToDateTime(newCaseDetails.CreatedOn).ToUnixTimeStamp() : DateTime.Now.ToUnixTimeStamp();
            caseDetails.LastUpdatedOn = !String.IsNullOrEmpty(newCaseDetails.LastUpdatedOn) ? Convert.ToDateTime(newCaseDetails.LastUpdatedOn).ToUnixTimeStamp() : DateTime.Now.ToUnixTimeStamp();
            caseDetails.ClosedOn = !String.IsNullOrEmpty(newCaseDetails.ClosedOn) ? Convert.ToDateTime(newCaseDetails.ClosedOn).ToUnixTimeStamp() : 0;
            caseDetails.ModifiedTime = Extension.ToUnixTimeStamp(DateTime.Now);
        }

        /// <summary>
        /// In manual mode only the most recently modified WebExt alert is marked Processed.
        /// Otherwise every SubmittedForRemediation alert without an Automatic recommendation
        /// becomes Processed. Both paths clear IsEnqueued.
        /// </summary>
        private bool UpdateAlertStatusToProcessed(bool isManual=false)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                if (isManual)
                {
                    // ModifiedTime is converted to a DateTime only for ordering. FirstOrDefault
                    // leaves alertData null when no WebExt alert exists, and that case still
                    // commits and returns true.
                    var alertData = UnitOfWork.Repository<AlertDetails>().Read()?.Where(x => x.EventSource == EEventSource.WebExt)
                            .OrderByDescending(x => x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp())?.FirstOrDefault();
                    if (alertData != null)
                    {
                        alertData.AlertStatus = EAlertStatus.Processed;
                        alertData.IsEnqueued = false;
                    }
                }
                else
                {
                    var submittedAlerts = UnitOfWork.Repository<AlertDetails>().Read()
                                                .Where(x => x.AlertStatus == EAlertStatus.SubmittedForRemediation && x.AlertRecommendations.RecommendationStatus != ERecommendationStatus.Automatic);
                    if (submittedAlerts != null && submittedAlerts.Any())
                    {
                        foreach (var submittedAlert in submittedAlerts)
                        {
                            submittedAlert.AlertStatus = EAlertStatus.Processed;
                            submittedAlert.IsEnqueued = false;
                        }
                    }
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while Updating Alert status as Processed: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Links stored alerts to a case: each alert matching a filtered alert on BatchId, EventId,
        /// EventSource and TrapId gets the case id, is taken off the queue and is marked skippable.
        /// </summary>
        private bool UpdateCaseDetailsInAlerts(string caseId,IEnumerable<Torritix.DordeTor.Client.DomainModel.AlertDetails> filteredAlerts)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // filteredAlerts is scanned once per stored alert, so the cost grows with the
                // product of both counts. A null filteredAlerts throws when the loop enumerates
                // the query and ends in the catch.
                var alertDetails = UnitOfWork.Repository<AlertDetails>().Read().Where(a => filteredAlerts.Any(f => f.BatchId == a.BatchId && f.EventId == a.EventId && f.EventSource == a.EventSource && f.TrapId == a.TrapId));
                foreach (var alert in alertDetails)
                {
                    alert.CaseId = caseId;
                    alert.IsEnqueued = false;
                    alert.ShowSkip = true;
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while Updating the alert details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }
    }
}
