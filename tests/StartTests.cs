/*
 * Checks the plug-in's start path end to end. Each test builds a PluginHost and then asserts on
 * what start wrote or on what the store returns afterwards; the host gives access to the plug-in,
 * its store, the agent and raw SQL on its database. Restart, with or without an anonymous object
 * of start values, shows what survives a second start against the same folder. The last test
 * instead copies the test output folder, runs Example.dll as a separate dotnet process, and then
 * opens the resulting database with a host created with start: false.
 */
using System.Diagnostics;
using System.Net;
using System.Text.Json;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Utilities;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// The start path and its jobs (J01-J07): the plug-in started as the example starts it.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartGivesThePluginIdentityAndStops()
        {
            using var host = new PluginHost();

            var info = host.Plugin.GetAgentPluginInfo();

            // Packing the four identity fields into one tuple makes a mismatch show all of them in
            // a single failure message.
            Assert.Equal(("CentralDataStore", "1.0", "1.0", true), (info.PluginName, info.PluginVersion, info.PluginApiVersion, info.PluginEnabled));
            Assert.Equal(Guid.Parse("7c9e6679-7425-40de-944b-e07fc1f90ae7"), info.PluginGuid);
            // Start must also have created CentralDataStore.db in the host folder.
            Assert.True(File.Exists(Path.Combine(host.Folder, "CentralDataStore.db")));
            // Stops explicitly; the using declaration still disposes the host when the method
            // ends.
            host.Stop();
        }

        /// <summary>
        /// Damages the schema while the plug-in is stopped. A repair start must then re-add the
        /// three dropped columns, remove the added Version column and the PcdrScan table, and
        /// recreate SiteConfigSettings.
        /// </summary>
        [Fact]
        public void RepairStartBringsInTheColumnsItAddsAndRunsAgain()
        {
            using var host = new PluginHost();
            // The tables are altered only after Stop, so the plug-in is not running while its
            // schema changes.
            host.Stop();
            host.Sql("ALTER TABLE DeviceDetails DROP COLUMN OOBEDate");
            host.Sql("ALTER TABLE MyAccountDetails DROP COLUMN IdToken");
            host.Sql("ALTER TABLE BsodAlertDetails DROP COLUMN ModifiedTime");
            host.Sql("ALTER TABLE DeviceDetails ADD COLUMN Version TEXT");
            host.Sql("CREATE TABLE PcdrScan (Id INTEGER)");
            host.Sql("DROP TABLE SiteConfigSettings");

            // The repair start is chosen by IsRepairInstall in the anonymous start values.
            host.Restart(new { IsRepairInstall = true, ServiceTag = "TAG0001" });
            // A plain start follows the repair, and the assertions run after both starts, so the
            // repaired schema must also survive a normal start.
            host.Restart();

            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM pragma_table_info('DeviceDetails') WHERE name = 'OOBEDate'"));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM pragma_table_info('MyAccountDetails') WHERE name = 'IdToken'"));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM pragma_table_info('BsodAlertDetails') WHERE name = 'ModifiedTime'"));
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM pragma_table_info('DeviceDetails') WHERE name = 'Version'"));
            // group_concat joins only the names that exist. The single expected name therefore
            // means SiteConfigSettings is back and PcdrScan is gone.
            Assert.Equal("SiteConfigSettings", host.Sql("SELECT group_concat(name) FROM sqlite_master WHERE name IN ('PcdrScan', 'SiteConfigSettings')"));
        }

        [Fact]
        public async Task SecondStartReusesTheKeyAndReadsWhatTheFirstEncrypted()
        {
            using var host = new PluginHost();
            string key = await host.Store.GetRandomSecureKeyAsync();
            // The third argument asks for an encrypted value; the raw read below finds something
            // other than the plain text.
            Assert.True(host.Store.SaveAppSettingValue(EAppSetting.SDDKey, "secret", true));
            Assert.NotEqual("secret", host.Sql("SELECT Value FROM AppSettings WHERE Key = 'SDDKey'"));

            // The restart is the point of the test: the earlier ciphertext can decrypt to "secret"
            // only if the same key came back.
            host.Restart();

            Assert.Equal(key, await host.Store.GetRandomSecureKeyAsync());
            Assert.Equal("secret", host.Store.GetAppSettingValue(EAppSetting.SDDKey));
            // The key row itself is kept with IsEncrypted = 0, and its raw value equals the key
            // the store returns.
            Assert.Equal(key, host.Sql("SELECT Value FROM AppSettings WHERE Key = 'EncryptDecryptKey' AND IsEncrypted = 0"));
        }

        [Fact]
        public async Task InstallDetailsFromTheSettingsFileAreSavedAtFirstStart()
        {
            using var host = new PluginHost();

            var install = await host.Store.GetInstallDetailsAsync();

            // Version, build and project type must already be saved by the first start, with no
            // call from the test.
            Assert.Equal(("1.0.0", "PROD", EProjectType.Consumer), (install.Version, install.Build, install.ProjectType));
            // InstallBinDir is the host folder, and InstallDir is that folder's parent.
            Assert.Equal((host.Folder, Path.GetDirectoryName(host.Folder)), (install.InstallBinDir, install.InstallDir));
            Assert.Equal(ApplicationConstants.SupportedLanguages, await host.Store.GetSupportedLanguagesAsync());
            // No upgrade has happened on a first start, so the upgrade timestamp reads as 0.
            Assert.Equal(0, await host.Store.GetUpgradeUnixTimestampAsync());
        }

        [Fact]
        public async Task FirstStartCheckAndUpgradeTimeFollowTheStoredFlagsAndTheRegistry()
        {
            using var host = new PluginHost();
            // A fresh store reports a first service start.
            Assert.True(await host.Store.CheckIfFirstServiceStartAsync());

            host.Store.SaveAppSettingValue(EAppSetting.IsFirstServiceStartMspCompleted, "true");
            host.Store.SaveAppSettingValue(EAppSetting.IsUpgradeServiceStartMspCompleted, "true");
            // The test sets both completion flags together before checking, so it does not show
            // whether either flag alone turns the check false.
            Assert.False(await host.Store.CheckIfFirstServiceStartAsync());

            // A repair start records the stored version as the one upgraded from.
            host.Restart(new { IsRepairInstall = true, IsUpgrade = true, ServiceTag = "TAG0001" });
            // After the repair-and-upgrade start the check is true again, even though both flags
            // were stored as completed before it.
            Assert.True(await host.Store.CheckIfFirstServiceStartAsync());
            // The timestamp must fall within the last minute, so it was taken during this Restart.
            Assert.InRange(await host.Store.GetUpgradeUnixTimestampAsync(), DateTime.Now.AddMinutes(-1).ToUnixTimeStamp(), DateTime.Now.ToUnixTimeStamp());
            Assert.Equal("1.0.0", host.Store.GetInstallDetails().UpgradedFrom);
        }

        [Fact]
        public async Task DeviceDetailsFromTheStandInAreSavedAndChangesRaiseEvents()
        {
            // The anonymous object carries the start values this test expects to find saved as
            // device details.
            using var host = new PluginHost(new { IsFirstServiceStart = true, ServiceTag = "ABC1234", Model = "M1" });

            var device = await host.Store.GetDeviceDetailsAsync();
            // DeviceName comes from Environment.MachineName, not from the start values.
            Assert.Equal(("ABC1234", "M1", Environment.MachineName), (device.ServiceTag, device.Model, device.DeviceName));
            // The raw column differs from the read value, so ServiceTag is not stored as plain
            // text.
            Assert.NotEqual("ABC1234", host.Sql("SELECT ServiceTag FROM DeviceDetails"));
            // With no end-of-life date stored, the remaining days are 0.
            Assert.Equal(0, await host.Store.GetSystemEndOfLifeRemainingDaysAsync());

            device.OSVersion = "99.0";
            device.SystemEndOfLife = DateTime.Now.AddDays(10).ToUnixTimeStamp();
            Assert.True(await host.Store.SaveDeviceDetailsAsync(device));
            // Changing OSVersion raises exactly one OSVersionChange event on this save.
            Assert.Single(host.Raised(ECentralDataStoreEvents.OSVersionChange));
            // An end of life set ten days after now reads back as exactly 10 remaining days.
            Assert.Equal(10, await host.Store.GetSystemEndOfLifeRemainingDaysAsync());

            device.ServiceTag = "OTHER99";
            // A different service tag is refused. The save returns false, raises ServiceTagChanged
            // once and leaves ABC1234 stored.
            Assert.False(await host.Store.SaveDeviceDetailsAsync(device));
            Assert.Single(host.Raised(ECentralDataStoreEvents.ServiceTagChanged));
            Assert.Equal("ABC1234", host.Store.GetDeviceDetails().ServiceTag);
        }

        [Fact]
        public async Task SubClientTypeIsDecidedAtStartAndSavedAgain()
        {
            using var host = new PluginHost();
            // A default start decides Consumer.
            Assert.Equal(EProjectType.Consumer, await host.Store.GetSubClientTypeAsync());

            // The ProtectedServiceTag value is stored before "SA" is saved as part of the setup
            // for the Commercial result; the test does not show the result without it.
            host.Store.SaveAppSettingValue(EAppSetting.ProtectedServiceTag, "x");

            Assert.True(await host.Store.SaveSubClientTypeAsync("SA"));
            Assert.Equal(EProjectType.Commercial, await host.Store.GetSubClientTypeAsync());
            // An unknown type name is refused with false.
            Assert.False(await host.Store.SaveSubClientTypeAsync("NoSuchType"));
        }

        [Fact]
        public async Task ProxyIsSavedEncryptedAndAppliedWhenTheAgentRaisesTheUpdate()
        {
            using var host = new PluginHost();
            var proxy = new Proxy { ProxyOption = EProxyOption.Manual, ProxyAddress = "127.0.0.1", ProxyPort = 3128, ProxyDomain = "corp", ProxyUserName = "user", ProxySecretCode = "pw" };

            Assert.True(await host.Store.SaveProxyAsync(proxy));
            Assert.Single(host.Raised(ECentralDataStoreEvents.ProxyDetailsChangedEvent));
            // The raw Address column differs from the address, so it is not stored as plain text.
            Assert.NotEqual("127.0.0.1", host.Sql("SELECT Address FROM ProxySettings"));

            var stored = await host.Store.GetProxyAsync();
            // Every field round-trips through decryption, and IsAuthenticationRequired reads true
            // with a user name and secret set.
            Assert.Equal((EProxyOption.Manual, "127.0.0.1", 3128, "corp", "user", "pw", true),
                (stored.ProxyOption, stored.ProxyAddress, stored.ProxyPort, stored.ProxyDomain, stored.ProxyUserName, stored.ProxySecretCode, stored.IsAuthenticationRequired));

            // Raising UpdatedWebRequestProxy through the agent must set
            // WebRequest.DefaultWebProxy, a process-wide setting, to a WebProxy built from address
            // and port.
            host.Agent.RaiseEvent(ECentralDataStoreEvents.UpdatedWebRequestProxy.ToString(), this, new Torritix.Client.Framework.Common.EventManagerArgs());
            var applied = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
            Assert.Equal(new Uri("http://127.0.0.1:3128/"), applied.Address);

            // A stored row with an address but no proxy or connection type is a manual proxy.
            host.Sql("UPDATE ProxySettings SET ProxyType = '', ConnectionType = NULL");
            var addressOnly = await host.Store.GetProxyAsync();
            Assert.Equal((EProxyOption.Manual, "127.0.0.1"), (addressOnly.ProxyOption, addressOnly.ProxyAddress));
        }

        [Fact]
        public void ProgramStartReadsTheSettingsFileBesideIt()
        {
            // Uses a unique temp folder per run so runs cannot share files; the finally block
            // deletes it even when an assertion fails.
            string program = Path.Combine(Path.GetTempPath(), "cds-tests", Guid.NewGuid().ToString("N"));
            try
            {
                CopyProgram(program);
                // Writes standins.json beside Example.dll with the start values for the run.
                File.WriteAllText(Path.Combine(program, "bin", "standins.json"), JsonSerializer.Serialize(new { IsFirstServiceStart = true, ServiceTag = "TAG0001" }));
                // The settings file sits in bin, beside the program, not in the run folder used as
                // working directory.
                string settings = Path.Combine(program, "bin", "applicationSettings.json");

                // Without the settings file the start fails.
                File.Move(settings, settings + ".away");
                // A nonzero exit code is all that is checked for the failed start.
                Assert.NotEqual(0, RunProgram(program));

                // A Project value that names no project type is stored as SA.
                File.WriteAllText(settings, "{\"Version\":\"2.0\",\"Project\":\"NoSuchProject\",\"Build\":\"\"}");
                // With the settings file back, the run must exit with 0.
                Assert.Equal(0, RunProgram(program));
                // This host only opens the database the run left in its working folder; with
                // start: false it is used for queries alone.
                using var host = new PluginHost(start: false, folder: Path.Combine(program, "run"));
                // Version comes from the file and an empty Build is stored as PROD; the three
                // columns are joined into one string for a single compare.
                Assert.Equal("SA|2.0|PROD", host.Sql("SELECT ProjectType || '|' || Version || '|' || Build FROM InstallDetails"));
            }
            finally
            {
                if (Directory.Exists(program))
                {
                    Directory.Delete(program, true);
                }
            }
        }

        /// <summary>
        /// Mirrors the test output folder, subfolders included, into program/bin so Example.dll
        /// runs with its dependencies, then creates program/run as its working folder.
        /// </summary>
        private static void CopyProgram(string program)
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(program, "bin", Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Directory.CreateDirectory(Path.Combine(program, "run"));
        }

        /// <summary>
        /// Starts dotnet on bin/Example.dll from the run folder and returns the process exit code.
        /// </summary>
        private static int RunProgram(string program)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(program, "bin", "Example.dll"))
            {
                WorkingDirectory = Path.Combine(program, "run"),
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            using var process = Process.Start(start);
            // Both redirected streams are read, so neither pipe fills and stalls the child before
            // WaitForExit returns.
            process.StandardError.ReadToEndAsync();
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
