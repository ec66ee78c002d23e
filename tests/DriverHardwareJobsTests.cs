/*
 * Drives the driver-update and hardware-diagnostic side of the store end to end. Each test builds
 * a fresh PluginHost, saves scans, scan details, install progress or diagnostic results through
 * the store, and then checks the readers. Some tests first rewrite timestamps, status or scan type
 * with raw SQL. The helpers Scan, ScanWithDriver, Diag and Detail build inputs with fixed defaults
 * (MANUAL launch context, session S1, script result Passed, test name T), so most tests vary only
 * status, time, source or duration. Many readers depend on the ModifiedTime stamped at save, which
 * is why tests backdate rows to push them across the 30-minute, day-range and reader-window
 * boundaries.
 */
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// Driver scans, scan results, installs, restore points and inventory (J34-J37), hardware
    /// diagnostics and their test history (J38-J39), through the plug-in as it is joined at start.
    /// </summary>
    public class DriverHardwareJobsTests
    {
        /// <summary>
        /// Two random GUIDs are enough to tell Requires, RequiredBy and Roots apart. Being static,
        /// they stay the same for every test in the class.
        /// </summary>
        private static readonly Guid G1 = Guid.NewGuid();
        private static readonly Guid G2 = Guid.NewGuid();

        [Fact]
        public async Task J34DriverScanAndDetailsAreSavedAndReadBack()
        {
            using var host = new PluginHost();
            // The start is set two minutes back so that the ModifiedTime stamped at save can be
            // range-checked between start and now.
            long start = DateTime.Now.ToUnixTimeStamp() - 120;
            // The 2 is AvailableDriversForUpdate, which is read back in the tuple below.
            Assert.True(await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Completed, start, "S1", 2)));
            Assert.True(await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails>
            {
                new DriverScanDetails { DriverId = "D1", DriverTitle = "Audio", DriverImportanceLevel = "Urgent", Dependencies = new UpdateDependency { Requires = new List<Guid> { G1 }, RequiredBy = new List<Guid>(), Roots = new List<Guid> { G2 } } }
            }));

            var last = host.Store.GetLastDriverScanInfoDetails();
            // The tuple compares five fields at once. LaunchContext is MANUAL because the Scan
            // helper always sets it.
            Assert.Equal((EScanSource.Manual, EDriverScanStatus.Completed, ELaunchContext.MANUAL, 2, "S1"), (last.ScanType, last.Status, last.LaunchContext, last.AvailableDriversForUpdate, last.SessionId));
            Assert.InRange(last.ModifiedTime, start, DateTime.Now.ToUnixTimeStamp());
            // With one Completed scan stored, the sync, async and complete-scan readers all have
            // to return the same scan.
            Assert.Equal(last.ID, (await host.Store.GetLastDriverScanInfoDetailsAsync()).ID);
            Assert.Equal(last.ID, (await host.Store.GetLastDriverScanCompleteDetailsAsync()).ID);
            var scan = Assert.Single(host.Store.GetDriverDetails());
            Assert.Equal((last.ID, start, EScanSource.Manual, EDriverScanStatus.Completed, ELaunchContext.MANUAL), (scan.ID, scan.StartTime, scan.ScanType, scan.Status, scan.LaunchContext));
            // EndTime is expected to match ModifiedTime to within one second, which allows for a
            // second boundary falling between the two values.
            Assert.InRange(scan.EndTime, last.ModifiedTime - 1, last.ModifiedTime + 1);
            Assert.Equal(last.ID, Assert.Single(await host.Store.GetDriverDetailsAsync()).ID);

            var detail = Assert.Single(host.Store.GetDriverScanDetails());
            // ReclassifiedDriverImportance was not set, so it is expected to take
            // DriverImportanceLevel ("Urgent"). The detail also links back to its scan's session.
            Assert.Equal(("D1", "Audio", "Urgent", "Urgent", "S1"), (detail.DriverId, detail.DriverTitle, detail.DriverImportanceLevel, detail.ReclassifiedDriverImportance, detail.DriverScan.SessionId));
            Assert.Equal(detail.RecordID, Assert.Single(await host.Store.GetDriverScanDetailsAsync()).RecordID);
            // Dependencies are looked up by the RecordID that the store assigned to the detail on
            // save.
            var dependency = await host.Store.GetDriverDependencyAsync(detail.RecordID);
            Assert.Equal(new[] { G1 }, dependency.Requires);
            Assert.Empty(dependency.RequiredBy);
            Assert.Equal(new[] { G2 }, dependency.Roots);

            // A scan completed moments ago means no new scan is required.
            Assert.False(await host.Store.IsDriverScanRequiredAsync());
            // Only "Success" scans are averaged (JOBS O-1), so the default of 3 minutes stands.
            Assert.Equal(3, host.Store.GetDriverScanEstimatedTime());
            Assert.Equal(3, await host.Store.GetDriverScanEstimatedTimeAsync());
        }

        [Fact]
        public async Task J35DriverResultsForTheUserInterface()
        {
            using var host = new PluginHost();
            // One Success scan with three drivers: D1 reclassified to Urgent, D2 flagged as
            // causing blue screens, and D3 plain. D3 is then installed.
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success));
            await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails>
            {
                new DriverScanDetails { DriverId = "D1", DriverImportanceLevel = "Optional", ReclassifiedDriverImportance = "Urgent", Dependencies = new UpdateDependency { Requires = new List<Guid> { G1 }, RequiredBy = new List<Guid> { G2 }, Roots = new List<Guid>() } },
                new DriverScanDetails { DriverId = "D2", IsBSodCausing = true },
                new DriverScanDetails { DriverId = "D3" }
            });
            // D3's RecordID exists only after the save, so it is read back before the install is
            // recorded.
            long d3 = host.Store.GetDriverScanDetails().Single(d => d.DriverId == "D3").RecordID;
            // Sequence 0 writes no restore point. The install only marks D3 as installed.
            await host.Store.SaveDriverInstallDetailsAsync(new List<FileProgress> { new FileProgress { RecordID = d3, Status = EDriverInstallationStatus.Installed } }, 0, "S1", EScanSource.Manual, ELaunchContext.MANUAL);

            var lastScan = await host.Store.GetLastScanDriverDetailsAsync();
            // Only D1 is left: D2 drops out as blue-screen causing, and D3 as installed.
            Assert.Equal(new[] { "D1" }, lastScan.Select(d => d.DriverId));
            // The reclassified "Urgent" replaces the original "Optional" in DriverImportanceLevel.
            // Scan type and launch context come through the DriverScan link.
            Assert.Equal(("Urgent", EScanSource.Manual, ELaunchContext.MANUAL), (lastScan[0].DriverImportanceLevel, lastScan[0].DriverScan.ScanType, lastScan[0].DriverScan.LaunchContext));
            Assert.Equal(new[] { G1 }, lastScan[0].Dependencies.Requires);
            // The all-scans reader keeps the installed D3 but still drops D2, which causes blue
            // screens.
            Assert.Equal(new[] { "D1", "D3" }, (await host.Store.GetAllScanDriverDetailsAsync()).Select(d => d.DriverId));
            Assert.Equal(new[] { "D1" }, (await host.Store.GetLastScanDriverDetailsByScanTypeAsync(EScanSource.Manual)).Select(d => d.DriverId));
            // No Schedule scan exists, so the reader for that source returns an empty list.
            Assert.Empty(await host.Store.GetLastScanDriverDetailsByScanTypeAsync(EScanSource.Schedule));
            // This reader serves Completed scans (see the status test below), and this test saved
            // only a Success scan.
            Assert.Empty(await host.Store.GetAllLastScanDriverDetailsAsync());
            Assert.Equal(new[] { G2 }, (await host.Store.GetDriverDependencyAsync(lastScan[0].RecordID)).RequiredBy);
        }

        [Fact]
        public async Task J36DriverInstallsAndRestorePoints()
        {
            using var host = new PluginHost();
            long r1 = await ScanWithDriver(host, "D1");

            // 17 is the restore-point sequence number. A nonzero value makes the save write a
            // restore point tied to the install.
            Assert.True(await host.Store.SaveDriverInstallDetailsAsync(new List<FileProgress> { new FileProgress { RecordID = r1, Status = EDriverInstallationStatus.Installed } }, 17, "S1", EScanSource.Manual, ELaunchContext.MANUAL));

            var install = Assert.Single(host.Store.GetDriverInstallDetails());
            // The Installed entry had no result code and reads back Url_File_Not_Found as its
            // error code. The new restore point starts unused.
            Assert.Equal((EDriverInstallationStatus.Installed, EDriverInstallationErrorCode.Url_File_Not_Found, 17u, false, "S1", "D1", EScanSource.Manual, ELaunchContext.MANUAL),
                (install.InstallationStatus, install.InstallationErrorCode, install.RestorePoint.SequenceNumber, install.RestorePoint.IsUsed, install.SessionId, install.DriverScanDetails.DriverId, install.InstallType, install.LaunchContext));
            Assert.Single(await host.Store.GetDriverInstallDetailsAsync());
            // The installed-driver readers return driver ids, not detail rows.
            Assert.Equal(new[] { "D1" }, host.Store.GetDriverDetailsForInstalledDrivers());
            Assert.Equal(new[] { "D1" }, await host.Store.GetDriverDetailsForInstalledDriversAsync());
            // The install was just saved, so the last install time has to fall within a minute of
            // now.
            Assert.InRange(await host.Store.GetLastDriverInstallTimeAsync(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(17u, (await host.Store.GetLatestRestorePointAsync()).SequenceNumber);

            // Marking point 17 succeeds once. The repeat call returns false after the point is
            // already used.
            Assert.True(await host.Store.UpdateDriverRestorePointAsync(17));
            Assert.True((await host.Store.GetLatestRestorePointAsync()).IsUsed);
            // The install row's RestorePoint reference shows the same change.
            Assert.True(host.Store.GetDriverInstallDetails()[0].RestorePoint.IsUsed);
            Assert.False(await host.Store.UpdateDriverRestorePointAsync(17));
        }

        [Fact]
        public async Task J37UpToDateDriverInventory()
        {
            using var host = new PluginHost();
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success));
            // Inventory rows are attached to the latest scan, so that scan's ID is kept for the
            // by-scan queries.
            long scanId = host.Store.GetLastDriverScanInfoDetails().ID;

            Assert.True(await host.Store.SaveUpToDateDriverInventoryInfoAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "D9", DriverTitle = "Audio", DriverImportanceLevel = "Urgent" } }));

            var inventory = Assert.Single(await host.Store.GetInventoryDataAsync());
            // The inventory row is stored with importance "Uptodate" whatever level was passed in.
            Assert.Equal(("D9", "Audio", "Uptodate"), (inventory.DriverId, inventory.DriverTitle, inventory.DriverImportanceLevel));
            Assert.Equal("D9", Assert.Single(host.Store.GetDriverScanDetailsByScanId(scanId)).DriverId);
            Assert.Equal("D9", Assert.Single(await host.Store.GetDriverScanDetailsByScanIdAsync(scanId)).DriverId);
            // An ID with no matching scan yields an empty list.
            Assert.Empty(host.Store.GetDriverScanDetailsByScanId(scanId + 1));
            // The inventory is kept apart from the scan's own driver rows.
            Assert.Empty(host.Store.GetDriverScanDetails());
        }

        [Fact]
        public async Task J38HardwareDiagnosticResults()
        {
            using var host = new PluginHost();
            // CURR_SCAN_ID supplies the BatchId stored on each diagnostic result, checked as 42
            // below.
            host.Store.SaveAppSettingValue(EAppSetting.CURR_SCAN_ID, "42");
            long before = DateTime.Now.ToUnixTimeStamp();
            var battery = Detail("1", "Battery", "failed", "E1");
            battery.TestResult = "Failed";
            battery.TestDuration = "30";
            Assert.True(host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.QuickScan, EScanSource.Local, "400", battery)));
            // The second result has no detail lines, so only the battery line exists later.
            Assert.True(await host.Store.SaveHwDiagResultAsync(Diag(EDiagnosticFlowType.QuickScan, EScanSource.Local, "500")));

            var diags = await host.Store.GetHardwareDiagsAsync();
            Assert.Equal(2, host.Store.GetHardwareDiags().Count);
            // The tuple checks that IndividualScanType is the flow type's name and that BatchId
            // came from the app setting.
            var diag = diags.First();
            Assert.Equal(("QuickScan", EDiagnosticFlowType.QuickScan, EScanSource.Local, ELaunchContext.MANUAL, "400", "Passed", "passed", 42L),
                (diag.IndividualScanType, diag.SourceType, diag.ScanSource, diag.LaunchContext, diag.ScriptDuration, diag.ScriptResult, diag.ScriptResultKey, diag.BatchId));
            var detail = Assert.Single(host.Store.GetHardwareDiagResultDetails());
            // TestName "T" comes from the Detail helper. TestResult and TestDuration were set on
            // the battery line.
            Assert.Equal(("1", "Battery", "failed", "E1", "T", "Failed", "30"), (detail.DeviceId, detail.Description, detail.DeviceResultKey, detail.CustomerErrorCode, detail.TestName, detail.TestResult, detail.TestDuration));
            // The detail links back to its parent result, the first one saved.
            Assert.Equal((diag.Id, "QuickScan", EScanSource.Local), (detail.HardwareDiagResults.Id, detail.HardwareDiagResults.IndividualScanType, detail.HardwareDiagResults.ScanSource));
            Assert.Single(await host.Store.GetHardwareDiagResultDetailsAsync());
            // A QuickScan save counts as the last hardware scan, so the time falls between before
            // and now.
            Assert.InRange(host.Store.GetLastHwScanTime(), before, DateTime.Now.ToUnixTimeStamp());
            Assert.InRange(await host.Store.GetLastHwScanTimeAsync(), before, DateTime.Now.ToUnixTimeStamp());
            // Two QuickScan runs of 400 and 500 seconds give 900 / (2 * 60) = 7.5, which is read
            // back as 7.
            Assert.Equal(7, host.Store.GetHardwareScanEstimatedTime());
            Assert.Equal(7, await host.Store.GetHardwareScanEstimatedTimeAsync());
        }

        [Fact]
        public async Task J39HardwareTestHistoryOverADateRange()
        {
            using var host = new PluginHost();
            // One DeviceTest run holds a failed battery line with code E1 and a passed memory line
            // with no code.
            host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.DeviceTest, EScanSource.Local, "60", Detail("1", "Battery", "failed", "E1"), Detail("2", "Memory", "passed", null)));

            // The range from today to tomorrow covers a save made now, and the one run yields one
            // history entry.
            var history = Assert.Single(host.Store.GetHardwareTestHistoryDetails(DateTime.Today, DateTime.Today.AddDays(1)));
            // The run is reported as MANUAL and HARDWARETEST, with the final result key
            // upper-cased from "passed".
            Assert.Equal(("MANUAL", "HARDWARETEST", "Memory", "PASSED", "Passed"), (history.Triggered, history.ScanName, history.Type, history.FinalResultKey, history.FinalResult));
            // Components appear in detail order, each with its result key.
            Assert.Equal(new[] { "Battery/failed", "Memory/passed" }, history.DeviceTestStatus.Select(d => d.Component + "/" + d.ResultKey));
            // Only the failed component carries error details, one for its coded failure.
            var error = Assert.Single(history.DeviceTestStatus[0].SummarizedTestErrorDetails);
            Assert.Equal(("T", "E1"), (error.Test, error.ErrorCode));
            // A passed component gets null, not an empty list.
            Assert.Null(history.DeviceTestStatus[1].SummarizedTestErrorDetails);
            Assert.Single(await host.Store.GetHardwareTestHistoryDetailsAsync(DateTime.Today, DateTime.Today.AddDays(1)));
            // The next day's range leaves out today's run.
            Assert.Empty(await host.Store.GetHardwareTestHistoryDetailsAsync(DateTime.Today.AddDays(1), DateTime.Today.AddDays(2)));
        }

        [Fact]
        public async Task ScanStatusCompletedAndSuccessAreSeenByDifferentReaders()
        {
            // JOBS O-1: each scan is stored with the status it is given; "Completed" and
            // "Success" scans each reach only their own group of readers.
            using var host = new PluginHost();
            // Both scans below share this start, ten minutes back.
            long start = DateTime.Now.ToUnixTimeStamp() - 600;
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Completed, start, "C"));
            await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "DC", DriverImportanceLevel = "Optional", ReclassifiedDriverImportance = "Urgent" } });
            // Moving ModifiedTime back a minute keeps the Completed scan older than the Success
            // scan saved later, so which scan is newest is unambiguous.
            host.Sql("UPDATE DriverScan SET ModifiedTime = ModifiedTime - 60");

            // The status column holds the enum name as text.
            Assert.Equal("Completed", host.Sql("SELECT Status FROM DriverScan"));
            Assert.False(await host.Store.IsDriverScanRequiredAsync());
            Assert.Equal("C", (await host.Store.GetLastDriverScanCompleteDetailsAsync()).SessionId);
            // The all-last reader reports the original "Optional", not the reclassified "Urgent".
            var allLast = Assert.Single(await host.Store.GetAllLastScanDriverDetailsAsync());
            Assert.Equal(("DC", "Optional"), (allLast.DriverId, allLast.DriverImportanceLevel));
            // The Success-only readers see nothing while the only stored scan is Completed.
            Assert.Empty(await host.Store.GetLastScanDriverDetailsAsync());
            Assert.Empty(await host.Store.GetAllScanDriverDetailsAsync());

            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success, start, "S"));
            await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "DS" } });

            Assert.Equal("S", host.Store.GetLastDriverScanInfoDetails().SessionId);
            Assert.Equal(new[] { "DS" }, (await host.Store.GetLastScanDriverDetailsAsync()).Select(d => d.DriverId));
            Assert.Equal(new[] { "DS" }, (await host.Store.GetAllScanDriverDetailsAsync()).Select(d => d.DriverId));
            // Only the Success scan is averaged. Its 600 seconds from start to save give 10
            // minutes.
            Assert.Equal(10, host.Store.GetDriverScanEstimatedTime());
            Assert.Equal(new[] { "DC" }, (await host.Store.GetAllLastScanDriverDetailsAsync()).Select(d => d.DriverId));
            // A newer Success scan does not displace the Completed scan from its own readers.
            Assert.Equal("C", (await host.Store.GetLastDriverScanCompleteDetailsAsync()).SessionId);
        }

        [Fact]
        public async Task ScanIsRequiredWithNoCompletedScanOrOneThirtyMinutesOld()
        {
            using var host = new PluginHost();
            // With no scan at all a scan is required, and the complete-scan reader returns an
            // object with ID 0 rather than null.
            Assert.True(await host.Store.IsDriverScanRequiredAsync());
            Assert.Equal(0, (await host.Store.GetLastDriverScanCompleteDetailsAsync()).ID);

            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Completed));
            host.Sql("UPDATE DriverScan SET ModifiedTime = @t", ("@t", DateTime.Now.AddMinutes(-29).ToUnixTimeStamp()));
            Assert.False(await host.Store.IsDriverScanRequiredAsync());
            // At 29 minutes the scan still counts as fresh, and at exactly 30 it is stale, so the
            // 30-minute boundary counts as expired.
            host.Sql("UPDATE DriverScan SET ModifiedTime = @t", ("@t", DateTime.Now.AddMinutes(-30).ToUnixTimeStamp()));
            Assert.True(await host.Store.IsDriverScanRequiredAsync());
        }

        [Fact]
        public async Task DriverEstimateAveragesTheNewestFiveUsableScansAndScansCarryTheBatch()
        {
            using var host = new PluginHost();
            long now = DateTime.Now.ToUnixTimeStamp();
            host.Store.SaveAppSettingValue(EAppSetting.CURR_SCAN_ID, "42");
            // Six Success scans start 100, 2, 4, 6, 8 and 10 minutes back, and each ends at its
            // save. The 100-minute scan is saved first and is the oldest.
            foreach (int minutes in new[] { 100, 2, 4, 6, 8, 10 })
            {
                await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success, now - minutes * 60));
            }
            // The newest five starts are 2..10 minutes ago: (2 + 4 + 6 + 8 + 10) / 5 = 6.
            Assert.Equal(6, host.Store.GetDriverScanEstimatedTime());
            // A scan with no positive span counts neither in the sum nor in the divisor.
            host.Sql("UPDATE DriverScan SET EndTime = StartTime WHERE StartTime = @t", ("@t", now - 600));
            // Once the 10-minute scan has a zero span, the result is (2 + 4 + 6 + 8) / 4 = 5. The
            // 100-minute scan does not move up to take its place.
            Assert.Equal(5, host.Store.GetDriverScanEstimatedTime());
            // Each scan carries the CURR_SCAN_ID value as its BatchId.
            Assert.Equal(42, (await host.Store.GetDriverDetailsAsync())[0].BatchId);

            // A batch id that is not a number fails the save.
            host.Store.SaveAppSettingValue(EAppSetting.CURR_SCAN_ID, "x");
            Assert.False(await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success)));
            // Six rows remain, so the failed save added nothing.
            Assert.Equal(6, host.Store.GetDriverDetails().Count);
        }

        [Fact]
        public async Task DependencyNeedsAllThreeListsAndAnUnreadableRowGivesNull()
        {
            using var host = new PluginHost();
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success));
            // RequiredBy is left null, so no dependency row is written for D1.
            await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "D1", Dependencies = new UpdateDependency { Requires = new List<Guid> { G1 }, Roots = new List<Guid>() } } });
            long r1 = host.Store.GetDriverScanDetails().Single().RecordID;

            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM DriverDependency"));
            // A missing dependency row reads as an object with null lists, not as null.
            Assert.Null((await host.Store.GetDriverDependencyAsync(r1)).Requires);
            // A record id with no detail at all gives the same result.
            Assert.Null((await host.Store.GetDriverDependencyAsync(999)).Roots);
            // A stored Requires value that cannot be parsed as a GUID list makes the reader return
            // null.
            host.Sql("INSERT INTO DriverDependency (Requires, RequiredBy, Roots, DriverDetailsID_id) VALUES ('not-a-guid', '', '', @r)", ("@r", r1));
            Assert.Null(await host.Store.GetDriverDependencyAsync(r1));
        }

        [Fact]
        public async Task ResultReadersKeepToTheirScanAndWindow()
        {
            using var host = new PluginHost();
            await ScanWithDriver(host, "OLD");
            // Backdating the scan by eight days puts it outside the last-scan reader's window but
            // leaves it in the all-scans reader.
            host.Sql("UPDATE DriverScan SET ModifiedTime = @t", ("@t", DateTime.Now.AddDays(-8).ToUnixTimeStamp()));
            Assert.Empty(await host.Store.GetLastScanDriverDetailsAsync());
            Assert.Equal(new[] { "OLD" }, (await host.Store.GetAllScanDriverDetailsAsync()).Select(d => d.DriverId));

            // The newest scan of a source is used whatever its status, and All lists the newest
            // scan's drivers first.
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.ERROR, scanType: EScanSource.Schedule));
            await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "ERR" } });
            await ScanWithDriver(host, "NEW");
            Assert.Equal(new[] { "ERR" }, (await host.Store.GetLastScanDriverDetailsByScanTypeAsync(EScanSource.Schedule)).Select(d => d.DriverId));
            // The newest scan's drivers come first. ERR is absent because its scan is not a
            // Success scan.
            Assert.Equal(new[] { "NEW", "OLD" }, (await host.Store.GetAllScanDriverDetailsAsync()).Select(d => d.DriverId));

            // A scan type that names no source makes the readers return nothing.
            host.Sql("UPDATE DriverScan SET ScanType = 'Bogus' WHERE SessionId = 'S1' AND Status = 'Success' AND ModifiedTime > @t", ("@t", DateTime.Now.AddDays(-1).ToUnixTimeStamp()));
            Assert.Empty(await host.Store.GetLastScanDriverDetailsAsync());
            Assert.Empty(await host.Store.GetAllScanDriverDetailsAsync());
        }

        [Fact]
        public async Task InstallRulesAndRestorePointSweep()
        {
            using var host = new PluginHost();
            long r1 = await ScanWithDriver(host, "D1");
            // No restore point exists yet, so the reader returns null.
            Assert.Null(await host.Store.GetLatestRestorePointAsync());

            // Not started is stored as a failed download; a progress entry with no scanned driver
            // is skipped; sequence 0 writes no restore point.
            Assert.True(await host.Store.SaveDriverInstallDetailsAsync(new List<FileProgress>
            {
                new FileProgress { RecordID = r1, Status = EDriverInstallationStatus.NotStarted, ResultCode = 1 },
                new FileProgress { RecordID = r1 + 100, Status = EDriverInstallationStatus.Installed }
            }, 0, "S0", EScanSource.Schedule, ELaunchContext.SCHEDULED));
            // Only the entry for r1 was stored, because r1 + 100 has no scanned driver.
            var install = Assert.Single(host.Store.GetDriverInstallDetails());
            Assert.Equal((EDriverInstallationStatus.DownloadFailed, EDriverInstallationErrorCode.Url_File_Not_Found, null, EScanSource.Schedule, ELaunchContext.SCHEDULED),
                (install.InstallationStatus, install.InstallationErrorCode, install.RestorePoint, install.InstallType, install.LaunchContext));
            // The zero sequence left the RestorePoint table empty.
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM RestorePoint"));

            // Marking a point marks every unused point newer than it, and no older one.
            long now = DateTime.Now.ToUnixTimeStamp();
            // Restore points 1 to 4 get ModifiedTime 900, 800, 700 and 600 seconds back, so a
            // higher sequence number means a newer point.
            foreach (uint sequence in new uint[] { 1, 2, 3, 4 })
            {
                // An empty progress list still writes the restore point for a nonzero sequence.
                await host.Store.SaveDriverInstallDetailsAsync(new List<FileProgress>(), sequence, "S", EScanSource.Manual, ELaunchContext.MANUAL);
                host.Sql("UPDATE RestorePoint SET ModifiedTime = @t WHERE SequenceNumber = @s", ("@t", now - 1000 + sequence * 100), ("@s", sequence));
            }
            Assert.True(await host.Store.UpdateDriverRestorePointAsync(2));
            // Marking 2 leaves 1 unused and marks 2, 3 and 4 as used.
            Assert.Equal("1:0,2:1,3:1,4:1", host.Sql("SELECT group_concat(SequenceNumber || ':' || IsUsed) FROM RestorePoint"));
            // No point 9 exists, so the call returns false.
            Assert.False(await host.Store.UpdateDriverRestorePointAsync(9));
        }

        [Fact]
        public async Task LastInstallTimeFallsBackToTheLastScan()
        {
            using var host = new PluginHost();
            // With no install and no scan the result is DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, await host.Store.GetLastDriverInstallTimeAsync());
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success));
            // The scan's ModifiedTime is set to a fixed local time, so the fallback can be
            // compared exactly after the round trip through a Unix timestamp.
            host.Sql("UPDATE DriverScan SET ModifiedTime = @t", ("@t", new DateTime(2024, 5, 1, 10, 0, 0).ToUnixTimeStamp()));
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), await host.Store.GetLastDriverInstallTimeAsync());
        }

        [Fact]
        public async Task InventoryNeedsAListAndARecentScanThatDidNotFail()
        {
            using var host = new PluginHost();
            // A null list fails, while an empty list succeeds even with no scan to attach to.
            Assert.False(await host.Store.SaveUpToDateDriverInventoryInfoAsync(null));
            Assert.True(await host.Store.SaveUpToDateDriverInventoryInfoAsync(new List<DriverScanDetails>()));

            // A record id given with the item does not become the stored key.
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success));
            // Both items carry RecordID 7 yet both are stored, so the key comes from the store and
            // not from the item.
            Assert.True(await host.Store.SaveUpToDateDriverInventoryInfoAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "D1", RecordID = 7 }, new DriverScanDetails { DriverId = "D2", RecordID = 7 } }));
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.ERROR));
            // Once an ERROR scan is the newest, this save does not add D3 to what the reader
            // returns.
            await host.Store.SaveUpToDateDriverInventoryInfoAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "D3" } });

            Assert.Equal(new[] { "D1", "D2" }, (await host.Store.GetInventoryDataAsync()).Select(d => d.DriverId));
            // Backdating every scan by eight days leaves the inventory reader with nothing.
            host.Sql("UPDATE DriverScan SET ModifiedTime = @t", ("@t", DateTime.Now.AddDays(-8).ToUnixTimeStamp()));
            Assert.Empty(await host.Store.GetInventoryDataAsync());
        }

        [Fact]
        public async Task HardwareSaveFailsWithoutResultOrDetailListAndKeepsNothing()
        {
            using var host = new PluginHost();
            Assert.False(host.Store.SaveHwDiagResult(null));
            var noList = Diag(EDiagnosticFlowType.QuickScan, EScanSource.Local, "400");
            // A result with a null detail list is rejected like a null result.
            noList.HardwareDiagResultDetails = null;
            Assert.False(await host.Store.SaveHwDiagResultAsync(noList));
            Assert.Empty(host.Store.GetHardwareDiags());
            // With nothing saved, the last scan time is 0 and the estimate falls back to 5
            // minutes.
            Assert.Equal(0, host.Store.GetLastHwScanTime());
            Assert.Equal(5, host.Store.GetHardwareScanEstimatedTime());
        }

        [Fact]
        public void HardwareEstimateAndLastScanTimeUseOnlyTheirScanTypes()
        {
            using var host = new PluginHost();
            // An OfflineDiag result does not set the last hardware scan time.
            host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.OfflineDiag, EScanSource.Local, "600"));
            Assert.Equal(0, host.Store.GetLastHwScanTime());
            host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.DeviceTest, EScanSource.Local, "6000"));
            long deviceTest = host.Store.GetLastHwScanTime();
            Assert.NotEqual(0, deviceTest);
            // The DeviceTest result sets the last scan time but is not averaged, so the estimate
            // stays at the default of 5.
            Assert.Equal(5, host.Store.GetHardwareScanEstimatedTime());

            // Seven QuickScan durations in save order: "x" cannot be parsed, and "0" has no
            // positive length.
            foreach (string duration in new[] { "6000", "120", "x", "0", "240", "360", "480" })
            {
                host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.QuickScan, EScanSource.Local, duration));
            }
            // Newest first by id: 480, 360, 240, 0, x are the five; the usable three give
            // 1080 / (3 * 60) = 6.
            host.Sql("UPDATE HardwareDiagResults SET ModifiedTime = ModifiedTime - 100000 + Id WHERE SourceType = 'QuickScan'");
            Assert.Equal(6, host.Store.GetHardwareScanEstimatedTime());
            Assert.Equal(deviceTest, host.Store.GetLastHwScanTime());
        }

        [Fact]
        public void HistoryNamesTheSourceAndTypeOfEachResultInAHalfOpenRange()
        {
            using var host = new PluginHost();
            // Five results, each pairing a flow type with a source, check the Triggered label that
            // every source maps to.
            foreach (var (type, source) in new[] { (EDiagnosticFlowType.QuickScan, EScanSource.ADS), (EDiagnosticFlowType.QuickScan, EScanSource.AMCaaS), (EDiagnosticFlowType.OfflineDiag, EScanSource.Remote), (EDiagnosticFlowType.QuickScan, EScanSource.FromEventLog), (EDiagnosticFlowType.QuickScan, EScanSource.Unknown) })
            {
                host.Store.SaveHwDiagResult(Diag(type, source, "60"));
            }
            long time = DateTime.Now.AddHours(-1).ToUnixTimeStamp();
            // All five share one ModifiedTime an hour back, so a one-second range covers them all.
            host.Sql("UPDATE HardwareDiagResults SET ModifiedTime = @t", ("@t", time));
            // The stored timestamp is converted back so that the range bounds line up with it to
            // the second.
            DateTime at = time.ConvertToSystemDateTimeFromUnixTimeStamp();

            var history = host.Store.GetHardwareTestHistoryDetails(at, at.AddSeconds(1));
            // A FromEventLog source reports the type "System" instead of the flow type name.
            Assert.Equal(new[] { "SCHEDULED/QUICKSCAN", "WEB/QUICKSCAN", "IOTREMOTESCAN/OFFLINEDIAG", "FROMEVENTLOG/System", "MANUAL/QUICKSCAN" }, history.Select(h => h.Triggered + "/" + h.Type));
            // A range ending exactly at the saved second leaves it out, while one starting there
            // includes it, so the start is inclusive and the end exclusive.
            Assert.Empty(host.Store.GetHardwareTestHistoryDetails(at.AddSeconds(-1), at));
        }

        [Fact]
        public void HistoryListsEachFailedComponentOnceWithItsCodedFailedTests()
        {
            using var host = new PluginHost();
            // A failed battery line whose test result key is "cancelled" rather than "failed".
            var cancelled = Detail("1", "Battery", "failed", "E9");
            cancelled.TestResultKey = "cancelled";
            // Battery has two coded failures, one uncoded failure and one cancelled line. Fan has
            // a passed device and a failed one with E3, and Memory passes.
            host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.DeviceTest, EScanSource.Local, "60",
                Detail("1", "Battery", "failed", "E1"), Detail("1", "Battery", "failed", "E2"), Detail("1", "Battery", "failed", null), cancelled,
                Detail("2", "Fan", "passed", null), Detail("3", "Fan", "failed", "E3"), Detail("4", "Memory", "passed", null)));
            // A second run in the same range with its own lines.
            host.Store.SaveHwDiagResult(Diag(EDiagnosticFlowType.QuickScan, EScanSource.Local, "90", Detail("5", "Disk", "passed", null)));

            var history = host.Store.GetHardwareTestHistoryDetails(DateTime.Today, DateTime.Today.AddDays(1));
            var deviceTest = history[0].DeviceTestStatus;
            // Each component appears once. Fan counts as failed because one of its two lines
            // failed.
            Assert.Equal(new[] { "Battery/failed", "Fan/failed", "Memory/passed" }, deviceTest.Select(d => d.Component + "/" + d.ResultKey));
            // Only failed tests with an error code are summarized, so the uncoded line and the
            // cancelled E9 line are left out.
            Assert.Equal(new[] { "E1", "E2" }, deviceTest[0].SummarizedTestErrorDetails.Select(e => e.ErrorCode));
            Assert.Equal(new[] { "E3" }, deviceTest[1].SummarizedTestErrorDetails.Select(e => e.ErrorCode));
            // The second run's entry holds only its own Disk line.
            Assert.Equal(new[] { "Disk" }, history[1].DeviceTestStatus.Select(d => d.Component));
        }

        /// <summary>
        /// Builds a scan with MANUAL launch context. StartTime defaults to 0, the session to S1 and
        /// the source to Manual.
        /// </summary>
        private static DriverScan Scan(EDriverScanStatus status, long startTime = 0, string sessionId = "S1", int available = 0, EScanSource scanType = EScanSource.Manual)
        {
            return new DriverScan { ScanType = scanType, Status = status, LaunchContext = ELaunchContext.MANUAL, StartTime = startTime, SessionId = sessionId, AvailableDriversForUpdate = available };
        }

        /// <summary>
        /// Saves a Success scan with one driver and returns that driver's RecordID. It looks the
        /// driver up across all stored details, so a driver id has to be unique within a test.
        /// </summary>
        private static async Task<long> ScanWithDriver(PluginHost host, string driverId)
        {
            await host.Store.SaveDriverScanAsync(Scan(EDriverScanStatus.Success));
            await host.Store.SaveDriverScanDetailsAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = driverId } });
            return host.Store.GetDriverScanDetails().Single(d => d.DriverId == driverId).RecordID;
        }

        /// <summary>
        /// Builds a result whose script result is always Passed and passed, with a fresh list of
        /// the given lines, empty when none are passed.
        /// </summary>
        private static HardwareDiagResults Diag(EDiagnosticFlowType type, EScanSource source, string duration, params HardwareDiagResultDetails[] details)
        {
            return new HardwareDiagResults { SourceType = type, ScanSource = source, LaunchContext = ELaunchContext.MANUAL, ScriptDuration = duration, ScriptResult = "Passed", ScriptResultKey = "passed", HardwareDiagResultDetails = details.ToList() };
        }

        /// <summary>
        /// One result string fills DeviceResult, DeviceResultKey and TestResultKey, so a caller
        /// that needs them to differ changes TestResultKey afterwards.
        /// </summary>
        private static HardwareDiagResultDetails Detail(string deviceId, string description, string result, string errorCode)
        {
            return new HardwareDiagResultDetails { DeviceId = deviceId, Description = description, DeviceResult = result, DeviceResultKey = result, TestResultKey = result, CustomerErrorCode = errorCode, TestName = "T", Type = "Device" };
        }
    }
}
