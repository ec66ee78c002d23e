/*
 * Exercises the plug-in store's software scan jobs. Each test builds its own PluginHost, saves
 * scan headers with their detail rows, and reads them back through the store's sync and async
 * getters. Where the store's getters don't show enough, a test checks the database directly with
 * host.Sql. Scan saves take their batch from the CURR_SCAN_ID app setting, so SetScanId has to run
 * before a save for that batch to be written. A fix save refers to the id a scan save returned and
 * picks up whatever batch is set at that moment. The helpers Finding and SaveScan build antivirus
 * findings and headers so the tests stay short.
 */
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.TorritixPrivacyProtect;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// The software scan jobs through the plug-in: clean files (J25), optimize network (J26), DIY
    /// network analysis (J27), tune performance (J28), antivirus scans, findings, safelist and
    /// history (J29-J31), the dashboard finding (J32) and the installed antivirus products (J33),
    /// then the rules and error paths they rest on.
    /// </summary>
    public class SoftwareScanJobsTests
    {
        [Fact]
        public async Task CleanFilesScanAndFixAreSavedAndReadBackAndTheFixTakesTheCurrentBatch()
        {
            using var host = new PluginHost();
            // The scan save reads CURR_SCAN_ID as its batch, so the setting must be written before
            // the save; the 7 set here comes back as BatchId 7 below.
            SetScanId(host, "7");
            long id = await host.Store.SaveCleanFilesScanResultAsync(
                new CleanFile { Status = "CompleteWithScan", ScanType = "PrimaryScan", StartTime = 1000, EndTime = 1300, PotentialRecoveryInMB = 12 },
                new List<CleanFileDetails> { new CleanFileDetails { ID = "tmp", AvailableCount = 5 } });

            Assert.True(id > 0);
            Assert.Equal(7L, host.Store.GetCleanFileDetails(id).BatchId);
            // The AvailableCount of 5 comes back through the fix-details getter, which returns the
            // detail rows stored under this header id.
            Assert.Equal(5L, Assert.Single(await host.Store.GetCleanFileFixDetailsAsync(id)).AvailableCount);

            // Switching the setting to 8 before the fix shows that the fix writes the batch
            // current at fix time onto the same header.
            SetScanId(host, "8");
            // Id = id points the fix at the header saved above, so it updates that row rather than
            // adding one; PotentialRecoveryInMB is left unset here.
            Assert.True(host.Store.SaveCleanFilesFixResult(
                new CleanFile { Id = id, Status = "CompleteWithFix", ScanType = "FixScan", DeletedFiles = 3, RecoveredStorageInMB = 10, EndTime = 1420 },
                new List<CleanFileDetails> { new CleanFileDetails { ID = "tmp", SuccessCount = 4, ReclaimedInMB = 10 } }));

            CleanFile stored = await host.Store.GetCleanFileDetailsAsync(id);
            // PotentialRecoveryInMB stays 12 from the scan, since the fix did not send it, while
            // status, counts and EndTime take the fix values.
            Assert.Equal(("CompleteWithFix", "FixScan", 3L, 10L, 1420L, 12L), (stored.Status, stored.ScanType, stored.DeletedFiles, stored.RecoveredStorageInMB, stored.EndTime, stored.PotentialRecoveryInMB));
            Assert.Equal(8L, stored.BatchId);
            CleanFileDetails detail = Assert.Single(host.Store.GetCleanFileFixDetails(id));
            // The detail row holds values from both saves, matched on ID "tmp": SuccessCount 4 and
            // ReclaimedInMB 10 come from the fix, AvailableCount 5 from the scan.
            Assert.Equal((4L, 10L, 5L), (detail.SuccessCount, detail.ReclaimedInMB, detail.AvailableCount));
            Assert.Equal(id, Assert.Single(await host.Store.GetCleanFilesAsync()).Id);
            // The estimate is in minutes: StartTime 1000 to the fix's EndTime 1420 is 420 seconds,
            // which gives 7.
            Assert.Equal(7L, host.Store.GetCleanFilesEstimatedTime());
        }

        [Fact]
        public async Task OptimizeNetworkScanAndFixAreSavedAndReadBack()
        {
            using var host = new PluginHost();
            SetScanId(host, "3");
            long id = host.Store.SaveOptimizeNetworkScanResult(
                new OptimizeNetwork { Status = "CompleteWithScan", ScanType = "PrimaryScan", StartTime = 1000, EndTime = 1200, OptimizationsAvailable = 2 },
                new List<OptimizeNetworkDetails> { new OptimizeNetworkDetails { ID = "dns", OptimizationsAvailable = 2 } });
            Assert.True(id > 0);

            // The batch moves from 3 to 4 before the fix, and the header read back below carries
            // 4.
            SetScanId(host, "4");
            Assert.True(await host.Store.SaveOptimizeNetworkFixResultAsync(
                new OptimizeNetwork { Id = id, Status = "CompleteWithFix", ScanType = "FixScan", OptimizationsDone = 2, EndTime = 1480 },
                new List<OptimizeNetworkDetails> { new OptimizeNetworkDetails { ID = "dns", OptimizationsDone = 2 } }));

            OptimizeNetwork stored = await host.Store.GetOptimizeNetworkDetailsAsync(id);
            // OptimizationsAvailable 2 is kept from the scan even though the fix sent only
            // OptimizationsDone.
            Assert.Equal(("CompleteWithFix", 2L, 2L, 1480L, 4L), (stored.Status, stored.OptimizationsAvailable, stored.OptimizationsDone, stored.EndTime, stored.BatchId));
            Assert.Equal(2L, Assert.Single(host.Store.GetOptimizeNetworkFixDetails(id)).OptimizationsDone);
            Assert.Equal(id, Assert.Single(await host.Store.GetOptimizeNetworkAsync()).Id);
            // StartTime 1000 to the fix's EndTime 1480 is 480 seconds, so the estimate is 8
            // minutes.
            Assert.Equal(8L, await host.Store.GetOptimizeNetworkEstimatedTimeAsync());
        }

        [Fact]
        public async Task DiyNetworkAnalysisIsSavedUpdatedAndReadBack()
        {
            using var host = new PluginHost();
            // The array is read by position as type, status, then info; no scan id is set here,
            // and the save still returns a new row id.
            long id = await host.Store.SaveDIYNetworkAnalysisAsync(new[] { "Wifi", "Started", "a" });

            DIYNetwork saved = host.Store.GetDIYNetworkScanResult(id);
            Assert.Equal((id, "Wifi", "Started", "a"), (saved.Id, saved.DIYType, saved.Status, saved.Info));

            // An empty first element keeps the stored type Wifi, and the new info "b" is appended
            // to the old "a" with a comma rather than replacing it.
            Assert.True(host.Store.UpdateDIYNetworkAnalysis(id, new[] { "", "Done", "b" }));

            DIYNetwork updated = Assert.Single(await host.Store.GetDIYNetworkDetailsAsync());
            Assert.Equal(("Wifi", "Done", "a,b"), (updated.DIYType, updated.Status, updated.Info));
            Assert.Equal("a,b", (await host.Store.GetDIYNetworkScanResultAsync(id)).Info);
        }

        [Fact]
        public async Task TunePerformanceScanAndFixAreSavedAndReadBackAndTheFixTakesTheCurrentBatch()
        {
            using var host = new PluginHost();
            // The 11 set here comes back as the header's BatchId, just as for clean files.
            SetScanId(host, "11");
            long id = await host.Store.SaveTunePerformanceScanResultAsync(
                new TunePerformance { Status = "CompleteWithScan", ScanType = "PrimaryScan", StartTime = 1000, EndTime = 1100, OptimizationsAvailable = 3 },
                new List<TunePerformanceDetails> { new TunePerformanceDetails { ID = "startup", OptimizationsAvailable = 3 } });
            Assert.Equal(11L, host.Store.GetTunePerformanceDetails(id).BatchId);

            SetScanId(host, "12");
            Assert.True(await host.Store.SaveTunePerformanceFixResultAsync(
                new TunePerformance { Id = id, Status = "CompleteWithFix", ScanType = "FixScan", OptimizationsDone = 3, EndTime = 1300 },
                new List<TunePerformanceDetails> { new TunePerformanceDetails { ID = "startup", OptimizationsDone = 2 } }));

            TunePerformance stored = await host.Store.GetTunePerformanceDetailsAsync(id);
            Assert.Equal(("CompleteWithFix", 3L, 1300L), (stored.Status, stored.OptimizationsDone, stored.EndTime));
            Assert.Equal(12L, stored.BatchId);
            Assert.Equal(2L, Assert.Single(await host.Store.GetTunePerformanceFixDetailsAsync(id)).OptimizationsDone);
            Assert.Equal(id, Assert.Single(host.Store.GetTunePerformance()).Id);
            // StartTime 1000 to EndTime 1300 is 300 seconds, which gives 5 minutes.
            Assert.Equal(5L, await host.Store.GetTunePerformanceEstimatedTimeAsync());
        }

        [Fact]
        public async Task AntivirusScanFixAndSessionStateAreSavedAndReadBack()
        {
            using var host = new PluginHost();
            SetScanId(host, "5");
            // The two findings fall in different groups and paths, so the fix below can mark one
            // and leave the other.
            long id = await host.Store.SaveAntiVirusScanResultAsync(
                new AntiVirus { Status = "CompleteWithScan", ScanType = "PrimaryScan", LaunchContext = "DordeTor", VirusDetected = 2, StartTime = 1000, EndTime = 1600 },
                new List<AntiVirusDetails> { Finding("PUP.X", "G1", "c:\\a", "PUP"), Finding("PUP.Y", "G2", "c:\\b", "adware") });

            AntiVirus saved = host.Store.GetAntiVirusDetails(id);
            Assert.Equal((5L, 2L, 1000L, "DordeTor"), (saved.BatchId, saved.VirusDetected, saved.StartTime, saved.LaunchContext));
            // The first detail row is PUP.X, and its AntiVirus link carries the header id.
            AntiVirusDetails first = (await host.Store.GetAntiVirusFixDetailsAsync(id))[0];
            Assert.Equal(("PUP.X", "G1", id), (first.ID, first.Group, first.AntiVirus.Id));
            Assert.Equal(id, (await host.Store.GetAntiVirusLatestScanResultAsync()).Id);
            // This estimate is taken before the fix: 1000 to 1600 is 600 seconds, so 10 minutes.
            Assert.Equal(10L, await host.Store.GetAntivirusScanEstimatedTimeAsync());

            // The fix names PUP.X with the upper-case path C:\A, and it still matches the stored
            // c:\a.
            Assert.True(await host.Store.SaveAntiVirusFixResultAsync(
                new AntiVirus { Id = id, Status = "CompleteWithFix", ScanType = "PrimaryScan", CurrentJobId = "job1", VirusDeleted = 2, RebootRequired = true, EndTime = 1600 },
                new List<AntiVirusDetails> { new AntiVirusDetails { ID = "PUP.X", Path = "C:\\A" } }));
            // Only Id and the session flag are set on this object; the header with that id gets
            // IsSessionExpired, as the read below shows.
            Assert.True(host.Store.UpdateLatestAntivirusScanSessionState(new AntiVirus { Id = id, IsSessionExpired = true }));

            AntiVirus fixedScan = await host.Store.GetAntiVirusDetailsAsync(id);
            // VirusDetected stays 2 from the scan, although the fix object did not set it.
            Assert.Equal(("CompleteWithFix", "job1", 2L, true, true, 2L), (fixedScan.Status, fixedScan.CurrentJobId, fixedScan.VirusDeleted, fixedScan.RebootRequired, fixedScan.IsSessionExpired, fixedScan.VirusDetected));
            // Only PUP.X was named in the fix, so PUP.Y keeps IsFix false.
            Assert.Equal(new[] { true, false }, host.Store.GetAntiVirusFixDetails(id).Select(x => x.IsFix));

            // The scan list is shown to a Plus user only.
            Assert.Empty(host.Store.GetAntiVirusScanDetails());
            // A ProPlus warranty running from yesterday to a year ahead is what makes the scan
            // list below return the header.
            Assert.True(host.Store.SaveWarranty(new WarrantyDetails { Status = EWarrantyStatus.ProPlus, DisplayName = "Plus", StartDate = DateTime.Now.AddDays(-1), ExpiryDate = DateTime.Now.AddYears(1) }));
            Assert.Equal(id, Assert.Single(await host.Store.GetAntiVirusScanDetailsAsync()).Id);
        }

        [Fact]
        public async Task AntivirusFindingsAreGroupedAndSafelistedGroupsAreSetAsideAndRemoved()
        {
            using var host = new PluginHost();
            // ElapsedTime 60 is added to StartTime further down to give the time the groups were
            // identified.
            long id = host.Store.SaveAntiVirusScanResult(
                new AntiVirus { Status = "CompleteWithScan", ScanType = "PrimaryScan", StartTime = 1000, ElapsedTime = 60 },
                new List<AntiVirusDetails> { Finding("a", "G1", "c:\\a", "Malware x"), Finding("b", "G1", "c:\\b", "x"), Finding("c", "G2", "c:\\c", "toolbar") });

            List<PupGroup> pups = await host.Store.GetAntiVirusPupDetailsAsync();
            // Findings are grouped by Group with their paths joined. G1 is reported as Malware
            // because one of its descriptions names malware, and G2's toolbar finding gives Pup.
            Assert.Equal(new[] { "G1:Malware:c:\\a,c:\\b", "G2:Pup:c:\\c" }, pups.Select(p => $"{p.Name}:{p.ThreatType}:{string.Join(",", p.Path)}"));

            // IsSafe true on G1 safelists that group for this scan.
            Assert.True(await host.Store.SaveAntiVirusPreferencesAsync(new AntiVirus { Id = id }, new List<AntiVirusPreferences> { new AntiVirusPreferences { AvGroup = "G1", IsSafe = true } }));

            Assert.Equal(new[] { "G1" }, await host.Store.GetAntiVirusSafeListedAvGroupsAsync());
            // The parameterless getter leaves safelisted groups out, while passing false keeps
            // them, giving both G1 and G2.
            Assert.Equal("G2", Assert.Single(host.Store.GetAntiVirusPupDetails()).Name);
            Assert.Equal(2, host.Store.GetAntiVirusPupDetails(false).Count);
            PupGroup safe = Assert.Single(await host.Store.GetAntiVirusSafeListedPupDetailsAsync());
            // IdentifiedTime is StartTime 1000 plus ElapsedTime 60, which is 1060, turned into a
            // date string.
            Assert.Equal(("G1", 1060L.ConvertToSystemDateTimeFromUnixTimeStamp().ToString()), (safe.Name, safe.IdentifiedTime));
            Assert.False(string.IsNullOrEmpty(safe.SafelistedTime));
            // Saving preferences adds no scan header: the table still holds the single scan.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM AntiVirus"));

            // Removing G1 from the safelist brings its findings back into the default list, which
            // holds two groups again.
            Assert.True(await host.Store.RemoveAntiVirusPreferencesAsync(new List<string> { "G1" }));
            Assert.Empty(host.Store.GetAntiVirusSafeListedAvGroups());
            Assert.Equal(2, host.Store.GetAntiVirusPupDetails().Count);
        }

        [Fact]
        public async Task AntivirusHistoryForHeartbeatGivesOneEntryPerRecentScan()
        {
            using var host = new PluginHost();
            // The launch context "scheduled" comes out as SCHEDULED in the history, and the app's
            // own context comes out as MANUAL.
            SaveScan(host, "PrimaryScan", "CompleteWithScan", "scheduled", detected: 2, withFinding: true);
            SaveScan(host, "FixScan", "CompleteWithFix", "scheduled", deleted: 2);
            // A scan never fixed keeps its own result when a later scan is fixed.
            SaveScan(host, "PrimaryScan", "Cancelled", "DordeTor", detected: 5, withFinding: true);
            // A completed scan with no findings and no fix right after it still gives an entry,
            // with 0 detected.
            SaveScan(host, "PrimaryScan", "CompleteWithScan", "DordeTor");
            SaveScan(host, "PrimaryScan", "CompleteWithScan", "DordeTor", detected: 7, withFinding: true);
            SaveScan(host, "FixScan", "CompleteWithFix", "DordeTor", deleted: 7);

            List<ScanResult> history = await host.Store.GetAntiVirusScanHistoryForHBAsync();

            // Six rows give four entries: each FixScan row merges into the scan saved just before
            // it, giving 2 detected/2 deleted and 7/7.
            Assert.Equal(4, history.Count);
            Assert.Equal(("Remove Viruses and Malware", "SCAN", "SCHEDULED", "COMPLETE", 2L, 2L), (history[0].ScanName, history[0].Type, history[0].Triggered, history[0].FinalResult, history[0].VirusDetected, history[0].VirusDeleted));
            // The cancelled scan keeps its 5 detected and 0 deleted, since the fix row saved later
            // follows a different scan.
            Assert.Equal(("scan", "MANUAL", "CANCELLED", 5L, 0L), (history[1].Type, history[1].Triggered, history[1].FinalResult, history[1].VirusDetected, history[1].VirusDeleted));
            Assert.Equal(("COMPLETE", 0L), (history[2].FinalResult, history[2].VirusDetected));
            Assert.Equal(("COMPLETE", 7L, 7L), (history[3].FinalResult, history[3].VirusDetected, history[3].VirusDeleted));
        }

        [Fact]
        public async Task DashboardNamesTheFirstSoftwareScanWithFindings()
        {
            using var host = new PluginHost();
            // Clean files offers 0 MB to recover, so the network scan with 3 optimizations is
            // named; null detail lists are accepted by both saves.
            host.Store.SaveCleanFilesScanResult(new CleanFile { ScanType = "PrimaryScan", LaunchContext = "DordeTor", PotentialRecoveryInMB = 0 }, null);
            host.Store.SaveOptimizeNetworkScanResult(new OptimizeNetwork { ScanType = "PrimaryScan", LaunchContext = "DordeTor", OptimizationsAvailable = 3 }, null);

            Assert.Equal(ESoftwareScanType.OptimizeNetwork, host.Store.GetScanTypeWhichHasOptimizationsAvailable());
            Assert.Equal(ESoftwareScanType.OptimizeNetwork, await host.Store.GetScanTypeWhichHasOptimizationsAvailableAsync());
        }

        [Fact]
        public async Task InstalledAntivirusProductsAndSubscriptionAreStoredEncryptedAndReplaced()
        {
            using var host = new PluginHost();
            // Two products, the second with no SignatureStatus and the flag left false, check how
            // missing values read back.
            Assert.True(host.Store.SaveAVDetailsModelList(new List<AVDetailsModel>
            {
                new AVDetailsModel { ProductName = "Shield", ProductType = "AV", ProductStatus = "On", SignatureStatus = "UpToDate", IsMcAfeeAV = true },
                new AVDetailsModel { ProductName = "Guard", ProductType = "FW", ProductStatus = "Off" }
            }));
            // Products come back in save order, with the missing SignatureStatus as empty text and
            // the flag as False.
            Assert.Equal(new[] { "Shield|AV|On|UpToDate|True", "Guard|FW|Off||False" },
                (await host.Store.GetAllAntiVirusInstalledInformationAsync()).Select(a => $"{a.ProductName}|{a.ProductType}|{a.ProductStatus}|{a.SignatureStatus}|{a.IsMcAfeeAV}"));
            // No row holds the plain names or types, which shows they are not stored as plain
            // text.
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM AVDetails WHERE ProductName IN ('Shield', 'Guard') OR ProductType IN ('AV', 'FW')"));

            // Saving a new list replaces the old one, so only the product "Only" remains.
            Assert.True(await host.Store.SaveAntiVirusInformationAsync(new List<AVDetailsModel> { new AVDetailsModel { ProductName = "Only" } }));
            Assert.Equal("Only", Assert.Single(host.Store.GetAVDetailsModelList()).ProductName);

            var subscription = new McAfeeSubscriptionModel { Affid = "17", ProductName = "Total", ProductType = "Suite", Culture = "en-US", ProductStatus = "Active", ExpiredSince = "0", ProductExpiryDays = "30", IsTrialVersion = true };
            Assert.True(await host.Store.SaveMcAfeeSubscriptionInformationAsync(subscription));
            // This second save replaces the first subscription as a whole, so Culture reads back
            // null.
            Assert.True(host.Store.SaveMcAfeeSubscriptionModels(new McAfeeSubscriptionModel { Affid = "18", ProductName = "Total", Rcode = "R1" }));
            McAfeeSubscriptionModel read = host.Store.GetMcAfeeSubscriptionModel();
            Assert.Equal(("18", "Total", "R1", (string)null), (read.Affid, read.ProductName, read.Rcode, read.Culture));
            // The table keeps one subscription row, and its Affid column does not hold the plain
            // value "18".
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM McAfeeSubscription"));
            Assert.NotEqual("18", host.Sql("SELECT Affid FROM McAfeeSubscription"));

            Assert.True(await host.Store.DeleteMcAfeeInformationAsync());
            // After deletion the getter still returns an object, but its ProductName is null.
            Assert.Null((await host.Store.GetMcAfeeAntiVirusInstalledDataAsync()).ProductName);
            // Deleting again, with nothing stored, still returns true.
            Assert.True(host.Store.DeleteMcAfeeInformation());
        }

        [Fact]
        public void FixResultsUpdateOnlyStoredItemsWithTheSameIdAndAnUnknownScanIsRefused()
        {
            using var host = new PluginHost();
            // Each kind gets two detail rows, "a" and "b", so the test can see which ones a fix
            // touches.
            long clean = host.Store.SaveCleanFilesScanResult(new CleanFile { Status = "CompleteWithScan" },
                new List<CleanFileDetails> { new CleanFileDetails { ID = "a", SuccessCount = 1 }, new CleanFileDetails { ID = "b", SuccessCount = 1 } });
            long network = host.Store.SaveOptimizeNetworkScanResult(new OptimizeNetwork { Status = "CompleteWithScan" },
                new List<OptimizeNetworkDetails> { new OptimizeNetworkDetails { ID = "a" }, new OptimizeNetworkDetails { ID = "b" } });
            long tune = host.Store.SaveTunePerformanceScanResult(new TunePerformance { Status = "CompleteWithScan" },
                new List<TunePerformanceDetails> { new TunePerformanceDetails { ID = "a" }, new TunePerformanceDetails { ID = "b" } });

            // ID "new" has no stored row, so it is neither added nor reported; only "a" changes to
            // 9.
            Assert.True(host.Store.SaveCleanFilesFixResult(new CleanFile { Id = clean, Status = "CompleteWithFix" },
                new List<CleanFileDetails> { new CleanFileDetails { ID = "a", SuccessCount = 9 }, new CleanFileDetails { ID = "new", SuccessCount = 9 } }));
            Assert.True(host.Store.SaveOptimizeNetworkFixResult(new OptimizeNetwork { Id = network, Status = "CompleteWithFix" },
                new List<OptimizeNetworkDetails> { new OptimizeNetworkDetails { ID = "b", OptimizationsDone = 4 } }));
            // An empty detail list with a header count updates only the header's
            // OptimizationsDone.
            Assert.True(host.Store.SaveTunePerformanceFixResult(new TunePerformance { Id = tune, Status = "CompleteWithFix", OptimizationsDone = 6 }, new List<TunePerformanceDetails>()));

            Assert.Equal(new[] { "a9", "b1" }, host.Store.GetCleanFileFixDetails(clean).Select(x => x.ID + x.SuccessCount));
            // "a" was not sent in the fix and keeps 0, while "b" takes 4.
            Assert.Equal(new[] { "a0", "b4" }, host.Store.GetOptimizeNetworkFixDetails(network).Select(x => x.ID + x.OptimizationsDone));
            Assert.Equal(6L, host.Store.GetTunePerformanceDetails(tune).OptimizationsDone);
            Assert.All(host.Store.GetTunePerformanceFixDetails(tune), x => Assert.Equal(0L, x.OptimizationsDone));

            // A result for a scan that was never saved writes nothing.
            Assert.False(host.Store.SaveCleanFilesFixResult(new CleanFile { Id = 99, Status = "X" }, new List<CleanFileDetails>()));
            Assert.False(host.Store.SaveOptimizeNetworkFixResult(new OptimizeNetwork { Id = 99, Status = "X" }, new List<OptimizeNetworkDetails>()));
            Assert.False(host.Store.SaveTunePerformanceFixResult(new TunePerformance { Id = 99, Status = "X" }, new List<TunePerformanceDetails>()));
            // Status X appears in no table, so none of the refused calls wrote a header.
            Assert.Equal(0L, host.Sql("SELECT (SELECT COUNT(*) FROM CleanFile WHERE Status = 'X') + (SELECT COUNT(*) FROM OptimizeNetwork WHERE Status = 'X') + (SELECT COUNT(*) FROM TunePerformance WHERE Status = 'X')"));
            // The refused calls leave no transaction open, so another connection writes at once.
            host.Sql("UPDATE CleanFile SET Status = 'Checked' WHERE Id = @id", ("@id", clean));
        }

        [Fact]
        public void ScanSavesKeepHeadersWithoutDetailsAndFailOnAScanIdThatIsNoNumber()
        {
            using var host = new PluginHost();
            // With no scan id set, the batch reads 0, and null details save a header without any
            // detail rows.
            long id = host.Store.SaveCleanFilesScanResult(new CleanFile { Status = "CompleteWithScan" }, null);
            Assert.True(id > 0);
            Assert.Equal(0L, host.Store.GetCleanFileDetails(id).BatchId);
            Assert.Empty(host.Store.GetCleanFileFixDetails(id));
            // An id with no row gives null rather than an empty object.
            Assert.Null(host.Store.GetCleanFileDetails(id + 1));
            Assert.Null(host.Store.GetOptimizeNetworkDetails(1));

            // A scan id that is not a number makes every save below fail.
            SetScanId(host, "next");
            // Scan saves report failure as id 0 and the fix save as false.
            Assert.Equal(0L, host.Store.SaveCleanFilesScanResult(new CleanFile(), null));
            Assert.Equal(0L, host.Store.SaveOptimizeNetworkScanResult(new OptimizeNetwork(), null));
            Assert.Equal(0L, host.Store.SaveTunePerformanceScanResult(new TunePerformance(), null));
            Assert.Equal(0L, host.Store.SaveAntiVirusScanResult(new AntiVirus(), null));
            Assert.False(host.Store.SaveCleanFilesFixResult(new CleanFile { Id = id }, new List<CleanFileDetails>()));
            // Only the header saved first exists across all four tables.
            Assert.Equal(1L, host.Sql("SELECT (SELECT COUNT(*) FROM CleanFile) + (SELECT COUNT(*) FROM OptimizeNetwork) + (SELECT COUNT(*) FROM TunePerformance) + (SELECT COUNT(*) FROM AntiVirus)"));
        }

        [Fact]
        public void EstimatesAverageTheFiveNewestCompletedRunsAndFallBackToTheirDefaults()
        {
            using var host = new PluginHost();
            // With no runs stored, the estimates fall back to their defaults: 3, 3, 2 and 5
            // minutes.
            Assert.Equal((3L, 3L, 2L, 5L), (host.Store.GetCleanFilesEstimatedTime(), host.Store.GetOptimizeNetworkEstimatedTime(), host.Store.GetTunePerformanceEstimatedTime(), host.Store.GetAntivirusScanEstimatedTime()));

            // Under a minute on average gives the default.
            host.Store.SaveAntiVirusScanResult(new AntiVirus { Status = "CompleteWithFix", StartTime = 100, EndTime = 150 }, null);
            // 50 seconds is under one minute, so the default of 5 is returned.
            Assert.Equal(5L, host.Store.GetAntivirusScanEstimatedTime());

            // The oldest of six completed runs, a failed run and a run with no end are left out.
            host.Store.SaveCleanFilesScanResult(new CleanFile { Status = "CompleteWithScan", StartTime = 1, EndTime = 100000 }, null);
            // Five fix runs of 240 seconds each are saved after the 99999-second scan, which then
            // drops out of the newest five completed runs.
            for (int start = 10; start <= 50; start += 10)
            {
                host.Store.SaveCleanFilesScanResult(new CleanFile { Status = "CompleteWithFix", StartTime = start * 1000, EndTime = start * 1000 + 240 }, null);
            }
            // A Failed run is not counted, even though it is the newest.
            host.Store.SaveCleanFilesScanResult(new CleanFile { Status = "Failed", StartTime = 90000, EndTime = 190000 }, null);
            // The average of five 240-second runs is 240 seconds, which gives 4 minutes.
            Assert.Equal(4L, host.Store.GetCleanFilesEstimatedTime());
            // A run with a StartTime but no EndTime is skipped, so the estimate stays 4.
            host.Store.SaveCleanFilesScanResult(new CleanFile { Status = "CompleteWithScan", StartTime = 95000 }, null);
            Assert.Equal(4L, host.Store.GetCleanFilesEstimatedTime());
        }

        [Fact]
        public void DiyNetworkKeepsInfoOnAnEmptyUpdateAndRefusesAnUnknownIdOrAShortArray()
        {
            using var host = new PluginHost();
            long id = host.Store.SaveDIYNetworkAnalysis(new[] { "Lan", "Started", "a" });

            // Empty type and info keep Lan and "a"; only the status changes, to Stopped.
            Assert.True(host.Store.UpdateDIYNetworkAnalysis(id, new[] { "", "Stopped", "" }));
            DIYNetwork kept = host.Store.GetDIYNetworkScanResult(id);
            Assert.Equal(("Lan", "Stopped", "a"), (kept.DIYType, kept.Status, kept.Info));

            // An id with no row makes the update return false.
            Assert.False(host.Store.UpdateDIYNetworkAnalysis(id + 1, new[] { "", "Done", "b" }));
            Assert.Null(host.Store.GetDIYNetworkScanResult(id + 1));
            // An array with fewer than three elements saves nothing and returns 0.
            Assert.Equal(0L, host.Store.SaveDIYNetworkAnalysis(new[] { "Lan" }));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM DIYNetwork"));
        }

        [Fact]
        public void AntivirusFixMarksFindingsByIdAndPathAndRefusesAnUnknownScan()
        {
            using var host = new PluginHost();
            // All three findings share group G and differ by ID and path, so the fix below is
            // matched on those two.
            long id = host.Store.SaveAntiVirusScanResult(new AntiVirus { Status = "CompleteWithScan", ScanType = "PrimaryScan" },
                new List<AntiVirusDetails> { Finding("a", "G", "c:\\x", "d"), Finding("b", "G", "c:\\y", "d"), Finding("c", "G", "c:\\z", "d") });

            // A matches though its path is C:\X and carries IsIgnore. B's different path stops a
            // match, and ID "C" does not match the stored "c".
            Assert.True(host.Store.SaveAntiVirusFixResult(new AntiVirus { Id = id, Status = "CompleteWithFix", ScanType = "PrimaryScan" }, new List<AntiVirusDetails>
            {
                new AntiVirusDetails { ID = "a", Path = "C:\\X", IsIgnore = true },
                new AntiVirusDetails { ID = "b", Path = "c:\\other" },
                new AntiVirusDetails { ID = "C", Path = "c:\\z" }
            }));
            Assert.Equal(new[] { "a:True:True", "b:False:False", "c:False:False" }, host.Store.GetAntiVirusFixDetails(id).Select(x => $"{x.ID}:{x.IsFix}:{x.IsIgnore}"));
            Assert.Equal("CompleteWithFix", host.Store.GetAntiVirusDetails(id).Status);

            // Neither refused call changes a row: no header gets status X or the session flag.
            Assert.False(host.Store.UpdateLatestAntivirusScanSessionState(new AntiVirus { Id = id + 1, IsSessionExpired = true }));
            Assert.False(host.Store.SaveAntiVirusFixResult(new AntiVirus { Id = id + 1, Status = "X" }, new List<AntiVirusDetails>()));
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM AntiVirus WHERE Status = 'X' OR IsSessionExpired = 1"));
            // The refused calls leave no transaction open, so another connection writes at once.
            host.Sql("UPDATE AntiVirus SET Status = 'Checked' WHERE Id = @id", ("@id", id));
        }

        [Fact]
        public void FindingsComeFromTheLatestNonDiyScanAndLeaveOutThreatsAndFixedOnes()
        {
            using var host = new PluginHost();
            // On an empty store these three getters return null rather than empty lists.
            Assert.Null(host.Store.GetAntiVirusLatestScanResult());
            Assert.Null(host.Store.GetAntiVirusPupDetails());
            Assert.Null(host.Store.GetAntiVirusSafeListedPupDetails());

            // This first scan is older than the next one, so its "Old" group is not reported.
            host.Store.SaveAntiVirusScanResult(new AntiVirus { ScanType = "PrimaryScan" }, new List<AntiVirusDetails> { Finding("old", "Old", "c:\\o", "x") });
            long latest = host.Store.SaveAntiVirusScanResult(new AntiVirus { ScanType = "PrimaryScan" }, new List<AntiVirusDetails>
            {
                Finding("Threat", "T", "c:\\t", "x"), Finding("p", "S", "c:\\s", "has SPYWARE"), Finding("q", "F", "c:\\f", "x", isFix: true)
            });
            // This newest row has DIY set, so it is passed over and the scan before it counts as
            // the latest.
            host.Store.SaveAntiVirusScanResult(new AntiVirus { ScanType = "PrimaryScan", DIY = "Quick" }, new List<AntiVirusDetails> { Finding("diy", "D", "c:\\d", "x") });

            Assert.Equal(latest, host.Store.GetAntiVirusLatestScanResult().Id);
            PupGroup found = Assert.Single(host.Store.GetAntiVirusPupDetails());
            // Finding ID "Threat" and the fixed finding q are left out; S is Malware because its
            // description holds SPYWARE in upper case.
            Assert.Equal(("S", EThreatType.Malware), (found.Name, found.ThreatType));

            // Nothing safelisted yet, and removing no groups does nothing.
            Assert.Null(host.Store.GetAntiVirusSafeListedPupDetails());
            // An empty group list succeeds and changes nothing.
            Assert.True(host.Store.RemoveAntiVirusPreferences(new List<string>()));
            // IsSafe false does not safelist S, so it stays in the findings.
            Assert.True(host.Store.SaveAntiVirusPreferences(new AntiVirus { Id = latest }, new List<AntiVirusPreferences> { new AntiVirusPreferences { AvGroup = "S", IsSafe = false } }));
            Assert.Empty(host.Store.GetAntiVirusSafeListedAvGroups());
            Assert.Single(host.Store.GetAntiVirusPupDetails());
        }

        [Fact]
        public void HeartbeatHistoryLeavesOutOldScansAndFixesOfScansWithoutFindings()
        {
            using var host = new PluginHost();
            long old = SaveScan(host, "PrimaryScan", "CompleteWithScan", "MANUAL", detected: 9, withFinding: true);
            // ModifiedTime is moved two days back, and this scan then drops out of the history.
            host.Sql("UPDATE AntiVirus SET ModifiedTime = @time WHERE Id = @id", ("@time", DateTime.Now.AddDays(-2).ToUnixTimeStamp()), ("@id", old));
            // A scan with a detected count but no finding rows, followed by its fix, gives no
            // entry.
            SaveScan(host, "PrimaryScan", "CompleteWithScan", "MANUAL", detected: 1);
            SaveScan(host, "FixScan", "CompleteWithFix", "MANUAL", deleted: 1);

            Assert.Empty(host.Store.GetAntiVirusScanHistoryForHB());

            // A running scheduled scan with no fix after it gives one entry, with its status and
            // trigger in upper case.
            SaveScan(host, "PrimaryScan", "running", "Scheduled", detected: 3);
            ScanResult entry = Assert.Single(host.Store.GetAntiVirusScanHistoryForHB());
            Assert.Equal(("SCHEDULED", "RUNNING", 3L), (entry.Triggered, entry.FinalResult, entry.VirusDetected));
        }

        [Fact]
        public void DashboardUsesTheNewestPrimaryScanOfEachKindLaunchedInTheAppInTurn()
        {
            using var host = new PluginHost();
            // With no scans at all the answer is None.
            Assert.Equal(ESoftwareScanType.None, host.Store.GetScanTypeWhichHasOptimizationsAvailable());

            // This clean scan has 5 MB and the app's context; its ModifiedTime is moved 10 back,
            // so the Other-context scan saved next becomes the newest.
            long clean = host.Store.SaveCleanFilesScanResult(new CleanFile { ScanType = "PrimaryScan", LaunchContext = "DordeTor", PotentialRecoveryInMB = 5 }, null);
            host.Store.SaveCleanFilesScanResult(new CleanFile { ScanType = "PrimaryScan", LaunchContext = "Other", PotentialRecoveryInMB = 0 }, null);
            host.Sql("UPDATE CleanFile SET ModifiedTime = ModifiedTime - 10 WHERE Id = @id", ("@id", clean));
            // A FixScan row is not a primary scan, so the network's 4 optimizations are ignored.
            host.Store.SaveOptimizeNetworkScanResult(new OptimizeNetwork { ScanType = "FixScan", LaunchContext = "DordeTor", OptimizationsAvailable = 4 }, null);
            // Spyware alone, with no viruses, still counts as antivirus findings.
            host.Store.SaveAntiVirusScanResult(new AntiVirus { ScanType = "PrimaryScan", LaunchContext = "DordeTor", VirusDetected = 0, SpywareDetected = 1 }, null);
            // Clean files is passed over because its newest primary scan was launched in another
            // context.
            Assert.Equal(ESoftwareScanType.AntiVirusDetails, host.Store.GetScanTypeWhichHasOptimizationsAvailable());

            // Adding 20 makes the app-launched clean scan the newest again, so clean files is
            // chosen ahead of antivirus.
            host.Sql("UPDATE CleanFile SET ModifiedTime = ModifiedTime + 20 WHERE Id = @id", ("@id", clean));
            Assert.Equal(ESoftwareScanType.CleanFile, host.Store.GetScanTypeWhichHasOptimizationsAvailable());
        }

        [Fact]
        public void InstalledProductsAndSubscriptionAreNotReplacedByNothing()
        {
            using var host = new PluginHost();
            Assert.Empty(host.Store.GetAVDetailsModelList());
            // With nothing stored, the getter returns an object whose fields are null.
            Assert.Null(host.Store.GetMcAfeeSubscriptionModel().Affid);

            host.Store.SaveAVDetailsModelList(new List<AVDetailsModel> { new AVDetailsModel { ProductName = "Kept" } });
            host.Store.SaveMcAfeeSubscriptionModels(new McAfeeSubscriptionModel { Affid = "kept" });

            // Null or empty input returns false and leaves the stored rows as they were.
            Assert.False(host.Store.SaveAVDetailsModelList(null));
            Assert.False(host.Store.SaveAVDetailsModelList(new List<AVDetailsModel>()));
            Assert.False(host.Store.SaveMcAfeeSubscriptionModels(null));
            Assert.Equal("Kept", Assert.Single(host.Store.GetAVDetailsModelList()).ProductName);
            Assert.Equal("kept", host.Store.GetMcAfeeSubscriptionModel().Affid);
        }

        /// <summary>
        /// Writes the batch id that later scan and fix saves read, and asserts the write so a
        /// failed setting stops the test here.
        /// </summary>
        private static void SetScanId(PluginHost host, string scanId)
        {
            Assert.True(host.Store.SaveAppSettingValue(EAppSetting.CURR_SCAN_ID, scanId));
        }

        /// <summary>
        /// Builds one antivirus finding; IsFix defaults to false, so only the tests that pass true
        /// save a finding that is already fixed.
        /// </summary>
        private static AntiVirusDetails Finding(string id, string group, string path, string description, bool isFix = false)
        {
            return new AntiVirusDetails { ID = id, Group = group, Path = path, Description = description, IsFix = isFix };
        }

        /// <summary>
        /// Saves one antivirus header with the given counts and returns its id; withFinding adds a
        /// single finding row in group G, otherwise no details are saved.
        /// </summary>
        private static long SaveScan(PluginHost host, string scanType, string status, string launchContext, long detected = 0, long deleted = 0, bool withFinding = false)
        {
            return host.Store.SaveAntiVirusScanResult(
                new AntiVirus { ScanType = scanType, Status = status, LaunchContext = launchContext, VirusDetected = detected, VirusDeleted = deleted },
                withFinding ? new List<AntiVirusDetails> { Finding("f", "G", "c:\\f", "x") } : null);
        }
    }
}
