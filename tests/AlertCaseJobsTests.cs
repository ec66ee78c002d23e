/*
 * Exercises the central data store's alert and support-case methods end to end. Each test opens a
 * fresh PluginHost and saves alerts or cases through host.Store. It then checks the outcome three
 * ways: through the store's own reads, through raw SQL run by host.Sql, and through the events
 * host.Raised reports. Alert builds an alert whose trap and diagnostic ids derive from its event
 * id, Stored reads one alert back by event id, and Age rewrites a timestamp column so the
 * time-window rules can be reached without waiting. Sync and async twins of a method are mixed so
 * both paths run against the same stored state.
 */
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// Alert intake (J40), alert updates (J41), alert queries (J42), hardware status and case
    /// decisions (J43) and support cases (J44), through the plug-in as it is joined at start.
    /// </summary>
    public class AlertCaseJobsTests
    {
        /// <summary>
        /// Derives TrapId and ODEDiagnosticId from the event id, so Alert("E1", ...) gets "TE1" and
        /// "DE1", and the tests later expect exactly those values. Commodity is "Disk" and the
        /// alert time is now unless a test overrides them; ShowSkip stays null unless given.
        /// </summary>
        private static AlertDetails Alert(string eventId, string batchId, EAlertStatus status = EAlertStatus.Pending,
            ERecommendationStatus recommendation = ERecommendationStatus.APPLICABLE, EEventSource source = EEventSource.WebExt, bool? showSkip = null)
        {
            return new AlertDetails
            {
                EventId = eventId,
                TrapId = "T" + eventId,
                EventSource = source,
                BatchId = batchId,
                AlertStatus = status,
                Commodity = "Disk",
                AlertTimeStamp = DateTime.Now.ToUnixTimeStamp(),
                ShowSkip = showSkip,
                AlertRecommendations = new AlertRecommendations { RecommendationStatus = recommendation, ODEDiagnosticId = "D" + eventId }
            };
        }

        /// <summary>
        /// Reads every stored alert and picks the one with this event id. Single throws when none
        /// or several match, so this is only used where event ids are unique. Result blocks until
        /// the async read finishes.
        /// </summary>
        private static AlertDetails Stored(PluginHost host, string eventId)
        {
            return host.Store.GetAlertDetailsAsync().Result.Single(a => a.EventId == eventId);
        }

        /// <summary>
        /// Moves one alert's timestamp column back by the given number of days; a negative count
        /// moves it into the future. The column name is put into the SQL text, so callers pass only
        /// fixed column names.
        /// </summary>
        private static void Age(PluginHost host, string eventId, string column, int days)
        {
            host.Sql($"UPDATE AlertDetails SET {column} = @time WHERE EventId = @id", ("@time", DateTime.Now.AddDays(-days).ToUnixTimeStamp()), ("@id", eventId));
        }

        [Fact]
        public async Task AlertIntakeSavesABatchUpdatesItAndMovesItToANewBatch()
        {
            using var host = new PluginHost();
            // Whole seconds and local kind, so the BSOD time compares equal after it is stored and
            // read back.
            DateTime crash = new DateTime(2024, 3, 4, 5, 6, 7, DateTimeKind.Local);
            AlertDetails alert = Alert("E1", "B1");
            alert.BsodAlertDetails = new BsodAlertDetails { BugCheckCode = "0x1", BsodTimeStamp = crash };

            Assert.True(await host.Store.SaveAlertDetailsAsync(new[] { alert }, "B1"));

            Assert.Single(host.Raised(ECentralDataStoreEvents.AlertReceived));
            Assert.Equal("DE1", Stored(host, "E1").AlertRecommendations.ODEDiagnosticId);
            Assert.Equal(crash, Assert.Single(await host.Store.GetBsodAlertDetailsAsync()).BsodTimeStamp);

            // Resaving the same event id in the same batch updates the stored row: the second save
            // raises another AlertReceived but still leaves a single BSOD row.
            alert.AlertStatus = EAlertStatus.ReCheck;
            Assert.True(await host.Store.SaveAlertDetailsAsync(new[] { alert }, "B1"));

            Assert.Equal(2, host.Raised(ECentralDataStoreEvents.AlertReceived).Count);
            Assert.Equal(EAlertStatus.ReCheck, Stored(host, "E1").AlertStatus);
            Assert.Single(host.Store.GetBsodAlertDetails());

            // Both calls are checked together below: E1 now carries batch B2, and its IsEnqueued
            // column reads back as the integer 1.
            Assert.True(await host.Store.UpdateBatchIdAsync("B1", "B2"));
            Assert.True(await host.Store.UpdateEnqueueBatchesAsync(true, "B2"));

            Assert.Equal("B2", Stored(host, "E1").BatchId);
            Assert.Equal(1L, host.Sql("SELECT IsEnqueued FROM AlertDetails WHERE BatchId = 'B2'"));
        }

        [Fact]
        public async Task AlertUpdatesChangeStatusSkipPurchaseSentTimeAndCase()
        {
            using var host = new PluginHost();
            // E1 starts as ProactiveAlertReceived and E2 as Pending. The first update sets the
            // whole batch to SubmittedForRemediation, and the Processed step then moves E2 on.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1", EAlertStatus.ProactiveAlertReceived), Alert("E2", "B1") }, "B1");

            Assert.True(await host.Store.UpdateAlertStatusAsync("B1", EAlertStatus.SubmittedForRemediation));
            Assert.Equal(EAlertStatus.SubmittedForRemediation, Stored(host, "E1").AlertStatus);
            Assert.True(await host.Store.UpdateAlertStatusToProcessedAsync());
            Assert.Equal(EAlertStatus.Processed, Stored(host, "E2").AlertStatus);

            // The batch skip update marks E2 skippable. UpdateUserSkipInAlerts then writes the
            // given value, false as read from E1, and the async twin writes true again, as read
            // from E2.
            Assert.True(await host.Store.UpdateAlertSkipStatusAsync("B1"));
            Assert.True(Stored(host, "E2").ShowSkip);
            Assert.True(host.Store.UpdateUserSkipInAlerts(false));
            Assert.False(Stored(host, "E1").ShowSkip);
            Assert.True(await host.Store.UpdateUserSkipInAlertsAsync(true));
            Assert.True(Stored(host, "E2").ShowSkip);

            // With E1's event and trap ids, passing true gives RESMASKED. The async call without
            // the flag gives RESUNMASKED and also sets ShowSkip to false.
            Assert.True(host.Store.UpdatePurchaseDetailsForAlert("E1", "TE1", true));
            Assert.Equal(EAlertStatus.RESMASKED, Stored(host, "E1").AlertStatus);
            Assert.True(await host.Store.UpdatePurchaseDetailsForAlertAsync("E1", "TE1"));
            Assert.Equal((EAlertStatus.RESUNMASKED, (bool?)false), (Stored(host, "E1").AlertStatus, Stored(host, "E1").ShowSkip));

            // The exact second of the write is unknown, so the stored sent time is only checked to
            // be no earlier than this.
            long before = DateTime.Now.ToUnixTimeStamp();
            Assert.True(host.Store.UpdateAlertSentTimestamp(Stored(host, "E1")));
            Assert.True(Stored(host, "E1").LastAlertSentTimestamp >= before);
            Assert.True(await host.Store.UpdateAlertSentTimestampAsync(Stored(host, "E2")));
            Assert.True(Stored(host, "E2").LastAlertSentTimestamp >= before);

            // The alert passed in is read back from the store, so it matches the stored row that
            // receives case C9.
            Assert.True(await host.Store.UpdateCaseDetailsInAlertsAsync("C9", new[] { Stored(host, "E2") }));
            Assert.Equal("C9", Stored(host, "E2").CaseId);
        }

        [Fact]
        public async Task AlertQueriesReturnTheAlertsOfEachList()
        {
            using var host = new PluginHost();
            // Four alerts over two batches, each aimed at a different list: E1 Pending, E2 skipped
            // and Denied, E3 with diagnostics started, and E4 with a recommendation in batch B2.
            await host.Store.SaveAlertDetailsAsync(new[]
            {
                Alert("E1", "B1", EAlertStatus.Pending),
                Alert("E2", "B1", EAlertStatus.SkippedSuccess, ERecommendationStatus.Denied),
                Alert("E3", "B1", EAlertStatus.DIAGNOSTIC_INITIATED),
            }, "B1");
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E4", "B2", EAlertStatus.RecommendationAvailable) }, "B2");

            Assert.Equal(4, (await host.Store.GetAlertDetailsAsync()).Count());
            // To-be-processed returns E1 and E2 in save order, and dropped and last-denied return
            // only E2. Recently processed and the HB list return all four fresh alerts, the
            // last-updated batch is B2 with E4, and the support dashboard keeps only E3.
            Assert.Equal(new[] { "E1", "E2" }, host.Store.GetAlertDetailsToBeProcessed().Select(a => a.EventId));
            Assert.Equal("DE1", (await host.Store.GetAlertDetailsToBeProcessedAsync()).First().AlertRecommendations.ODEDiagnosticId);
            Assert.Equal("E3", Assert.Single(await host.Store.GetAllAlertsBasedOnAlertStatusAsync(EAlertStatus.DIAGNOSTIC_INITIATED)).EventId);
            Assert.Equal("E2", Assert.Single(host.Store.GetAllDroppedAlerts()).EventId);
            Assert.Equal("E2", Assert.Single(await host.Store.GetAllDroppedAlertsAsync()).EventId);
            Assert.Equal(4, host.Store.GetRecentlyProcessedAlerts().Count());
            Assert.Equal(4, (await host.Store.GetRecentlyProcessedAlertsAsync()).Count());
            Assert.Equal("E2", Assert.Single(host.Store.GetLastDeniedAlertDetails()).EventId);
            Assert.Equal(ERecommendationStatus.Denied, Assert.Single(await host.Store.GetLastDeniedAlertDetailsAsync()).AlertRecommendations.RecommendationStatus);
            Assert.Equal("E4", Assert.Single(await host.Store.GetAlertsOfLastUpdatedBatchWithRecommendationAsync()).EventId);
            Assert.Equal(4, host.Store.GetAlertInformationforHB().Count);
            Assert.Equal(4, (await host.Store.GetAlertInformationforHBAsync()).Count);
            Assert.Equal("E3", Assert.Single(host.Store.GetAlertsForSupportDashboard()).EventId);
            Assert.Equal("DE3", Assert.Single(await host.Store.GetAlertsForSupportDashboardAsync()).AlertRecommendations.ODEDiagnosticId);
        }

        [Fact]
        public async Task HardwareStatusAndCaseDecisionsFollowTheStoredAlerts()
        {
            using var host = new PluginHost();
            // With no alerts stored, both the case check and the skip check answer false.
            Assert.False(host.Store.IsCaseExist());
            Assert.False(host.Store.IsShowSkip());

            // A single Suppressed alert marked skippable turns on the case check, the skip check
            // and the manual-case check.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1", EAlertStatus.Suppressed, showSkip: true) }, "B1");
            Assert.True(host.Store.IsCaseExist());
            Assert.True(await host.Store.IsShowSkipAsync());
            Assert.True(await host.Store.ShowManualCaseAsync());

            // Adding a Pending Battery alert turns the case and manual-case checks off again, and
            // the status tuple becomes (Warning, true, true).
            AlertDetails battery = Alert("E2", "B2", EAlertStatus.Pending);
            battery.Commodity = "Battery";
            await host.Store.SaveAlertDetailsAsync(new[] { battery }, "B2");
            Assert.False(await host.Store.IsCaseExistAsync());
            Assert.False(host.Store.ShowManualCase());
            Assert.Equal(Tuple.Create(EHardwareStatus.Warning, true, true), host.Store.GetHardWareStatusAndAlertType());
            Assert.Equal(Tuple.Create(EHardwareStatus.Warning, true, true), await host.Store.GetHardWareStatusAndAlertTypeAsync());
        }

        [Fact]
        public async Task SupportCasesAreSavedReadJoinedToAlertsClosedAndDeleted()
        {
            using var host = new PluginHost();
            // CreatedOn is given as a date string and stored as the unix time of that date's local
            // midnight, which the by-id read returns as a string.
            Assert.True(await host.Store.SaveCaseDetailsAsync(new List<CaseDetails>
            {
                new CaseDetails { CaseId = "C1", CreatedOn = "2024-01-02", Status = "Open", ServiceRequestType = EServiceRequestType.Hardware },
            }));

            // The CaseIdUpdated event carries the saved case ids in its Tag.
            Assert.Equal(new[] { "C1" }, Assert.Single(host.Raised(ECentralDataStoreEvents.CaseIdUpdated)).Tag as IEnumerable<string>);
            CaseDetails stored = host.Store.GetCaseDetailsByCaseId("C1");
            Assert.Equal(EServiceRequestType.Hardware, stored.ServiceRequestType);
            Assert.Equal(new DateTime(2024, 1, 2).ToUnixTimeStamp().ToString(), stored.CreatedOn);
            Assert.Equal("Open", (await host.Store.GetCaseDetailsByCaseIdAsync("C1")).Status);
            Assert.Equal("C1", Assert.Single(host.Store.GetCaseDetails()).CaseId);

            // The unique-case read only returns cases that an alert links to, and it formats
            // CreatedOn with the pattern MMM dd, yyyy.
            AlertDetails alert = Alert("E1", "B1", EAlertStatus.CaseCreated);
            alert.CaseId = "C1";
            await host.Store.SaveAlertDetailsAsync(new[] { alert }, "B1");
            CaseDetails unique = Assert.Single(await host.Store.GetUniqueCaseDetailsAsync());
            Assert.Equal(("C1", new DateTime(2024, 1, 2).ToString("MMM dd, yyyy")), (unique.CaseId, unique.CreatedOn));

            // C1, created long before today, is marked ClosedLocal.
            Assert.True(await host.Store.UpdateLastSevenDaysCaseDetailsAsync());
            Assert.Equal(ECaseStatus.ClosedLocal.ToString(), Assert.Single(await host.Store.GetCaseDetailsAsync()).Status);

            // Both delete-all calls clear the table; the async one is checked after saving C2, a
            // case with no date.
            Assert.True(host.Store.DeleteAllCases());
            Assert.Empty(host.Store.GetCaseDetails());
            await host.Store.SaveCaseDetailsAsync(new List<CaseDetails> { new CaseDetails { CaseId = "C2" } });
            await host.Store.DeleteAllCasesAsync();
            Assert.Empty(await host.Store.GetCaseDetailsAsync());
        }

        [Fact]
        public async Task AlertSaveKeepsManualSkipAndUpdateModeRules()
        {
            using var host = new PluginHost();
            // isManualAlert and isSkip override the alert's own values. The recommendation becomes
            // NotApplicable, and ShowSkip becomes false though the alert asked for true. The
            // attached BSOD has no bug-check code and leaves no BSOD row.
            AlertDetails manual = Alert("E1", "B1", showSkip: true);
            manual.CaseId = "C1";
            manual.BsodAlertDetails = new BsodAlertDetails { BugCheckCode = "" };
            Assert.True(await host.Store.SaveAlertDetailsAsync(new[] { manual }, "B1", isManualAlert: true, isSkip: false));

            AlertDetails stored = Stored(host, "E1");
            Assert.Equal((ERecommendationStatus.NotApplicable, (bool?)false), (stored.AlertRecommendations.RecommendationStatus, stored.ShowSkip));
            Assert.Empty(host.Store.GetBsodAlertDetails());

            // Update mode: no recommendation keeps the stored one, a blank case id keeps the
            // stored case, the alert's own ShowSkip applies, and a new alert of the batch is dropped.
            AlertDetails update = Alert("E1", "B1", EAlertStatus.ReCheck, showSkip: true);
            update.AlertRecommendations = null;
            update.CaseId = " ";
            Assert.True(await host.Store.SaveAlertDetailsAsync(new[] { update, Alert("E2", "B1") }, "B1"));

            stored = Assert.Single(await host.Store.GetAlertDetailsAsync());
            Assert.Equal((EAlertStatus.ReCheck, ERecommendationStatus.NotApplicable, "C1", (bool?)true),
                (stored.AlertStatus, stored.AlertRecommendations.RecommendationStatus, stored.CaseId, stored.ShowSkip));
            // The update save adds just one AlertReceived, though it carried two alerts.
            Assert.Equal(2, host.Raised(ECentralDataStoreEvents.AlertReceived).Count);
        }

        [Fact]
        public async Task AlertWithoutRecommendationFailsTheReadsAndUpdatesThatNeedOne()
        {
            using var host = new PluginHost();
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1"), Alert("E2", "B1", EAlertStatus.DIAGNOSTIC_INITIATED) }, "B1");
            // A recommendation row shares its alert's Id, so this removes only E1's recommendation
            // and leaves E2's in place.
            host.Sql("DELETE FROM AlertRecommendations WHERE Id = (SELECT Id FROM AlertDetails WHERE EventId = 'E1')");

            // The full list still returns both alerts. The dashboard read comes back empty even
            // though E2 keeps its recommendation, and the status tuple falls to (Healthy, false,
            // false).
            Assert.Equal(2, (await host.Store.GetAlertDetailsAsync()).Count());
            Assert.Empty(host.Store.GetAlertsForSupportDashboard());
            Assert.Equal(Tuple.Create(EHardwareStatus.Healthy, false, false), host.Store.GetHardWareStatusAndAlertType());
            // Both the status update and the resave report false. No AlertReceived is added and E1
            // keeps Pending, so neither failed write changed the row.
            Assert.False(await host.Store.UpdateAlertStatusAsync("B1", EAlertStatus.ReCheck));
            Assert.False(await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1", EAlertStatus.ReCheck) }, "B1"));

            Assert.Single(host.Raised(ECentralDataStoreEvents.AlertReceived));
            Assert.Equal(EAlertStatus.Pending, Stored(host, "E1").AlertStatus);
        }

        [Fact]
        public async Task AlertStatusSparesAutomaticAlertsAndProcessedPicksItsAlerts()
        {
            using var host = new PluginHost();
            // Batch B1 holds two Preboot alerts saved as enqueued, with E1 carrying an Automatic
            // recommendation. Batch B2 holds two WebExt alerts, and E3 is made a day older.
            await host.Store.SaveAlertDetailsAsync(new[]
            {
                Alert("E1", "B1", EAlertStatus.SubmittedForRemediation, ERecommendationStatus.Automatic, EEventSource.Preboot),
                Alert("E2", "B1", EAlertStatus.SubmittedForRemediation, source: EEventSource.Preboot),
            }, "B1", isEnqued: true);
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E3", "B2"), Alert("E4", "B2") }, "B2");
            Age(host, "E3", "ModifiedTime", 1);

            // After the skip updates, both B1 alerts keep a null ShowSkip while both B2 alerts get
            // true; the results come back in save order.
            await host.Store.UpdateAlertSkipStatusAsync("B1");
            await host.Store.UpdateAlertSkipStatusAsync("B2");
            Assert.Equal(new bool?[] { null, null, true, true }, (await host.Store.GetAlertDetailsAsync()).Select(a => a.ShowSkip));

            // The automatic E1 keeps SubmittedForRemediation, while E2 becomes Processed and its
            // IsEnqueued flag is cleared to 0.
            Assert.True(await host.Store.UpdateAlertStatusToProcessedAsync());
            Assert.Equal(EAlertStatus.SubmittedForRemediation, Stored(host, "E1").AlertStatus);
            Assert.Equal(EAlertStatus.Processed, Stored(host, "E2").AlertStatus);
            Assert.Equal(0L, host.Sql("SELECT IsEnqueued FROM AlertDetails WHERE EventId = 'E2'"));

            // In manual mode only E4, modified just now, becomes Processed; E3, whose ModifiedTime
            // lies a day back, stays Pending.
            Assert.True(await host.Store.UpdateAlertStatusToProcessedAsync(isManual: true));
            Assert.Equal((EAlertStatus.Pending, EAlertStatus.Processed), (Stored(host, "E3").AlertStatus, Stored(host, "E4").AlertStatus));

            // A plain status update leaves the automatic E1 alone. isExpiredWarranty lets Pending
            // through, and None applies even without the flag.
            await host.Store.UpdateAlertStatusAsync("B1", EAlertStatus.Pending);
            Assert.Equal(EAlertStatus.SubmittedForRemediation, Stored(host, "E1").AlertStatus);
            await host.Store.UpdateAlertStatusAsync("B1", EAlertStatus.Pending, isExpiredWarranty: true);
            Assert.Equal(EAlertStatus.Pending, Stored(host, "E1").AlertStatus);
            await host.Store.UpdateAlertStatusAsync("B1", EAlertStatus.None);
            Assert.Equal(EAlertStatus.None, Stored(host, "E1").AlertStatus);
        }

        [Fact]
        public async Task SentTimeAndCaseUpdatesFindOnlyTheAlertsGiven()
        {
            using var host = new PluginHost();
            // The last two share an event id with the first two, one from another source and one with another trap.
            AlertDetails otherTrap = Alert("E2", "B1");
            otherTrap.TrapId = "T9";
            // B1 gets E1, E2, E1 from Preboot and E2 with trap T9, and B2 repeats E1 and E2; all
            // six are enqueued.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1"), Alert("E2", "B1"), Alert("E1", "B1", source: EEventSource.Preboot), otherTrap }, "B1", isEnqued: true);
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B2"), Alert("E2", "B2") }, "B2", isEnqued: true);

            // The probes are fresh objects that agree with one stored row on event id, trap,
            // source and batch. Each update reaches only that row: the first row for the sent
            // time, the second for case C1.
            Assert.True(await host.Store.UpdateAlertSentTimestampAsync(Alert("E1", "B1")));
            Assert.True(await host.Store.UpdateCaseDetailsInAlertsAsync("C1", new[] { Alert("E2", "B1") }));

            var alerts = (await host.Store.GetAlertDetailsAsync()).ToList();
            Assert.Equal(new[] { true, false, false, false, false, false }, alerts.Select(a => a.LastAlertSentTimestamp > 0));
            Assert.Equal(new[] { null, "C1", null, null, null, null }, alerts.Select(a => a.CaseId));
            // Setting the case also marks that alert skippable and clears its IsEnqueued;
            // group_concat over rows ordered by Id lists the flags in save order, so the other
            // five keep 1.
            Assert.Equal(new bool?[] { null, true, null, null, null, null }, alerts.Select(a => a.ShowSkip));
            Assert.Equal("1,0,1,1,1,1", host.Sql("SELECT group_concat(IsEnqueued) FROM (SELECT IsEnqueued FROM AlertDetails ORDER BY Id)"));
        }

        [Fact]
        public async Task AlertsToBeProcessedFallBackToSkippableThenToTheNewestAlert()
        {
            using var host = new PluginHost();
            // E1 is Pending but was last modified 29 days ago, and E2 is Processed, so the default
            // read finds nothing.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1"), Alert("E2", "B1", EAlertStatus.Processed) }, "B1");
            Age(host, "E1", "ModifiedTime", 29);

            Assert.Empty(host.Store.GetAlertDetailsToBeProcessed());
            // With showSkip set and no alert marked skippable, the read falls back to E2, the
            // newest alert.
            Assert.Equal("E2", Assert.Single(host.Store.GetAlertDetailsToBeProcessed(showSkip: true)).EventId);

            // Once E3 is stored with ShowSkip true, the skippable read returns E3 alone and leaves
            // out E4, which is Suppressed without the mark.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E3", "B2", EAlertStatus.Suppressed, showSkip: true), Alert("E4", "B2", EAlertStatus.Suppressed) }, "B2");
            Assert.Equal("E3", Assert.Single(await host.Store.GetAlertDetailsToBeProcessedAsync(true)).EventId);
        }

        [Fact]
        public async Task AlertQueriesApplyTheirTimeWindowsAndFilters()
        {
            using var host = new PluginHost();
            // Each alert differs in one way from a plain diagnostic-started one: E1 is Denied and
            // aged, E2 is Undefined, E3 has AutoCaseType "disabled", and E4 has no diagnostic id.
            AlertDetails disabled = Alert("E3", "B1", EAlertStatus.DIAGNOSTIC_INITIATED);
            disabled.AutoCaseType = "disabled";
            AlertDetails noDiagnostic = Alert("E4", "B1", EAlertStatus.DIAGNOSTIC_INITIATED);
            noDiagnostic.AlertRecommendations.ODEDiagnosticId = "";
            await host.Store.SaveAlertDetailsAsync(new[]
            {
                Alert("E1", "B1", EAlertStatus.DIAGNOSTIC_INITIATED, ERecommendationStatus.Denied),
                Alert("E2", "B1", EAlertStatus.DIAGNOSTIC_INITIATED, ERecommendationStatus.Undefined),
                disabled,
                noDiagnostic,
            }, "B1");
            // E1's alert time goes back 29 days and its ModifiedTime two days.
            Age(host, "E1", "AlertTimeStamp", 29);
            Age(host, "E1", "ModifiedTime", 2);

            // Recently processed leaves out the aged E1 and the Undefined E2. Last-denied finds
            // nothing, since its only Denied alert is aged. The HB list leaves out E1 and the
            // disabled E3, and the dashboard returns E3 alone.
            Assert.Equal(new[] { "E3", "E4" }, host.Store.GetRecentlyProcessedAlerts().Select(a => a.EventId));
            Assert.Empty(host.Store.GetLastDeniedAlertDetails());
            Assert.Equal(new[] { "E2", "E4" }, host.Store.GetAlertInformationforHB().Select(a => a.EventId));
            Assert.Equal("E3", Assert.Single(host.Store.GetAlertsForSupportDashboard()).EventId);
        }

        [Fact]
        public async Task LastUpdatedBatchIsTheBatchOfTheNewestRecommendedAlert()
        {
            using var host = new PluginHost();
            // E1 in B1 is modified a day in the future and its recommendation is dated 29 days
            // back; E2 in B2 was modified a day ago and E4 in B3 two days ago.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1", EAlertStatus.ProactiveAlertReceived) }, "B1");
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E2", "B2", EAlertStatus.RecommendationAvailable), Alert("E3", "B2", EAlertStatus.Processed) }, "B2");
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E4", "B3", EAlertStatus.RecommendationAvailable) }, "B3");
            Age(host, "E1", "ModifiedTime", -1);
            host.Sql("UPDATE AlertRecommendations SET RecommendationDateTime = @time WHERE Id = (SELECT Id FROM AlertDetails WHERE EventId = 'E1')", ("@time", DateTime.Now.AddDays(-29).ToUnixTimeStamp()));
            Age(host, "E2", "ModifiedTime", 1);
            Age(host, "E4", "ModifiedTime", 2);

            // B2 is picked over B3 because its RecommendationAvailable alert is more recent. E1's
            // batch is not picked, though E1 has the latest ModifiedTime. Every alert of B2 comes
            // back, the Processed E3 included.
            Assert.Equal(new[] { "E2", "E3" }, (await host.Store.GetAlertsOfLastUpdatedBatchWithRecommendationAsync()).Select(a => a.EventId));
        }

        [Fact]
        public async Task HardwareStatusFromSkippableAlertsLeavesOutPrebootAlerts()
        {
            using var host = new PluginHost();
            // Both alerts are skippable with a Completed recommendation, but E1 comes from Preboot
            // and E2 has no commodity, so neither lifts the status above Healthy.
            AlertDetails noCommodity = Alert("E2", "B1", recommendation: ERecommendationStatus.Completed, showSkip: true);
            noCommodity.Commodity = "";
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1", recommendation: ERecommendationStatus.Completed, source: EEventSource.Preboot, showSkip: true), noCommodity }, "B1");

            Assert.Equal(Tuple.Create(EHardwareStatus.Healthy, false, false), host.Store.GetHardWareStatusAndAlertType());
        }

        [Fact]
        public async Task HardwareStatusWithoutActiveAlertsComesFromSkippableAlerts()
        {
            using var host = new PluginHost();
            // E1 has a Completed recommendation and E2 from SARemediation is skippable. The status
            // is Warning with both flags false, and the skip check stays false.
            await host.Store.SaveAlertDetailsAsync(new[] { Alert("E1", "B1", recommendation: ERecommendationStatus.Completed), Alert("E2", "B1", source: EEventSource.SARemediation, showSkip: true) }, "B1");
            Assert.Equal(Tuple.Create(EHardwareStatus.Warning, false, false), host.Store.GetHardWareStatusAndAlertType());
            Assert.False(host.Store.IsShowSkip());

            // A skippable alert whose commodity is written "BATTERY" sets the third flag, just as
            // "Battery" did earlier.
            AlertDetails battery = Alert("E3", "B2", EAlertStatus.Suppressed, showSkip: true);
            battery.Commodity = "BATTERY";
            await host.Store.SaveAlertDetailsAsync(new[] { battery }, "B2");
            Assert.Equal(Tuple.Create(EHardwareStatus.Warning, false, true), host.Store.GetHardWareStatusAndAlertType());

            // Once E1 and E2 are 29 days old, the manual-case and skip checks turn true. Moving
            // B2's alert to SkippedSuccess then turns the skip check off again.
            Age(host, "E1", "ModifiedTime", 29);
            Age(host, "E2", "ModifiedTime", 29);
            Assert.True(host.Store.ShowManualCase());
            Assert.True(host.Store.IsShowSkip());
            await host.Store.UpdateAlertStatusAsync("B2", EAlertStatus.SkippedSuccess);
            Assert.False(host.Store.IsShowSkip());
        }

        [Fact]
        public async Task CasesAreUpsertedByIdAndTheUniqueCaseIsTheNewestLinkedOne()
        {
            using var host = new PluginHost();
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // C1 is saved twice; the second save replaces it by id, leaving two cases with C1 at
            // Working.
            await host.Store.SaveCaseDetailsAsync(new List<CaseDetails> { new CaseDetails { CaseId = "C1", CreatedOn = "2024-01-02", Status = "Open" }, new CaseDetails { CaseId = "C2", CreatedOn = today } });
            await host.Store.SaveCaseDetailsAsync(new List<CaseDetails> { new CaseDetails { CaseId = "C1", CreatedOn = "2024-01-03", Status = "Working" } });

            Assert.Equal(2, host.Store.GetCaseDetails().Count);
            Assert.Equal("Working", host.Store.GetCaseDetailsByCaseId("C1").Status);
            // An unknown id gives null, and with no alert linking to any case the unique read is
            // empty.
            Assert.Null(host.Store.GetCaseDetailsByCaseId("C3"));
            Assert.Empty(await host.Store.GetUniqueCaseDetailsAsync());

            AlertDetails first = Alert("E1", "B1", EAlertStatus.CaseCreated);
            first.CaseId = "C1";
            AlertDetails second = Alert("E2", "B1", EAlertStatus.CaseCreated);
            second.CaseId = "C2";
            await host.Store.SaveAlertDetailsAsync(new[] { first, second }, "B1");
            // With alerts linking both C1 and C2, the unique read returns C2, the case created
            // today.
            Assert.Equal("C2", Assert.Single(await host.Store.GetUniqueCaseDetailsAsync()).CaseId);

            // C1, with its old date, becomes ClosedLocal, while C2, created today, keeps its null
            // status.
            await host.Store.UpdateLastSevenDaysCaseDetailsAsync();
            Assert.Equal(new[] { "ClosedLocal", null }, host.Store.GetCaseDetails().Select(c => c.Status));

            // A date that does not parse fails the whole save: nothing stored, no event.
            Assert.False(await host.Store.SaveCaseDetailsAsync(new List<CaseDetails> { new CaseDetails { CaseId = "C3" }, new CaseDetails { CaseId = "C4", CreatedOn = "not a date" } }));
            Assert.Equal(2, host.Store.GetCaseDetails().Count);
            Assert.Equal(2, host.Raised(ECentralDataStoreEvents.CaseIdUpdated).Count);
        }
    }
}
