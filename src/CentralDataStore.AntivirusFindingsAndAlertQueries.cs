/*
 * Query methods for antivirus scan results, potentially unwanted program (PUP) groups, safelist
 * preferences, hardware alerts and hardware scan times. Most database reads are wrapped in
 * UnitOfWork Begin/Commit, with a logged rollback on failure, and entities are mapped to domain
 * models through CopyTo. The antivirus methods build on each other: latest scan, then that scan's
 * PUP groups, then the safelisted subset. The alert methods filter GetAlertDetails or
 * GetAlertDetailsEntity by status, event source and a 28-day window on ModifiedTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Client.Framework.Common;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Utilities;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore;

public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
{
    #region ICentralDataStore methods
    /// <summary>
    /// Returns the latest antivirus scan result
    /// </summary>
    public AntiVirus GetAntiVirusLatestScanResult()
    {
        // Stays null when no scan qualifies or a read fails, so callers get null in both cases.
        AntiVirus antiVirusDomainModel = null;
        try
        {
            UnitOfWork.BeginTransaction();
            // Only rows with a null or empty DIY are considered, and the one with the highest Id
            // counts as the latest scan.
            var latestScan = UnitOfWork.Repository<Entities.AntiVirus>().Read()?.Where(x => string.IsNullOrEmpty(x.DIY))
                    .OrderByDescending(x => x.Id)?.FirstOrDefault();
            if (latestScan is not null)
            {
                antiVirusDomainModel = new AntiVirus();
                latestScan.CopyTo(antiVirusDomainModel);
            }
            UnitOfWork.CommitTransaction();
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occurred while retrieving latest antivirus scan result: {ex.Message}");
            // Any failure is logged, the transaction is rolled back and null is returned.
            UnitOfWork.RollbackTransaction();
            antiVirusDomainModel = null;
        }
        return antiVirusDomainModel;
    }

    /// <summary>
    /// Returns the AV pup details
    /// </summary>
    public List<PupGroup> GetAntiVirusPupDetails(bool isExcludeSafelist = true)
    {
        List<PupGroup> avPupDetails = null;
        try
        {
            // This call runs and commits its own transaction before this method opens another.
            // With no latest scan the result is null, not an empty list.
            AntiVirus antiVirusData = GetAntiVirusLatestScanResult();
            if (antiVirusData is null)
                return avPupDetails;
            UnitOfWork.BeginTransaction();
            // Keeps detail rows that belong to the latest scan, are not marked IsFix and whose ID
            // is not "Threat".
            var avPups = UnitOfWork.Repository<Entities.AntiVirusDetails>().Read()?.Where(x => x.AntiVirus.Id == antiVirusData.Id && x.ID != "Threat" && !x.IsFix);
            UnitOfWork.CommitTransaction();

            if (avPups is not null && avPups.Any())
            {
                avPupDetails = new List<PupGroup>();
                // Produces one PupGroup per AvGroup, collecting every path in that group. For
                // example, rows (A,p1), (A,p2), (B,p3) give group A with [p1,p2] and group B with
                // [p3]. A group becomes Malware if any description matches a malware keyword,
                // otherwise Pup.
                avPups.GroupBy(x => x.AvGroup).ToList().ForEach(pup =>
                {
                    var avPup = new PupGroup()
                    {
                        Name = pup.Key,
                        Path = pup.Select(p => p.Path).ToList(),
                        ThreatType = pup.Any(p => IsContainMalwareKeyword(p.Description)) ? EThreatType.Malware : EThreatType.Pup,
                        Status = false
                    };
                    avPupDetails.Add(avPup);
                });

                // The default removes safelisted groups. GetAntiVirusSafeListedPupDetails passes
                // false so it can see the full set.
                if (isExcludeSafelist)
                {
                    ExcludeSafelistedPup(avPupDetails);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occurred while retrieving the antivirus pup details: {ex.Message}");
            UnitOfWork.RollbackTransaction();
            avPupDetails = null;
        }
        return avPupDetails;
    }

    /// <summary>
    /// Returns the pup names that are marked as safelisted
    /// </summary>
    public List<string> GetAntiVirusSafeListedAvGroups()
    {
        List<string> safeListedAvGroups = null;
        try
        {
            UnitOfWork.BeginTransaction();
            // Returns the AvGroup name of every preference row with IsSafe set, without removing
            // duplicates. The result is null if Read returns null or the query throws.
            safeListedAvGroups = UnitOfWork.Repository<Entities.AntiVirusPreferences>().Read()?.Where(x => x.IsSafe).Select(x => x.AvGroup).ToList();
            UnitOfWork.CommitTransaction();
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occurred while retrieving the safe listed avGroups : {ex.Message}");
            UnitOfWork.RollbackTransaction();
        }
        return safeListedAvGroups;
    }

    /// <summary>
    /// Returns list of safe listed pups
    /// </summary>
    public List<PupGroup> GetAntiVirusSafeListedPupDetails()
    {
        List<PupGroup> safeListedPupDetails = null;
        try
        {
            // Uses the unfiltered PUP list, then keeps only the groups whose names appear among
            // the safelisted AvGroups.
            List<PupGroup> pups = GetAntiVirusPupDetails(false);
            List<string> safeListedAvGroups = GetAntiVirusSafeListedAvGroups();
            PupGroup safePupInfo = null;

            // Both lists must be non-empty. Otherwise the result stays null rather than an empty
            // list.
            if (safeListedAvGroups?.Count > 0 && pups?.Count > 0)
            {
                safeListedPupDetails = new List<PupGroup>();
                pups.ForEach(x =>
                    {
                        // The name match uses List.Contains with default string equality, which is
                        // exact and case-sensitive.
                        if (safeListedAvGroups.Contains(x.Name))
                        {
                            // Item1 becomes IdentifiedTime and Item2 becomes SafelistedTime for
                            // this group.
                            Tuple<string, string> safeListDate = GetSafeListedPupTimeDetails(x.Name);
                            safePupInfo = new PupGroup();
                            // Copies into a fresh PupGroup, so the time fields are set on the copy
                            // and not on the source list's entries.
                            x.CopyTo(safePupInfo);
                            safePupInfo.IdentifiedTime = safeListDate.Item1;
                            safePupInfo.SafelistedTime = safeListDate.Item2;
                            safeListedPupDetails.Add(safePupInfo);
                        }
                    }
                );
            }
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occurred while retrieving the antivirus safe listed pup details: {ex.Message}");
            // No rollback is needed here because the called methods manage their own transactions.
            safeListedPupDetails = null;
        }
        return safeListedPupDetails;
    }

    /// <summary>
    /// Returns true is case exists in local database otherwise false
    /// </summary>
    public bool IsCaseExist()
    {
        // No alerts means no case.
        var alertDetails = GetAlertDetails();
        if (alertDetails is null || alertDetails.Count == 0)
        {
            return false;
        }

        // Pending or ReCheck alerts take precedence. While any exists the result is false, even if
        // a skippable Suppressed alert is also present.
        var recommendationPending = alertDetails.Where(x => x.AlertStatus == EAlertStatus.Pending || x.AlertStatus == EAlertStatus.ReCheck);
        var skippableAlerts = alertDetails.Where(x => x.AlertStatus == EAlertStatus.Suppressed && x.ShowSkip == true);

        if (recommendationPending != null && recommendationPending.Any())
        {
            return false;
        }

        // Reached only with nothing pending. True needs at least one Suppressed alert whose
        // ShowSkip is true; a null ShowSkip does not count.
        if (skippableAlerts != null && skippableAlerts.Any())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true if no alert is pending or awaiting re-check within the last 28 days
    /// </summary>
    public bool ShowManualCase()
    {
        // ModifiedTime is a Unix timestamp converted before it is compared with now minus 28 days.
        // A Pending alert last modified 30 days ago is ignored, so the result can still be true.
        var alertDetails = GetAlertDetails()?.Where(x => (x.AlertStatus == EAlertStatus.Pending || x.AlertStatus == EAlertStatus.ReCheck)
                                                        && x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-28)).ToList();
        // A null alert list also gives true.
        if (alertDetails?.Count > 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// This api returns Show Skip button is enabled or not for HW alerts
    /// </summary>
    public bool IsShowSkip()
    {
        var alertDetails = GetAlertDetails();
        if (alertDetails is null || alertDetails.Count == 0)
        {
            return false;
        }

        // Only the newest qualifying alert by Id decides the result. It must not be
        // SkippedSuccess, must have been modified within 28 days, must have ShowSkip true and must
        // not come from SARemediation.
        var recommendedAlertDetails = alertDetails.Where(x => x.AlertStatus != EAlertStatus.SkippedSuccess && x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-28)
                                                                && x.ShowSkip.GetValueOrDefault() && x.EventSource != EEventSource.SARemediation)
                                                     .OrderByDescending(x => x.Id)?.FirstOrDefault();
        if (recommendedAlertDetails is not null && Convert.ToBoolean(recommendedAlertDetails.ShowSkip))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Retrieves alert details that are marked as pending for remediation, re-check and skipped
    /// </summary>
    public List<AlertDetails> GetAlertDetailsToBeProcessed(bool showSkip = false)
    {
        // Starts as an empty list, so the caller gets an empty list, never null, on no data or on
        // error.
        List<AlertDetails> models = new List<AlertDetails>();
        try
        {
            var dbEntities = GetAlertDetailsToBeProcessedInternal(showSkip);

            if (dbEntities != null && dbEntities.Count > 0)
            {
                foreach (var dbEntity in dbEntities)
                {
                    var model = new AlertDetails();
                    dbEntity.CopyTo(model);
                    // The nested recommendation entity is copied separately into the model's own
                    // AlertRecommendations after the top-level copy.
                    if (dbEntity.AlertRecommendations != null)
                        dbEntity.AlertRecommendations.CopyTo(model.AlertRecommendations);

                    models.Add(model);
                }
            }
            return models;
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occured in GetAlertDetailsToBeProcessed : {ex.Message}");
        }
        return models;
    }
    /// <summary>
    /// Returns the number of days for system end of life.
    /// </summary>
    public int GetSystemEndOfLifeRemainingDays()
    {
        // Blocks on the async call; a missing value (0) falls back to today below.
        var systemEndOfLife = GetDeviceDetailsAsync().ConfigureAwait(false).GetAwaiter().GetResult().SystemEndOfLife;

        // A stored 0 is treated as today, which gives 0 days.
        DateTime systemEndOfLifeDate = systemEndOfLife != 0 ? systemEndOfLife.ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.Now;   
        // Subtracts whole dates so the time of day cannot shift the count. An end of life 10 days
        // ahead gives 10, and one already past gives a negative number.
        int noOfDays = Convert.ToInt32((systemEndOfLifeDate.Date - DateTime.Now.Date).TotalDays);

        _logger.Debug($"End Of Life Remaining Days.. {noOfDays} ");
        return noOfDays;
    }
    /// <summary>
    /// This api get the HW status based on the Alert details Recommendation completed or not and also returns 
    /// if actions are triggered from outside SA Diagnostics.
    /// </summary>
    public Tuple<EHardwareStatus,bool,bool> GetHardWareStatusAndAlertType()
    {
        // Result order is hardware status, whether the alerts were triggered outside
        // troubleshooting, and whether a battery alert is involved.
        EHardwareStatus status = default;
        bool triggeredFromOutsideTroubleshooting = false;
        bool isBattery = false;
        try
        {
            var dbEntities = GetAlertDetailsEntity();

            // An alert qualifies if it is Pending with its recommendation not Completed, or is
            // SkippedSuccess, ResolutionStarted or ReCheck. It must also not come from
            // SARemediation and must have been modified within the last 28 days.
            var filteredDetails = dbEntities.Where(x => ((x.AlertStatus == EAlertStatus.Pending && x.AlertRecommendations.RecommendationStatus != ERecommendationStatus.Completed)
                                                         || x.AlertStatus == EAlertStatus.SkippedSuccess
                                                         || x.AlertStatus == EAlertStatus.ResolutionStarted || x.AlertStatus == EAlertStatus.ReCheck)
                                                         && x.EventSource != EEventSource.SARemediation
                                                         && x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-28));
            // Any match marks the alerts as triggered outside troubleshooting and derives the
            // status from the commodities of all matches.
            if (filteredDetails?.Any() == true)
            {
                triggeredFromOutsideTroubleshooting = true;
                status = DiagnosticUtility.GetHardwareStatus(filteredDetails.Select(x => x.Commodity));
                // The commodity comparison ignores case, so "battery" also matches.
                isBattery = filteredDetails.Any(x => string.Equals(x.Commodity, "Battery", StringComparison.InvariantCultureIgnoreCase));
            }
            else
            {
                // Without a qualifying alert, status and isBattery are filled by reference and the
                // triggered flag stays false.
                GetHardWareStatusAndAlertTypeInternal(dbEntities, ref status, ref isBattery);              
            }
            
        }
        catch (Exception ex)
        {
            // If the read throws before any assignment, the default status and two false flags are
            // returned.
            _logger.Error($"An exception occured While Reading the alert details for GetHardWareStatus: {ex.Message}");
        }
        return Tuple.Create(status, triggeredFromOutsideTroubleshooting, isBattery);
    }
    /// <summary>
    /// Retrieves alert details that are marked as pending for remediation, re-check and skipped
    /// </summary>
    /// <param name="showSkip">Determines whether to return the latest alert if no other alert is pending</param>
    /// <returns>List of <see cref="Entities.AlertDetails"/>.</returns>
    public List<Entities.AlertDetails> GetAlertDetailsToBeProcessedInternal(bool showSkip = false)
    {
        // Read outside the try block, so an exception from it propagates to the caller.
        List<Entities.AlertDetails> details = GetAlertDetailsEntity();
        List<Entities.AlertDetails> filteredDetails = new List<Entities.AlertDetails>();
        try
        {
            if (details != null && details.Count > 0)
            {
                // First tier: active alerts (Pending, ReCheck, SkippedSuccess, ResolutionStarted)
                // modified within 28 days.
                filteredDetails = details.Where(x => (x.AlertStatus == EAlertStatus.Pending || x.AlertStatus == EAlertStatus.ReCheck
                                                || x.AlertStatus == EAlertStatus.SkippedSuccess || x.AlertStatus == EAlertStatus.ResolutionStarted)
                                                && x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp() > DateTime.Now.AddDays(-28))?.ToList();
                // Second tier, used only when the first is empty: Suppressed alerts with ShowSkip
                // true, regardless of age.
                if (filteredDetails == null || filteredDetails.Count == 0)
                {
                    //return the skipped cases if available
                    filteredDetails = details.Where(x => x.AlertStatus == EAlertStatus.Suppressed && x.ShowSkip.GetValueOrDefault())?.ToList();
                }
                // Last tier: with showSkip, the newest alert by Id of any status; without it, an
                // empty list.
                if (filteredDetails == null || filteredDetails.Count == 0)
                {
                    List<Entities.AlertDetails> filteredAlertDetails = new List<Entities.AlertDetails>();
                    if (showSkip)
                    {
                        filteredAlertDetails.Add(details.OrderByDescending(x => x.Id)?.FirstOrDefault());
                    }
                    filteredDetails = filteredAlertDetails;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occured in GetAlertDetailsToBeProcessedInternal : {ex.Message}");
        }

        // Null or empty source data also gives an empty list.
        return filteredDetails;
    }
    /// <summary>
    /// Gets the last Hardware Diag Scan time
    /// </summary>
    public long GetLastHwScanTime()
    {
        long lastHWScanTime = 0;
        try
        {
            UnitOfWork.BeginTransaction();
            var hardwareDiagResults = UnitOfWork.Repository<Entities.HardwareDiagResults>().Read();
            if (hardwareDiagResults != null)
            {
                // Sorts by converted ModifiedTime, newest first, skipping results whose SourceType
                // matches OfflineDiag ignoring case, and takes the first remaining one.
                var latestHwResult = hardwareDiagResults.OrderByDescending(x => x.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()).Where(x => !x.SourceType.Equals(EDiagnosticFlowType.OfflineDiag.ToString(), StringComparison.InvariantCultureIgnoreCase))?.FirstOrDefault();
                if (latestHwResult != null)
                {
                    // Returns the stored Unix timestamp unconverted. The value 0 means no
                    // qualifying scan or a failed read.
                    lastHWScanTime = latestHwResult.ModifiedTime;
                }
            }
            UnitOfWork.CommitTransaction();
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occured during GetLastHwScanTime : {ex.Message}");
            UnitOfWork.RollbackTransaction();
        }
        return lastHWScanTime;
    }
    /// <summary>
    /// Returns the all the dropped alerts
    /// </summary>
    public List<AlertDetails> GetAllDroppedAlerts()
    {
        try
        {
            UnitOfWork.BeginTransaction();
            // Alerts with status SkippedSuccess are the ones treated as dropped.
            var droppedAlerts = UnitOfWork.Repository<Entities.AlertDetails>().Read().Where(x => x.AlertStatus == EAlertStatus.SkippedSuccess).ToList();
            UnitOfWork.CommitTransaction();
            if (droppedAlerts != null && droppedAlerts.Count > 0)
            {
                return GetAlertDomainModel(droppedAlerts);
            }
        }
        catch (Exception ex)
        {
            _logger.Error($"An exception occurred while Reading the alert details : {ex.Message}");
            UnitOfWork.RollbackTransaction();
        }
        // An empty list covers both the case of no dropped alerts and a failed read.
        return new List<AlertDetails>();
    }
    #endregion
}
