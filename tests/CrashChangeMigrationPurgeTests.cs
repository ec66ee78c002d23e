/*
 * Checks how the central data store writes app crashes, the system change tree, data-migration
 * records and age-based purges into their tables. Each test saves through host.Store, then reads
 * the child tables with raw SQL through host.Sql and asserts the foreign-key columns that tie each
 * child row to its parent. Raw SQL also fakes old timestamps, bad dates and a failing delete
 * trigger. Age turns days into a past unix time, and Crash and Diag build small reports tagged
 * with a name so their rows can be told apart.
 */
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// App crashes and BSODs (J45), the system change log (J46), data migration (J47) and the
    /// purges by age (J49), through the plug-in as the agent starts it.
    /// </summary>
    public class CrashChangeMigrationPurgeTests
    {
        [Fact]
        public async Task AppCrashIsLinkedToItsOwnEventsAndBsodsAndCountedInTheLast24Hours()
        {
            using var host = new PluginHost();
            // One crash is two days old and one is from now; each brings one event and one BSOD.
            Assert.True(await host.Store.SaveAppCrashDetailsAsync(Crash(DateTime.Now.AddDays(-2), "old")));
            Assert.True(host.Store.SaveAppCrash(Crash(DateTime.Now, "new")));

            // Only the BSOD of the crash of the last 24 hours counts.
            Assert.Equal(1, host.Store.GetAppCrashBsodCountInLast24Hours());
            Assert.Equal(1, await host.Store.GetAppCrashBsodCountInLast24HoursAsync());
            // The crash name is written to its Status, event title and BSOD key, so these joins
            // show that each child row carries its own crash's id.
            Assert.Equal("new", host.Sql("SELECT c.Status FROM AppCrashBsodDetails b JOIN AppCrashDetails c ON c.Id = b.AppCrash_id WHERE b.Key = 'new'"));
            Assert.Equal("new", host.Sql("SELECT c.Status FROM AppCrashEventDetails e JOIN AppCrashDetails c ON c.Id = e.AppCrash_id WHERE e.EventTitle = 'new'"));
        }

        [Fact]
        public void BsodStepsAreLinkedToTheirBsodAndBadInputGivesFalseOrNoCount()
        {
            using var host = new PluginHost();
            var crash = Crash(DateTime.Now, "b1");
            // One troubleshooting step with a two-item parameter list is attached to the single
            // BSOD.
            crash.BSODs[0].TroubleshootingSteps = new List<TroubleshootingSteps> { new TroubleshootingSteps { TipMessage = "tip", TaskType = "task", Parameters = new List<string> { "p1", "p2" } } };
            Assert.True(host.Store.SaveAppCrash(crash));

            // List values are stored joined with commas, both the step parameters and the
            // bug-check parameters.
            Assert.Equal("b1", host.Sql("SELECT b.Key FROM AppCrashTroubleshootingSteps t JOIN AppCrashBsodDetails b ON b.Id = t.AppCrashBsod_id"));
            Assert.Equal("p1,p2", host.Sql("SELECT Parameters FROM AppCrashTroubleshootingSteps"));
            Assert.Equal("1,2", host.Sql("SELECT BugCheckParams FROM AppCrashBsodDetails"));

            // A null report is refused; a BSOD without parameters fails the whole save.
            Assert.False(host.Store.SaveAppCrash(null));
            var noParams = Crash(DateTime.Now, "b2");
            noParams.BSODs[0].BugCheckParams = null;
            Assert.False(host.Store.SaveAppCrash(noParams));
            // The failed save left no crash row, so the first crash is still the only one.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM AppCrashDetails"));

            // A crash time that does not parse makes the whole count 0.
            Assert.True(host.Store.SaveAppCrash(Crash(DateTime.Now, "b3")));
            Assert.Equal(2, host.Store.GetAppCrashBsodCountInLast24Hours());
            // With one DateTime value that no longer parses, the count drops from 2 to 0 rather
            // than to 1.
            host.Sql("UPDATE AppCrashDetails SET DateTime = 'not a date' WHERE Status = 'b3'");
            Assert.Equal(0, host.Store.GetAppCrashBsodCountInLast24Hours());
        }

        [Fact]
        public async Task SystemChangeLogStoresEveryKindOfChangeLinkedToItsParent()
        {
            using var host = new PluginHost();
            // One change of each kind: a startup program, a service, and an added program with one
            // property. The removed list holds a null entry and a program, and a dock carries a
            // nested port device and a nested property to test the parent links.
            var info = new SystemChangeInfo
            {
                Date = "2024-05-01",
                Status = "Changed",
                StartupProgramsChanges = new List<StartupProgramsChange> { new StartupProgramsChange { ProgramName = "Updater", ProgramStatus = "Enabled" } },
                ServiceChanges = new List<ServiceChange> { new ServiceChange { ServiceName = "Spooler", ServiceStatus = "Stopped" } },
                SoftwareChanges = new SoftwareChanges
                {
                    ProgramsAdded = new List<ProgramsAdded> { new ProgramsAdded { ProgramName = "Editor", Properties = new List<ProgramsProperty> { new ProgramsProperty { LocalizedName = "Version", Value = "2.0" } } } },
                    ProgramsRemoved = new List<ProgramsAdded> { null, new ProgramsAdded { ProgramName = "Player" } },
                },
                HardwareChanges = new HardwareChanges
                {
                    HardwareAdded = new List<HardwareAdded>
                    {
                        new HardwareAdded
                        {
                            Name = "Dock", DeviceID = "DOCK1", Capabilities = new List<string> { "usb", "hdmi" },
                            Properties = new List<Propertiesx> { new Propertiesx { Key = "fw", Name = "Firmware", Value = "1.2", Properties = new List<Propertiesx> { new Propertiesx { Key = "rev", Value = "b" } } } },
                            Devices = new List<HardwareDevice> { new HardwareDevice { Name = "Port", DeviceGUID = "G1", HwDeviceProperties = new List<HwDeviceProperties> { new HwDeviceProperties { Key = "speed", Value = "10G" } } } },
                        },
                    },
                },
            };

            Assert.True(await host.Store.SaveSystemChangeAsync(info));

            Assert.Equal("Changed", host.Sql("SELECT Status FROM SystemChanges"));
            // Startup and service changes share a table, told apart by Type, and every row points
            // at SystemChanges row 1 of the fresh store.
            Assert.Equal("Updater:StartupPrograms:1,Spooler:Services:1", host.Sql("SELECT group_concat(Name || ':' || Type || ':' || SystemChanges_id) FROM SystemProgramServiceChange"));
            // The null entry in ProgramsRemoved leaves no row, and added and removed programs
            // share a table told apart by ProgramType.
            Assert.Equal("Editor:ProgramsAdded:1,Player:ProgramsRemoved:1", host.Sql("SELECT group_concat(ProgramName || ':' || ProgramType || ':' || SystemChanges_id) FROM SystemSoftwareChanges"));
            Assert.Equal("Version=2.0:Editor", host.Sql("SELECT p.LocalizedName || '=' || p.Value || ':' || s.ProgramName FROM SystemSoftwarePropertyChanges p JOIN SystemSoftwareChanges s ON s.Id = p.SoftwareChanges_id"));
            // The nested port has no HardwareType, takes the dock's capabilities and records the
            // dock's DeviceID as its parent.
            Assert.Equal("Dock:ProgramsAdded:usb,hdmi:1|Port:-:usb,hdmi:1:DOCK1", host.Sql("SELECT group_concat(Name || ':' || ifnull(HardwareType, '-') || ':' || Capabilities || ':' || SystemChanges_id || ifnull(':' || ParentDeviceId, ''), '|') FROM SystemHardwareChanges"));
            // A property points at its hardware row; a nested one only names its parent's key.
            Assert.Equal("fw:Dock,rev:fw:-,speed:Port", host.Sql("SELECT group_concat(p.Key || ':' || ifnull(p.ParentKey || ':', '') || ifnull(h.Name, '-')) FROM SystemHardwarePropertyChanges p LEFT JOIN SystemHardwareChanges h ON h.Id = p.SystemHardwareChange_id"));

            // A null change is refused, and the stored change stays the only one.
            Assert.False(host.Store.SaveSystemChangeDetails(null));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM SystemChanges"));
        }

        [Fact]
        public async Task DataMigrationSettingsAndCommonFilesAreSavedAndReadBack()
        {
            using var host = new PluginHost();
            // The start time is cut to whole seconds so it compares equal after being stored and
            // read back.
            DateTime now = DateTime.Now, start = now.AddHours(-1).AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            Assert.True(host.Store.SaveCdmDataMigration(new CdmDataMigration { Id = "M1", StartDate = start, EndDate = start.AddMinutes(5), SourcePC = "PC-A", TimeElapsedInSeconds = 300, MigrationReportPath = "r.html" }));
            Assert.True(await host.Store.SaveDataMigrationSettingsAsync(new DataMigrationSettings { DataMigrationId = "M1", SuccessSettingsCount = 3, SkippedSettingsCount = 1, DataTransferredInBytes = 99 }));
            Assert.True(host.Store.SaveDataMigrationCommonFiles(new DataMigrationCommonFiles { DataMigrationId = "M1", SuccessFileCount = 7, SkippedFileCount = 2, DataTransferredInBytes = 500, FileBackedUpOrReplacedCount = 4, AlreadyExistingDataInBytes = 60 }));

            var migration = Assert.Single(await host.Store.GetCdmDataMigrationsAsync());
            Assert.Equal(("M1", start, start.AddMinutes(5), "PC-A", 300L, "r.html"), (migration.Id, migration.StartDate, migration.EndDate, migration.SourcePC, migration.TimeElapsedInSeconds, migration.MigrationReportPath));
            var activity = Assert.Single(host.Store.GetCdmActivityDetails());
            // The activity view of the same migration reports NoDataMigration as its status.
            Assert.Equal(("M1", start, ECdmReqMsg.NoDataMigration), (activity.Id, activity.StartDate, activity.MigrationStatus));

            var settings = await host.Store.GetMigrationSettingsByMigrationIdAsync("M1");
            Assert.Equal((3, 1, 99L), (settings.SuccessSettingsCount, settings.SkippedSettingsCount, settings.DataTransferredInBytes));
            Assert.Equal(3, Assert.Single(await host.Store.GetDataMigrationSettingsAsync()).SuccessSettingsCount);
            var files = host.Store.GetMigrationCommonFilesByMigrationId("M1");
            Assert.Equal((7, 2, 500L, 4, 60L), (files.SuccessFileCount, files.SkippedFileCount, files.DataTransferredInBytes, files.FileBackedUpOrReplacedCount, files.AlreadyExistingDataInBytes));
            Assert.Equal("M1", Assert.Single(host.Store.GetDataMigrationCommonFiles()).DataMigrationId);
        }

        [Fact]
        public async Task DataMigrationUpdatesKeepTheStartAndTheRowPerMigrationAndUnknownIdsGiveNull()
        {
            using var host = new PluginHost();
            DateTime start = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Local);
            Assert.True(await host.Store.SaveCdmDataMigrationAsync(new CdmDataMigration { Id = "M1", StartDate = start, EndDate = start, SourcePC = "PC-A" }));
            // Saving M1 again updates its row: StartDate keeps the first value while EndDate and
            // SourcePC take the new ones.
            Assert.True(host.Store.SaveCdmDataMigration(new CdmDataMigration { Id = "M1", StartDate = start.AddDays(1), EndDate = start.AddHours(2), SourcePC = "PC-B" }));
            var migration = Assert.Single(host.Store.GetCdmDataMigration());
            Assert.Equal((start, start.AddHours(2), "PC-B"), (migration.StartDate, migration.EndDate, migration.SourcePC));

            // A zero date reads back as MinValue through the activity list.
            host.Sql("UPDATE DataMigration SET EndDate = 0");
            Assert.Equal(DateTime.MinValue, Assert.Single(await host.Store.GetCDMActivityDetailsAsync()).EndDate);

            // Settings and common files each keep one row per migration id, holding the later
            // save's counts.
            Assert.True(host.Store.SaveDataMigrationSettings(new DataMigrationSettings { DataMigrationId = "M1", SuccessSettingsCount = 1 }));
            Assert.True(host.Store.SaveDataMigrationSettings(new DataMigrationSettings { DataMigrationId = "M1", SuccessSettingsCount = 5 }));
            Assert.True(await host.Store.SaveDataMigrationCommonFilesAsync(new DataMigrationCommonFiles { DataMigrationId = "M1", SuccessFileCount = 1 }));
            Assert.True(host.Store.SaveDataMigrationCommonFiles(new DataMigrationCommonFiles { DataMigrationId = "M1", SuccessFileCount = 8 }));
            Assert.Equal(5, Assert.Single(host.Store.GetDataMigrationSettings()).SuccessSettingsCount);
            Assert.Equal(8, Assert.Single(await host.Store.GetDataMigrationCommonFilesAsync()).SuccessFileCount);

            // An id with no stored row gives null, and each save refuses a null record.
            Assert.Null(host.Store.GetMigrationSettingsByMigrationId("M2"));
            Assert.Null(await host.Store.GetMigrationCommonFilesByMigrationIdAsync(""));
            Assert.False(host.Store.SaveCdmDataMigration(null));
            Assert.False(host.Store.SaveDataMigrationSettings(null));
            Assert.False(host.Store.SaveDataMigrationCommonFiles(null));
        }

        [Fact]
        public async Task EveryPurgeRemovesOnlyRowsOlderThanTheFrequency()
        {
            using var host = new PluginHost();
            ICentralDataStore s = host.Store;
            // Each entry pairs a table with its sync and async purge, each taking an age in days.
            var purges = new (string Table, Func<int, bool> Purge, Func<int, Task<bool>> PurgeAsync)[]
            {
                ("AntiVirus", s.DeleteAntiVirus, s.DeleteAntiVirusAsync),
                ("AntiVirusDetails", s.DeleteAntiVirusDetails, s.DeleteAntiVirusDetailsAsync),
                ("AppCrashBsodDetails", s.DeleteAppCrashBsodDetails, s.DeleteAppCrashBsodDetailsAsync),
                ("AppCrashDetails", s.DeleteAppCrashDetails, s.DeleteAppCrashDetailsAsync),
                ("AppCrashEventDetails", s.DeleteAppCrashEventDetails, s.DeleteAppCrashEventDetailsAsync),
                ("AppCrashTroubleshootingSteps", s.DeleteAppCrashTroubleshootingSteps, s.DeleteAppCrashTroubleshootingStepsAsync),
                ("AVDetails", s.DeleteAVDetails, s.DeleteAVDetailsAsync),
                ("CaseDetails", s.DeleteCaseDetails, s.DeleteCaseDetailsAsync),
                ("CleanFileDetails", s.DeleteCleanFileDetailsMap, s.DeleteCleanFileDetailsMapAsync),
                ("CleanFile", s.DeleteCleanFilesMap, s.DeleteCleanFilesMapAsync),
                ("DriverInstall", s.DeleteDriverInstall, s.DeleteDriverInstallAsync),
                ("DriverScan", s.DeleteDriverScan, s.DeleteDriverScanAsync),
                ("DriverScanDetails", s.DeleteDriverScanDetails, s.DeleteDriverScanDetailsAsync),
                ("InventoryDetails", s.DeleteInventoryDetails, s.DeleteInventoryDetailsAsync),
                ("HardwareDiagResults", s.DeleteHardwareDiagResults, s.DeleteHardwareDiagResultsAsync),
                ("OptimizeNetworkDetails", s.DeleteOptimizeNetworkDetailsMap, s.DeleteOptimizeNetworkDetailsMapAsync),
                ("OptimizeNetwork", s.DeleteOptimizeNetworkMap, s.DeleteOptimizeNetworkMapAsync),
                ("SystemHardwareChanges", s.DeleteSystemHardwareChanges, s.DeleteSystemHardwareChangesAsync),
                ("SystemHardwarePropertyChanges", s.DeleteSystemHardwarePropertyChanges, s.DeleteSystemHardwarePropertyChangesAsync),
                ("SystemProgramServiceChange", s.DeleteSystemProgramServiceChange, s.DeleteSystemProgramServiceChangeAsync),
                ("SystemSoftwareChanges", s.DeleteSystemSoftwareChanges, s.DeleteSystemSoftwareChangesAsync),
                ("SystemSoftwarePropertyChanges", s.DeleteSystemSoftwarePropertyChanges, s.DeleteSystemSoftwarePropertyChangesAsync),
                ("TunePerformanceDetails", s.DeleteTunePerformanceDetailsMap, s.DeleteTunePerformanceDetailsMapAsync),
                ("TunePerformance", s.DeleteTunePerformanceMap, s.DeleteTunePerformanceMapAsync),
            };
            // Three rows per table: one past 30 days, one just inside 30 and one inside 10.
            long[] ages = { Age(30.5), Age(29.9), Age(9) };

            foreach (var (table, purge, purgeAsync) in purges)
            {
                // AVDetails keeps its age in ModifiedDate, and every other table here uses
                // ModifiedTime; only that column is filled.
                string column = table == "AVDetails" ? "ModifiedDate" : "ModifiedTime";
                host.Sql($"INSERT INTO {table} ({column}) VALUES (@a), (@b), (@c)", ("@a", ages[0]), ("@b", ages[1]), ("@c", ages[2]));

                // purge(30) takes only the 30.5-day row, then purgeAsync(10) takes the 29.9-day
                // row. A repeat purge(30) removes nothing yet still returns true.
                Assert.True(purge(30), table);
                Assert.Equal($"{ages[1]},{ages[2]}", host.Sql($"SELECT group_concat({column}) FROM {table}"));
                Assert.True(await purgeAsync(10), table);
                Assert.Equal($"{ages[2]}", host.Sql($"SELECT group_concat({column}) FROM {table}"));
                Assert.True(purge(30), table);
                Assert.Equal(1L, host.Sql($"SELECT COUNT(*) FROM {table}"));
            }
        }

        [Fact]
        public async Task HardwareDiagPurgeRemovesTheDetailsOfTheRowsItRemovesOrNothingOnFailure()
        {
            using var host = new PluginHost();
            // Two results, each with two detail rows; the old one is then aged to 31 days.
            Assert.True(host.Store.SaveHwDiagResult(Diag("old")));
            Assert.True(host.Store.SaveHwDiagResult(Diag("new")));
            host.Sql("UPDATE HardwareDiagResults SET ModifiedTime = @time WHERE ScriptResult = 'old'", ("@time", Age(31)));

            Assert.True(host.Store.DeleteHardwareDiagResults(30));

            // Only the old result is gone, and its details with it; the new result keeps both of
            // its details.
            Assert.Equal("new", Assert.Single(host.Store.GetHardwareDiags()).ScriptResult);
            Assert.Equal(new[] { "new-1", "new-2" }, host.Store.GetHardwareDiagResultDetails().Select(d => d.DeviceId).Order());

            // A parent delete that fails takes the deletes of its details back with it.
            host.Sql("CREATE TRIGGER KeepDiags BEFORE DELETE ON HardwareDiagResults BEGIN SELECT RAISE(ABORT, 'kept'); END");
            // The remaining result is now due, so the purge reaches the trigger and reports false.
            host.Sql("UPDATE HardwareDiagResults SET ModifiedTime = @time", ("@time", Age(31)));
            Assert.False(await host.Store.DeleteHardwareDiagResultsAsync(30));
            Assert.Equal(2, host.Store.GetHardwareDiagResultDetails().Count);
            Assert.Single(host.Store.GetHardwareDiags());
        }

        /// <summary>
        /// Days may be fractional, as with 30.5 and 29.9 above; the result is the unix time that
        /// many days before now.
        /// </summary>
        private static long Age(double days)
        {
            return DateTime.Now.AddDays(-days).ToUnixTimeStamp();
        }

        /// <summary>
        /// The name goes into Status, the event title and the BSOD key. DateTime uses the sortable
        /// format, and the BSOD carries two bug-check parameters.
        /// </summary>
        private static AppCrash Crash(DateTime time, string name)
        {
            return new AppCrash
            {
                DateTime = time.ToString("s"),
                Status = name,
                Events = new List<Event> { new Event { EventTitle = name, EventDetail = "detail" } },
                BSODs = new List<Bsod> { new Bsod { Key = name, BugCheckCode = "0x50", BugCheckParams = new List<string> { "1", "2" } } },
            };
        }

        /// <summary>
        /// Detail device ids are name-1 and name-2, so each result's details can be told apart
        /// after a purge.
        /// </summary>
        private static HardwareDiagResults Diag(string name)
        {
            return new HardwareDiagResults
            {
                SourceType = EDiagnosticFlowType.QuickScan,
                ScanSource = EScanSource.Manual,
                ScriptResult = name,
                HardwareDiagResultDetails = new List<HardwareDiagResultDetails> { new HardwareDiagResultDetails { DeviceId = name + "-1" }, new HardwareDiagResultDetails { DeviceId = name + "-2" } },
            };
        }
    }
}
