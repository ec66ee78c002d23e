/*
 * Exercises the warranty, entitlement list, asset, Connect, busy-state and scheduled-scan parts of
 * the data store through a started PluginHost. The shared helpers build WarrantyDetails with fixed
 * dates. WarrantyEvents collects, in raise order, the WarrantyChangeDetails carried in the Tag of
 * each WarrantyChanged event, so tests can count events and index into them. Most tests save
 * through the store and read back through both the sync and async getters. They then use raw SQL
 * to check row counts or that a column does not hold plain text.
 */
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// Warranty (J19), warranty list (J20), asset details (J21), Connect details (J22), app and
    /// service busy state (J23) and scheduled scans (J24), through the plug-in as it is started.
    /// </summary>
    public class WarrantyStateJobsTests
    {
        /// <summary>
        /// A fixed start date, including a time of day, so read-back comparisons are exact.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1, 8, 30, 0);

        /// <summary>
        /// Always January 1 two years after the current year, so the expiry lies in the future
        /// whenever the tests run.
        /// </summary>
        private static readonly DateTime Expiry = new DateTime(DateTime.Now.Year + 2, 1, 1);

        /// <summary>
        /// Builds an overall warranty. Only status, expiry and elevation vary between calls, and
        /// the expiry defaults to Expiry.
        /// </summary>
        private static WarrantyDetails Warranty(EWarrantyStatus status = EWarrantyStatus.Active, DateTime? expiry = null, bool isElevated = false)
        {
            return new WarrantyDetails { Status = status, StartDate = Start, ExpiryDate = expiry ?? Expiry, DisplayName = "Basic", BUId = "11", SubscriptionEnabled = true, IsElevated = isElevated };
        }

        /// <summary>
        /// Builds one entitlement for the list, told apart from others by its service level code.
        /// </summary>
        private static WarrantyDetails Entitlement(string code, DateTime start, DateTime expiry)
        {
            return new WarrantyDetails { ServiceLevelCode = code, StatusDescription = "Active", Status = EWarrantyStatus.Active, StartDate = start, ExpiryDate = expiry, DisplayName = "Premium", RegionId = "EU", BUId = "7" };
        }

        /// <summary>
        /// Casts each event's Tag to WarrantyChangeDetails; a Tag of another type would throw
        /// InvalidCastException here.
        /// </summary>
        private static List<WarrantyChangeDetails> WarrantyEvents(PluginHost host)
        {
            return host.Raised(ECentralDataStoreEvents.WarrantyChanged).Select(e => (WarrantyChangeDetails)e.Tag).ToList();
        }

        [Fact]
        public async Task WarrantyIsSavedEncryptedReadBackAndAChangeRaisesTheEvent()
        {
            using var host = new PluginHost();
            WarrantyDetails none = host.Store.GetWarranty();
            // With nothing saved, GetWarranty still returns an object with Unknown status,
            // MinValue dates and an empty BUId.
            Assert.Equal((EWarrantyStatus.Unknown, DateTime.MinValue, DateTime.MinValue, ""), (none.Status, none.StartDate, none.ExpiryDate, none.BUId));
            // GetActualWarranty, in contrast, returns null while no row exists.
            Assert.Null(host.Store.GetActualWarranty());

            Assert.True(host.Store.SaveWarranty(Warranty()));

            WarrantyChangeDetails first = Assert.Single(WarrantyEvents(host));
            // The first save has no stored warranty to compare with, yet it raises one event, with
            // NewWarranty null and no entitlement flag.
            Assert.Null(first.NewWarranty);
            Assert.False(first.IsExclusiveEntitlementChanged);
            WarrantyDetails saved = host.Store.GetActualWarranty();
            Assert.Equal((EWarrantyStatus.Active, Start, Expiry, "Basic", "11", true), (saved.Status, saved.StartDate, saved.ExpiryDate, saved.DisplayName, saved.BUId, saved.SubscriptionEnabled));
            // A first save leaves LastUpdatedDate at the date converted from Unix time 0.
            Assert.Equal(0L.ConvertToSystemDateTimeFromUnixTimeStamp(), saved.LastUpdatedDate);
            // Neither the start date as a Unix timestamp nor the status text appears in the raw
            // row, so these columns are not stored plain.
            Assert.NotEqual(Start.ToUnixTimeStamp().ToString(), host.Sql("SELECT StartDate FROM WarrantyDetails"));
            Assert.NotEqual("Active", host.Sql("SELECT Status FROM WarrantyDetails"));

            DateTime later = Expiry.AddYears(1);
            // A later expiry counts as a change. The second event carries the new warranty and the
            // old status as text.
            Assert.True(await host.Store.SaveWarrantyAsync(Warranty(expiry: later)));

            WarrantyChangeDetails change = WarrantyEvents(host)[1];
            Assert.Equal(later, change.NewWarranty.ExpiryDate);
            Assert.Equal("Active", change.ExistingWarrantyStatus);
            WarrantyDetails updated = await host.Store.GetWarrantyAsync();
            Assert.Equal(later, updated.ExpiryDate);
            // A save that changes the dates sets LastUpdatedDate to about now.
            Assert.InRange(updated.LastUpdatedDate, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(later, (await host.Store.GetActualWarrantyAsync()).ExpiryDate);
            // Saving updates the single row in place.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM WarrantyDetails"));
        }

        [Fact]
        public async Task WarrantyListIsReplacedAndANewOrChangedExclusiveEntitlementRaisesTheEvent()
        {
            using var host = new PluginHost();
            DateTime start = new DateTime(2024, 3, 1);
            DateTime expiry = DateTime.Now.Date.AddYears(1);

            // A new, unexpired entitlement counts as an exclusive entitlement change.
            Assert.True(host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("EXCL", start, expiry) }));

            WarrantyChangeDetails added = Assert.Single(WarrantyEvents(host));
            Assert.True(added.IsExclusiveEntitlementChanged);
            // The event lists the newly added entries.
            Assert.Equal("EXCL", Assert.Single(added.NewWarrantyList).ServiceLevelCode);
            WarrantyDetails read = Assert.Single(host.Store.GetWarrantyList());
            Assert.Equal(("EXCL", "Active", EWarrantyStatus.Active, start, expiry, "Premium", "EU", "7"),
                (read.ServiceLevelCode, read.StatusDescription, read.Status, read.StartDate, read.ExpiryDate, read.DisplayName, read.RegionId, read.BUId));

            // The code differs only in case and the start date moved a month. It is matched to the
            // stored entry as a change, so the event is flagged but NewWarrantyList stays null.
            Assert.True(await host.Store.SaveWarrantyListAsync(new List<WarrantyDetails> { Entitlement("excl", start.AddMonths(1), expiry) }));

            WarrantyChangeDetails changed = WarrantyEvents(host)[1];
            Assert.True(changed.IsExclusiveEntitlementChanged);
            Assert.Null(changed.NewWarrantyList);
            // The list is replaced, not appended, so one row remains, holding the new start date.
            Assert.Equal(start.AddMonths(1), Assert.Single(await host.Store.GetWarrantyListAsync()).StartDate);

            // A new code is an added entitlement even beside a stored one of another code.
            Assert.True(host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("excl", start.AddMonths(1), expiry), Entitlement("PLUS", start, expiry) }));

            // This save raises a third event.
            Assert.Equal(3, WarrantyEvents(host).Count);
            // The event lists the whole new list of two entries, not just the added one.
            Assert.Equal(2, WarrantyEvents(host)[2].NewWarrantyList.Count);
        }

        [Fact]
        public async Task AssetDetailsAreSavedAndReadBack()
        {
            using var host = new PluginHost();
            // Before any save the returned AssetDetails already has a non-null RetailInfo.
            Assert.NotNull((await host.Store.GetAssetDetailsAsync()).RetailInfo);
            DateTime shipped = new DateTime(2023, 5, 1, 10, 15, 30);

            Assert.True(await host.Store.SaveAssetDetailsAsync(new AssetDetails { CompanyNumber = "1", LocalChannel = "2", ProductLOB = "L", ShippedDate = shipped, ProductLineDescription = "P", RetailInfo = new RetailInfo { RetailTag = true, RetailTagRegistration = false } }));

            AssetDetails read = await host.Store.GetAssetDetailsAsync();
            // A shipped date with seconds and both retail flags must round-trip exactly.
            Assert.Equal(("1", "2", "L", shipped, "P", true, false),
                (read.CompanyNumber, read.LocalChannel, read.ProductLOB, read.ShippedDate, read.ProductLineDescription, read.RetailInfo.RetailTag, read.RetailInfo.RetailTagRegistration));
        }

        [Fact]
        public async Task ConnectDetailsAreSavedAndReadBack()
        {
            using var host = new PluginHost();
            DateTime connected = new DateTime(2024, 6, 1, 12, 0, 5);
            DateTime toolKit = new DateTime(2024, 6, 2, 9, 0, 0);

            Assert.True(await host.Store.SaveTorritixConnectDetailsAsync(new TorritixConnectDetails { Passcode = "123", TorritixConnectTimeStamp = connected, TorritixConnectStatus = true, ToolKitTimeStamp = toolKit, FileUploadStatus = true }));

            TorritixConnectDetails read = await host.Store.GetTorritixConnectDetailsAsync();
            // Type reads back as "TorritixConnect" even though the save did not set it.
            Assert.Equal(("123", connected, true, toolKit, true, "TorritixConnect"),
                (read.Passcode, read.TorritixConnectTimeStamp, read.TorritixConnectStatus, read.ToolKitTimeStamp, read.FileUploadStatus, read.Type));
        }

        [Fact]
        public async Task AppStateMakesTheUIBusyUntilItIsRemoved()
        {
            using var host = new PluginHost();
            Assert.False(host.Store.IsUIBusy());

            // A single UI-busy state owned by App with a MANUAL context.
            Assert.True(await host.Store.SaveCurrentAppStateAsync(new StateInfo { IsUIBusy = true, OperationType = EOperationType.None, CurrentOwner = EScanSource.App, Context = ELaunchContext.MANUAL }));

            StateInfo state = Assert.Single(await host.Store.GetCurrentAppStateAsync());
            Assert.Equal((true, false, EScanSource.App, ELaunchContext.MANUAL), (state.IsUIBusy, state.IsServiceBusy, state.CurrentOwner, state.Context));
            Assert.True(host.Store.IsUIBusy());
            // Only the UI flag was set, so the service is not busy.
            Assert.False(await host.Store.IsServiceBusyAsync());

            // Removal matches on operation type and owner, and clears the state saved above.
            Assert.True(await host.Store.RemoveCurrentAppStateAsync(EOperationType.None, EScanSource.App));

            Assert.False(host.Store.IsUIBusy());
            // GetCurrentAppState returns an empty list, not null, once nothing is stored.
            Assert.Empty(host.Store.GetCurrentAppState());
        }

        [Fact]
        public async Task ScheduledScanIsSavedReadBackAndDeleted()
        {
            using var host = new PluginHost();

            Assert.True(await host.Store.SaveScheduleScanDetailsAsync(new List<ScheduleScan> { new ScheduleScan { ScanName = "Driver", IsAutoScanEnabled = true, FrequencyType = "Weekly", FrequencyPeriod = 1, FrequencyTime = 10, StartTime = "01:00", EndTime = "22:00" } }));

            // A schedule saved without times gets the defaults of its map.
            Assert.True(host.Store.SaveScheduleScanDetails(new List<ScheduleScan> { new ScheduleScan { ScanName = "HardwareScan", FrequencyType = "Daily" } }));

            List<ScheduleScan> schedules = await host.Store.GetScheduleScanDetailsAsync();
            // The test expects schedules in save order, with LastScanRunTimeUnixFormat still 0
            // because no run time has been recorded.
            ScheduleScan read = schedules[0];
            Assert.Equal(("Driver", true, "Weekly", 1, 10, "01:00", "22:00", 0L),
                (read.ScanName, read.IsAutoScanEnabled, read.FrequencyType, read.FrequencyPeriod, read.FrequencyTime, read.StartTime, read.EndTime, read.LastScanRunTimeUnixFormat));
            // The schedule saved without times reads back with StartTime "00:00" and EndTime
            // "23:00".
            Assert.Equal(("HardwareScan", "00:00", "23:00"), (schedules[1].ScanName, schedules[1].StartTime, schedules[1].EndTime));

            Assert.True(await host.Store.DeleteScheduleScanDetailsAsync());
            // Delete leaves no schedules; GetScheduledScanDetails is a second getter over the same
            // rows.
            Assert.Empty(host.Store.GetScheduledScanDetails());
        }

        [Fact]
        public void LastScheduleScanRunTimeIsKeptOnEveryScanAndReadBack()
        {
            using var host = new PluginHost();
            host.Store.SaveScheduleScanDetails(new List<ScheduleScan> { new ScheduleScan { ScanName = "Driver" }, new ScheduleScan { ScanName = "Hardware" } });

            // The call takes no scan name, so one timestamp is written to every saved schedule.
            Assert.True(host.Store.UpdateLastScheduleScanRunTime(1700000000));

            Assert.All(host.Store.GetScheduledScanDetails(), scan => Assert.Equal(1700000000L, scan.LastScanRunTimeUnixFormat));
        }

        [Fact]
        public void WarrantyEventFollowsDatesAndStatusAndLastUpdatedFollowsDatesAndName()
        {
            using var host = new PluginHost();
            host.Store.SaveWarranty(Warranty());
            DateTime never = 0L.ConvertToSystemDateTimeFromUnixTimeStamp();

            // Saving an identical warranty raises no second event, and LastUpdatedDate stays at
            // the Unix-0 date.
            host.Store.SaveWarranty(Warranty());
            Assert.Single(WarrantyEvents(host));
            Assert.Equal(never, host.Store.GetWarranty().LastUpdatedDate);

            // A status change alone raises an event that carries the old status text.
            host.Store.SaveWarranty(Warranty(EWarrantyStatus.ProPlus));
            WarrantyChangeDetails statusChange = WarrantyEvents(host)[1];
            Assert.Equal((EWarrantyStatus.ProPlus, "Active"), (statusChange.NewWarranty.Status, statusChange.ExistingWarrantyStatus));
            // LastUpdatedDate does not move for a status-only change, because it follows the dates
            // and the display name.
            Assert.Equal(never, host.Store.GetWarranty().LastUpdatedDate);

            // An unknown status on either side is saved but raises nothing.
            host.Store.SaveWarranty(Warranty(EWarrantyStatus.Unknown, Expiry.AddDays(1)));
            host.Store.SaveWarranty(Warranty(EWarrantyStatus.Active, Expiry.AddDays(2)));
            // The event count stays at 2: the first save brings an Unknown status and the second
            // compares against that stored Unknown.
            Assert.Equal(2, WarrantyEvents(host).Count);
            WarrantyDetails stored = host.Store.GetWarranty();
            Assert.Equal((EWarrantyStatus.Active, Expiry.AddDays(2)), (stored.Status, stored.ExpiryDate));
            // Both saves changed the expiry, so the last one was stored and LastUpdatedDate moved
            // to about now.
            Assert.InRange(stored.LastUpdatedDate, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ElevatedAccountWithValidWarrantyIsStoredActiveOnCreateAndOnUpdateOnlyOnRequest()
        {
            using var host = new PluginHost();
            // On create, an elevated account with a ProPlus warranty that has not expired is
            // stored as Active.
            host.Store.SaveWarranty(Warranty(EWarrantyStatus.ProPlus, isElevated: true));
            Assert.Equal((EWarrantyStatus.Active, true), (host.Store.GetWarranty().Status, host.Store.GetWarranty().IsElevated));

            host.Store.SaveWarranty(Warranty(EWarrantyStatus.ProPlus));
            // An update without the flag keeps ProPlus as given, and IsElevated stays true from
            // the stored row even though the input is false.
            Assert.Equal((EWarrantyStatus.ProPlus, true), (host.Store.GetWarranty().Status, host.Store.GetWarranty().IsElevated));

            // The second argument true asks for the elevation rule on update, turning ProPlus into
            // Active again.
            host.Store.SaveWarranty(Warranty(EWarrantyStatus.ProPlus, isElevated: true), true);
            Assert.Equal(EWarrantyStatus.Active, host.Store.GetWarranty().Status);

            // An expiry of yesterday is not valid, so ProPlus is kept even with the rule
            // requested.
            host.Store.SaveWarranty(Warranty(EWarrantyStatus.ProPlus, DateTime.Now.Date.AddDays(-1), isElevated: true), true);
            Assert.Equal(EWarrantyStatus.ProPlus, host.Store.GetWarranty().Status);
        }

        [Fact]
        public void EncryptedWarrantiesAreReadBackAfterARestart()
        {
            using var host = new PluginHost();
            host.Store.SaveWarranty(Warranty());
            host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("EXCL", Start, Expiry) });

            // The encrypted rows written before the restart must still decrypt, which depends on
            // the key being reused.
            host.Restart();

            Assert.Equal((Start, Expiry, "Basic"), (host.Store.GetWarranty().StartDate, host.Store.GetWarranty().ExpiryDate, host.Store.GetWarranty().DisplayName));
            Assert.Equal(Expiry, Assert.Single(host.Store.GetWarrantyList()).ExpiryDate);
        }

        [Fact]
        public async Task MissingInputIsRefusedAndLeavesTheStoredRowsAlone()
        {
            using var host = new PluginHost();
            host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("EXCL", Start, Expiry) });
            host.Store.SaveScheduleScanDetails(new List<ScheduleScan> { new ScheduleScan { ScanName = "Driver" } });

            Assert.False(host.Store.SaveWarranty(null));
            Assert.False(host.Store.SaveWarrantyList(null));
            // An empty list is refused just like null.
            Assert.False(await host.Store.SaveWarrantyListAsync(new List<WarrantyDetails>()));
            Assert.False(host.Store.SaveCurrentAppState(null));
            Assert.False(host.Store.SaveScheduleScanDetails(null));

            // No refused call wrote anything: the warranty is still absent, and the list, the
            // state and the schedules keep what was saved before.
            Assert.Null(host.Store.GetActualWarranty());
            Assert.Single(host.Store.GetWarrantyList());
            Assert.Empty(host.Store.GetCurrentAppState());
            Assert.Single(host.Store.GetScheduledScanDetails());
        }

        [Fact]
        public void WarrantyListRaisesNothingForAnExpiredOrUnchangedEntitlement()
        {
            using var host = new PluginHost();
            DateTime expiry = DateTime.Now.Date.AddYears(1);

            // An expired entitlement is saved but raises no event.
            host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("EXCL", Start, DateTime.Now.Date.AddDays(-1)) });
            Assert.Empty(WarrantyEvents(host));
            Assert.Single(host.Store.GetWarrantyList());

            host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("EXCL", Start, expiry) });
            host.Store.SaveWarrantyList(new List<WarrantyDetails> { Entitlement("EXCL", Start, expiry) });
            // Of two identical saves only the first, which changes the expiry, raises an event.
            Assert.Single(WarrantyEvents(host));
        }

        [Fact]
        public async Task AssetUpdateKeepsOneRowAndStoresNoRetailInfoAsFalse()
        {
            using var host = new PluginHost();
            host.Store.SaveDeviceAssetDetails(new AssetDetails { CompanyNumber = "1", ShippedDate = new DateTime(2023, 5, 1), RetailInfo = new RetailInfo { RetailTag = true, RetailTagRegistration = true } });

            // This input has no RetailInfo and a shipped date of MinValue plus five hours.
            Assert.True(host.Store.SaveDeviceAssetDetails(new AssetDetails { CompanyNumber = "9", ShippedDate = DateTime.MinValue.AddHours(5) }));

            AssetDetails read = await host.Store.GetAssetDetailsAsync();
            // The missing RetailInfo is stored as false for both flags, overwriting the earlier
            // true values, and the shipped date reads back as MinValue.
            Assert.Equal(("9", DateTime.MinValue, false, false), (read.CompanyNumber, read.ShippedDate, read.RetailInfo.RetailTag, read.RetailInfo.RetailTagRegistration));
            // The second save updates the one row instead of adding one.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM AssetDetails"));
        }

        [Fact]
        public void ConnectUpdateKeepsStoredValuesForUnsetInputButAlwaysTakesTheUploadStatus()
        {
            using var host = new PluginHost();
            DateTime connected = new DateTime(2024, 6, 1, 12, 0, 5);
            host.Store.SaveTorritixConnectDetails(new TorritixConnectDetails { Passcode = "123", TorritixConnectTimeStamp = connected, TorritixConnectStatus = true, FileUploadStatus = true, Type = "Kit" });
            DateTime toolKit = new DateTime(2024, 6, 2, 9, 0, 0);

            // An empty passcode, a MinValue timestamp and a null status keep the stored values,
            // while the null FileUploadStatus overwrites the stored true.
            Assert.True(host.Store.SaveTorritixConnectDetails(new TorritixConnectDetails { Passcode = "", TorritixConnectTimeStamp = DateTime.MinValue, TorritixConnectStatus = null, ToolKitTimeStamp = toolKit, FileUploadStatus = null }));

            TorritixConnectDetails read = host.Store.GetTorritixConnectDetails();
            Assert.Equal(("123", connected, true, toolKit, (bool?)null, "Kit"),
                (read.Passcode, read.TorritixConnectTimeStamp, read.TorritixConnectStatus, read.ToolKitTimeStamp, read.FileUploadStatus, read.Type));

            // ToolKitTimeStamp is left unset, so the stored one is kept; Type "Kit" from the first
            // save also persists.
            host.Store.SaveTorritixConnectDetails(new TorritixConnectDetails { TorritixConnectTimeStamp = connected.AddDays(1), TorritixConnectStatus = false });
            read = host.Store.GetTorritixConnectDetails();
            Assert.Equal((connected.AddDays(1), false, toolKit), (read.TorritixConnectTimeStamp, read.TorritixConnectStatus, read.ToolKitTimeStamp));
            // Every update works on a single row.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM TorritixConnectDetails"));
        }

        [Fact]
        public async Task BusyStateIsRemovedByOwnerAndOperationByContextOrAllAndTheUIReportsBusyOnlyWhenConnected()
        {
            using var host = new PluginHost();
            host.Store.SaveCurrentAppState(new StateInfo { IsUIBusy = true, CurrentOwner = EScanSource.App, Context = ELaunchContext.MANUAL });
            host.Store.SaveCurrentAppState(new StateInfo { IsServiceBusy = true, CurrentOwner = EScanSource.User, Context = ELaunchContext.Default });
            host.Store.SaveCurrentAppState(new StateInfo { IsServiceBusy = true, CurrentOwner = EScanSource.Schedule, Context = ELaunchContext.SCHEDULED });
            // Two of the three states are service-busy, so the service reports busy.
            Assert.True(host.Store.IsServiceBusy());
            // The App state is UI-busy, but IsUIConnected is not yet true, so the UI is not
            // reported busy.
            Assert.False(await host.Store.IsUIBusyAsync());
            host.Store.SaveAppSettingValue(EAppSetting.IsUIConnected, "true");
            // Once IsUIConnected is stored as "true", the App state makes the UI report busy.
            Assert.True(await host.Store.IsUIBusyAsync());

            // No state is owned by Remote. The removal still returns true and removes nothing.
            Assert.True(host.Store.RemoveCurrentAppState(EOperationType.None, EScanSource.Remote));
            Assert.Equal(3, host.Store.GetCurrentAppState().Count);

            // A launch context other than None removes by context, whatever the scan source.
            Assert.True(await host.Store.RemoveCurrentStateOnAppCloseAsync(false, EScanSource.App, ELaunchContext.SCHEDULED));
            Assert.Equal(new[] { EScanSource.App, EScanSource.User }, host.Store.GetCurrentAppState().Select(s => s.CurrentOwner));

            // With the context None, the App state is removed by its owner, leaving only the User
            // state.
            Assert.True(await host.Store.RemoveCurrentStateOnAppCloseAsync(false, EScanSource.App, ELaunchContext.None));
            Assert.Equal(EScanSource.User, Assert.Single(host.Store.GetCurrentAppState()).CurrentOwner);
            // With the App state gone, the UI is not busy even though it is connected.
            Assert.False(await host.Store.IsUIBusyAsync());

            // Passing true removes every state regardless of owner, so the service is no longer
            // busy.
            Assert.True(await host.Store.RemoveCurrentStateOnAppCloseAsync(true));
            Assert.False(host.Store.IsServiceBusy());
        }

        [Fact]
        public void ScheduledScanIsUpdatedByNameAndDeleteOrUpdateOfNothingSucceeds()
        {
            using var host = new PluginHost();
            // Deleting and stamping run times on an empty schedule table both return true.
            Assert.True(host.Store.DeleteScheduleScanDetails());
            Assert.True(host.Store.UpdateLastScheduleScanRunTime(1700000000));
            host.Store.SaveScheduleScanDetails(new List<ScheduleScan> { new ScheduleScan { ScanName = "Driver", FrequencyType = "Daily" } });

            // Two entries with the same name end as one row. The later entry wins and replaces the
            // stored Daily schedule.
            host.Store.SaveScheduleScanDetails(new List<ScheduleScan> { new ScheduleScan { ScanName = "Driver", FrequencyType = "Weekly" }, new ScheduleScan { ScanName = "Driver", FrequencyType = "Monthly" } });

            Assert.Equal("Monthly", Assert.Single(host.Store.GetScheduledScanDetails()).FrequencyType);
        }
    }
}
