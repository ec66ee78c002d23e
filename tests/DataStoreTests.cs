/*
 * Exercises the central data store through a PluginHost that exposes the store, the plug-in's unit
 * of work and a raw SQL helper. Each test builds a fresh host, which its using declaration
 * disposes. The tests compare the schema on a new file with the assembly's FluentNHibernate
 * mappings and save preferences, then read them back after a Restart. They also write entities
 * straight through the repository, check that saving an existing preference updates its row, use a
 * read after a nested commit, and purge scans by age. Sql serves both to inspect tables and to
 * backdate rows before a store call.
 */
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// The store through the plug-in: schema on a new file, preferences (J10), and the unit-of-work
    /// rules the jobs rest on.
    /// </summary>
    public class DataStoreTests
    {
        [Fact]
        public void NewFolderGetsEveryMappedTable()
        {
            using var host = new PluginHost();
            // Only types whose immediate base type is a constructed ClassMap<> are counted, so the
            // expected table count is the number of direct mappings.
            long maps = typeof(CentralDataStore).Assembly.GetTypes()
                .Count(t => t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(FluentNHibernate.Mapping.ClassMap<>));

            // SQLite creates sqlite_sequence itself for AUTOINCREMENT keys rather than from a
            // mapping, so it is left out. COUNT(*) comes back as a 64-bit integer, which is why
            // the expected count is kept as a long.
            Assert.Equal(maps, host.Sql("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name <> 'sqlite_sequence'"));
            // Besides the total, one table is checked by name.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM sqlite_master WHERE name = 'AlertRecommendations'"));
        }

        [Fact]
        public async Task PreferencesAreSavedReadFromASecondInstanceAndDeleted()
        {
            using var host = new PluginHost();
            // SavePreferenceValue reports success as a bool, and the value is first read back from
            // the same instance before any restart.
            Assert.True(host.Store.SavePreferenceValue(EPreference.IdentificationInformation, "abc"));
            Assert.Equal("abc", host.Store.GetPreferenceValue(EPreference.IdentificationInformation));

            // The read after Restart shows that the value came from the file and not from memory
            // held by the first instance.
            host.Restart();
            Assert.Equal("abc", await host.Store.GetPreferenceValueAsync(EPreference.IdentificationInformation));
            // Saving the whole dictionary replaces the stored value for the key. The list
            // afterwards holds only "def".
            Assert.True(await host.Store.SaveAllPreferencesAsync(new Dictionary<EPreference, string> { [EPreference.IdentificationInformation] = "def" }));
            // The list is keyed by the preference name as a string, not by EPreference.
            Assert.Equal(new Dictionary<string, string> { ["IdentificationInformation"] = "def" }, await host.Store.GetPreferencesListAsync());

            Assert.True(host.Store.DeletePreferences());
            Assert.Empty(await host.Store.GetPreferencesListAsync());
            // Once preferences are deleted, a missing preference reads as an empty string, not
            // null.
            Assert.Equal(string.Empty, host.Store.GetPreferenceValue(EPreference.IdentificationInformation));
        }

        [Fact]
        public void ModifiedTimeOfABlueScreenAndAScheduledScanIsStoredAndReadBack()
        {
            using var host = new PluginHost();
            // Rows are written through the plug-in's generic repository rather than the store API,
            // to check the ModifiedTime mapping of these two entities on its own.
            host.Plugin.UnitOfWork.Repository<Entities.BsodAlertDetails>().Create(new Entities.BsodAlertDetails { BugCheckCode = "0x9F", ModifiedTime = 1700000000 });
            host.Plugin.UnitOfWork.Repository<Entities.ScheduleScanDetails>().Create(new Entities.ScheduleScanDetails { ScanName = "HardwareScan", ModifiedTime = 1700000001 });

            // Restarting makes the values come back from the file rather than from a session
            // cache.
            host.Restart();

            // Assert.Single also checks that exactly one row of each entity was stored.
            Assert.Equal(1700000000, Assert.Single(host.Plugin.UnitOfWork.Repository<Entities.BsodAlertDetails>().Read()).ModifiedTime);
            Assert.Equal(1700000001, Assert.Single(host.Plugin.UnitOfWork.Repository<Entities.ScheduleScanDetails>().Read()).ModifiedTime);
        }

        [Fact]
        public void ValueChangedOnAStoredRowIsKeptAfterTheCommit()
        {
            using var host = new PluginHost();
            host.Store.SavePreferenceValue(EPreference.IdentificationInformation, "first");
            // The second save of the same key has to update the existing row instead of inserting
            // another one.
            host.Store.SavePreferenceValue(EPreference.IdentificationInformation, "second");

            // The table is read directly, bypassing the store's own reader.
            Assert.Equal("second", host.Sql("SELECT Value FROM Preferences WHERE Key = 'IdentificationInformation'"));
            // A count of 1 shows that the second save did not add a row.
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM Preferences"));
        }

        [Fact]
        public async Task ReadResultUsedAfterTheCommitAndNestedTransactionKeepTheOuterWork()
        {
            using var host = new PluginHost();
            // This stored scan is the one that the inventory rows below are attached to.
            Assert.True(await host.Store.SaveDriverScanAsync(new DriverScan { Status = EDriverScanStatus.Success, ScanType = EScanSource.Manual, LaunchContext = ELaunchContext.Default, SessionId = "s1" }));
            Assert.True(await host.Store.SaveUpToDateDriverInventoryInfoAsync(new List<DriverScanDetails> { new DriverScanDetails { DriverId = "D1", DriverTitle = "Audio" } }));

            // GetInventoryData begins a transaction, then reads through a method that begins and
            // commits one of its own, and matches the rows after that commit.
            var inventory = await host.Store.GetInventoryDataAsync();

            // Reading DriverId from the single row shows that the returned list is still usable
            // after both the inner and the outer commit.
            Assert.Equal("D1", Assert.Single(inventory).DriverId);
        }

        [Fact]
        public async Task PurgeByAgeRemovesOnlyTheOldRows()
        {
            using var host = new PluginHost();
            await host.Store.SaveDriverScanAsync(new DriverScan { Status = EDriverScanStatus.Success, SessionId = "old" });
            await host.Store.SaveDriverScanAsync(new DriverScan { Status = EDriverScanStatus.Success, SessionId = "new" });
            // Backdates the "old" scan by 40 days, past the 30-day cutoff used below, while "new"
            // keeps its save time.
            host.Sql("UPDATE DriverScan SET ModifiedTime = @time WHERE SessionId = 'old'", ("@time", DateTime.Now.AddDays(-40).ToUnixTimeStamp()));

            // The argument is an age in days. "old" at 40 days is removed, and "new", saved
            // moments ago, is kept.
            Assert.True(host.Store.DeleteDriverScan(30));

            // group_concat folds all remaining session ids into one string, so a leftover "old"
            // row would show up in it.
            Assert.Equal("new", host.Sql("SELECT group_concat(SessionId) FROM DriverScan"));
        }
    }
}
