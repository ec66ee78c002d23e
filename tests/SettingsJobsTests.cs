/*
 * Exercises settings, registration, account and contact storage through ICentralDataStore as a
 * caller would, then checks the results three ways: through the store's own reads, through raw SQL
 * on the store file, and through the agent events the host recorded. Each test starts a fresh
 * PluginHost, so no state carries over between tests. The host's using declaration stops the
 * plug-in and deletes the folder when the test ends. Raw SQL counts come back from SQLite as long
 * values, which is why the assertions compare them with 0L, 1L or 2L.
 */
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.Registration.Args;
using Xunit;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// Settings, registration and account jobs through ICentralDataStore: app settings (J08),
    /// deployment settings (J09), preferences (J10), site configuration (J11), custom catalog
    /// (J12), checksums (J13), registration (J14, J15), account tokens (J16), contacts (J17),
    /// service type (J18) and the first-row read (J48), then the rules those jobs rest on.
    /// </summary>
    public class SettingsJobsTests
    {
        [Fact]
        public async Task AppSettingsAreSavedPlainOrEncryptedAndReadBack()
        {
            using var host = new PluginHost();
            Assert.True(host.Store.SaveAppSettingValue(EAppSetting.CURR_SCAN_ID, "42"));
            // The third argument asks for encrypted storage. The raw-SQL check further down proves
            // the column does not hold the plain text, while the store's reads still return it.
            Assert.True(await host.Store.SaveAppSettingValueAsync(EAppSetting.SDDKey, "app-secret", true));
            Assert.True(host.Store.SaveAppSettingValue(EAppSetting.SYSTEM_REBOOT, "true"));
            Assert.True(host.Store.SaveAppSettingValue(EAppSetting.IsUIConnected, "true"));

            Assert.Equal("42", host.Store.GetAppSettingValue(EAppSetting.CURR_SCAN_ID));
            Assert.NotEqual("app-secret", host.Sql("SELECT Value FROM AppSettings WHERE Key = 'SDDKey'"));
            // CaptureLog takes a plain Action and restores standard error when that Action
            // returns. An async lambda would return at its first await, so the read is made
            // blocking with .Result to keep the whole call inside the capture. The log must name
            // the key and must never contain the secret.
            string log = PluginHost.CaptureLog(() => Assert.Equal("app-secret", host.Store.GetAppSettingsValueAsync(EAppSetting.SDDKey).Result));
            Assert.Contains("AppSetting key: SDDKey", log);
            Assert.DoesNotContain("app-secret", log);
            // The list is keyed by the enum member's name as text and holds decrypted values, so
            // the encrypted SDDKey reads back as "app-secret".
            var list = await host.Store.GetAppSettingsListAsync();
            Assert.Equal("app-secret", list["SDDKey"]);
            Assert.Equal("42", list["CURR_SCAN_ID"]);
            // Saving SYSTEM_REBOOT as "true" is expected to yield a true flag plus a timestamp.
            // The one-minute window on either side of now tolerates the time the test takes to
            // run.
            var reboot = await host.Store.GetSystemRebootInfoAsync();
            Assert.True(reboot.Item1);
            Assert.InRange(reboot.Item2, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.True(await host.Store.IsUIConnectedAsync());
        }

        [Fact]
        public async Task DeploymentSettingsAreSavedEncryptedReadAndDeleted()
        {
            using var host = new PluginHost();
            // Deployment settings live in their own DeploymentSettings table but follow the same
            // rule: the third argument chooses encryption, and reads return plain text.
            Assert.True(host.Store.SaveDeploymentDetails(EAppSetting.DeploymentEncryptionKey, "deploy-secret", true));
            Assert.True(await host.Store.SaveDeploymentDetailsAsync(EAppSetting.SigKey, "plain", false));

            Assert.NotEqual("deploy-secret", host.Sql("SELECT Value FROM DeploymentSettings WHERE Key = 'DeploymentEncryptionKey'"));
            string log = PluginHost.CaptureLog(() => Assert.Equal("deploy-secret", host.Store.GetDeploymentDetails(EAppSetting.DeploymentEncryptionKey)));
            Assert.Contains("DeploymentDetails key: DeploymentEncryptionKey", log);
            Assert.DoesNotContain("deploy-secret", log);
            Assert.Equal("plain", await host.Store.GetDeploymentDetailsAsync(EAppSetting.SigKey));

            // Both keys are deleted, once through the sync call and once through the async one. A
            // read of a missing key then gives an empty string, not null, and the table is left
            // empty.
            Assert.True(host.Store.DeleteDeploymentDetails(EAppSetting.DeploymentEncryptionKey));
            Assert.True(await host.Store.DeleteDeploymentDetailsAsync(EAppSetting.SigKey));
            Assert.Equal(string.Empty, host.Store.GetDeploymentDetails(EAppSetting.DeploymentEncryptionKey));
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM DeploymentSettings"));
        }

        [Fact]
        public async Task PreferencesSavedOneByOneOrAllAreListedAndDeleted()
        {
            using var host = new PluginHost();
            Assert.True(await host.Store.SavePreferenceValueAsync(EPreference.IdentificationInformation, "abc"));
            Assert.Equal("abc", host.Store.GetPreferenceValue(EPreference.IdentificationInformation));
            // Saving all preferences overwrites the earlier "abc". Passing null still returns true
            // and leaves the stored set untouched, as the dictionary comparison on the next
            // assertion shows.
            Assert.True(host.Store.SaveAllPreferences(new Dictionary<EPreference, string> { [EPreference.IdentificationInformation] = "def" }));
            Assert.True(host.Store.SaveAllPreferences(null));
            // xUnit compares dictionaries entry by entry, so this checks that exactly one
            // preference remains, keyed by its enum name.
            Assert.Equal(new Dictionary<string, string> { ["IdentificationInformation"] = "def" }, await host.Store.GetPreferencesListAsync());

            Assert.True(await host.Store.DeletePreferencesAsync());
            Assert.Empty(await host.Store.GetPreferencesListAsync());
        }

        [Fact]
        public async Task SiteConfigurationIsSavedReadDeletedAndDeactivationIsRaised()
        {
            using var host = new PluginHost();
            Assert.True(host.Store.SaveSiteConfigSettingsValue(ESiteConfigSettings.IS_ACTIVE, "true"));
            Assert.True(await host.Store.SaveSiteConfigSettingValueAsync(ESiteConfigSettings.DeviceRegistrationStatus, "false"));

            Assert.Equal("true", host.Store.GetSiteConfigSettingsValue(ESiteConfigSettings.IS_ACTIVE));
            Assert.Equal("false", await host.Store.GetSiteConfigSettingValueAsync(ESiteConfigSettings.DeviceRegistrationStatus));
            // Of the two saves, only DeviceRegistrationStatus set to "false" raises
            // DeviceDeactivated. The event's Tag carries the event name as a string.
            Assert.Equal("DeviceDeactivated", Assert.Single(host.Raised(ECentralDataStoreEvents.DeviceDeactivated)).Tag);

            Assert.True(host.Store.DeleteSiteConfigSettingValue(ESiteConfigSettings.DeviceRegistrationStatus));
            Assert.True(await host.Store.DeleteSiteConfigSettingValueAsync(ESiteConfigSettings.IS_ACTIVE));
            // After each key is deleted through a different overload, its read returns an empty
            // string and no rows remain.
            Assert.Equal(string.Empty, host.Store.GetSiteConfigSettingsValue(ESiteConfigSettings.DeviceRegistrationStatus));
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM SiteConfigSettings"));
        }

        [Fact]
        public async Task CustomCatalogIsSavedAndRemovedWhenNotEnabled()
        {
            using var host = new PluginHost();
            await host.Store.UpdateCustomCatalogDetailsAsync(new CustomCatalogDetails { DCRMEnabled = true, CatalogID = "C1", CatalogRevision = "r2" });
            var catalog = await host.Store.GetCustomCatalogDetailsAsync();
            Assert.Equal((true, "C1", "r2"), (catalog.DCRMEnabled, catalog.CatalogID, catalog.CatalogRevision));

            // A save with DCRMEnabled false removes the stored catalog rather than updating it, so
            // the next read returns null instead of a record.
            await host.Store.UpdateCustomCatalogDetailsAsync(new CustomCatalogDetails { DCRMEnabled = false, CatalogID = "C1" });
            Assert.Null(await host.Store.GetCustomCatalogDetailsAsync());
        }

        [Fact]
        public async Task CheckSumIsSavedAndReadPerDriverType()
        {
            using var host = new PluginHost();
            // The row's Type is the driver-type enum name as text, while reads take the enum
            // itself. A type never saved, such as Firmware, reads back as an empty string.
            Assert.True(host.Store.SaveCheckSumDetails(new CheckSumDetails { Type = EDriverType.Bios.ToString(), CheckSumValue = "abc" }));
            Assert.True(await host.Store.SaveCheckSumDetailsAsync(new CheckSumDetails { Type = EDriverType.Driver.ToString(), CheckSumValue = "def" }));

            Assert.Equal("abc", host.Store.GetCheckSumDetails(EDriverType.Bios));
            Assert.Equal("def", await host.Store.GetCheckSumDetailsAsync(EDriverType.Driver));
            Assert.Equal(string.Empty, host.Store.GetCheckSumDetails(EDriverType.Firmware));
        }

        [Fact]
        public async Task RegistrationIsSavedWithItsEventsReadUpdatedAndDeleted()
        {
            using var host = new PluginHost();
            Assert.True(host.Store.SaveRegistrationDetails(new RegisterResponse { RegistrationId = "R1", ConnectionString = "cs1" }));

            // Saving a first registration raises TenantRegistrationChanged once, carrying an empty
            // old tenant and the new id, and also raises RegistrationDetailsChanged once.
            var tenant = (RegistrationStatusChangeInfoEventArgs)Assert.Single(host.Raised(ECentralDataStoreEvents.TenantRegistrationChanged)).Tag;
            Assert.Equal((string.Empty, "R1", true, false), (tenant.OldTenantId, tenant.NewTenantId, tenant.IsSuccess, tenant.IsAnonymous));
            Assert.Single(host.Raised(ECentralDataStoreEvents.RegistrationDetailsChanged));
            var registration = await host.Store.GetRegistrationDetailsAsync();
            Assert.Equal(("R1", "cs1", false), (registration.RegistrationId, registration.ConnectionString, registration.IsAnonymousRegistration));
            Assert.InRange(registration.ModifiedDate, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            // Updating the connection string changes only that field, which the synchronous read
            // then confirms.
            Assert.True(await host.Store.UpdateConnectionStringAsync("cs2"));
            Assert.Equal("cs2", host.Store.GetRegistrationDetails().ConnectionString);

            Assert.True(await host.Store.DeleteRegistrationDetailsAsync());
            // After deletion the read still returns an object, but its RegistrationId is null, so
            // callers must test the field rather than the object.
            Assert.Null(host.Store.GetRegistrationDetails().RegistrationId);
        }

        [Fact]
        public async Task RegistrationErrorIsSavedWithItsEventAndRead()
        {
            using var host = new PluginHost();
            Assert.True(await host.Store.SaveRegistrationErrorAsync(new RegistrationError { ErrorCode = "E1", ErrorMessage = "m" }));

            var error = await host.Store.GetRegistrationErrorAsync();
            Assert.Equal(("E1", "m"), (error.ErrorCode, error.ErrorMessage));
            // A failure raises the same tenant event as a registration, with IsSuccess false, the
            // new error code and message, and an empty old code because no earlier error existed.
            var tenant = (RegistrationStatusChangeInfoEventArgs)Assert.Single(host.Raised(ECentralDataStoreEvents.TenantRegistrationChanged)).Tag;
            Assert.Equal((false, string.Empty, "E1", "m"), (tenant.IsSuccess, tenant.OldStatusCode, tenant.StatusCode, tenant.StatusMessage));
        }

        [Fact]
        public async Task AccountTokensAreSavedReadForTheRegisteredUserAndDeleted()
        {
            using var host = new PluginHost();
            Assert.True(host.Store.SaveMyAccountToken(new MyAccountDetails { RefereshToken = "r", AccessToken = "a", IdToken = "i", IsTdAccount = true }));
            var tokens = await host.Store.GetMyAccountDetailsForRegistrationAsync();
            Assert.Equal(("r", "a", "i"), (tokens.RefereshToken, tokens.AccessToken, tokens.IdToken));
            Assert.InRange(tokens.RefreshTokenModifiedTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            // Without a registration row, GetMyAccountDetails returns null even though tokens are
            // stored. GetMyAccountDetailsForRegistration returns them regardless.
            Assert.Null(host.Store.GetMyAccountDetails());

            // Once a named (non-anonymous) registration exists, the ordinary account read and the
            // Td check both see the saved tokens and flag.
            await host.Store.SaveRegistrationDetailsAsync(new RegisterResponse { RegistrationId = "R1" });
            Assert.Equal("a", (await host.Store.GetMyAccountDetailsAsync()).AccessToken);
            Assert.True(await host.Store.CheckIfTdUserAsync());

            Assert.True(await host.Store.DeleteMyAccountTokenAsync());
            // After deletion the registration-side read returns an object whose tokens are null.
            Assert.Null(host.Store.GetMyAccountDetailsForRegistration().RefereshToken);
        }

        [Fact]
        public async Task ContactsAndTheirAddressAreSavedReadAndDeleted()
        {
            using var host = new PluginHost();
            var primary = new CustomerContact { FirstName = "A", CompanyName = "Co", ShippingAddress = new Address { City = "X", TimeZone = "UTC" } };
            // The first argument is the primary contact and the second the other one. The read
            // keeps that order and attaches the shipping address to the first contact only.
            Assert.True(host.Store.SaveContactDetails(primary, new CustomerContact { FirstName = "B" }));

            var contacts = await host.Store.GetContactDetailsAsync();
            Assert.Equal(new[] { "A", "B" }, contacts.Select(c => c.FirstName));
            Assert.Equal(("X", "UTC", "Co"), (contacts[0].ShippingAddress.City, contacts[0].ShippingAddress.TimeZone, contacts[0].CompanyName));

            // Deleting shipping details drops only the address and keeps the contacts. Deleting
            // contacts afterwards empties the list.
            Assert.True(await host.Store.DeleteShippingDetailsAsync());
            Assert.Null(host.Store.GetContactDetails()[0].ShippingAddress);
            Assert.True(await host.Store.DeleteContactAsync());
            Assert.Empty(host.Store.GetContactDetails());
        }

        [Fact]
        public async Task ServiceTypeIsMeasuredService()
        {
            using var host = new PluginHost();
            Assert.Equal(EServiceType.MeasuredService, await host.Store.GetServiceTypeAsync());
        }

        [Fact]
        public async Task DynamicDataGivesTheFirstRowOfEachServedTable()
        {
            using var host = new PluginHost();
            // Three different tables each get one row. GetDynamicDataAsync takes a table name and
            // returns that table's first row, which the test assigns straight to the typed
            // variables; a name it does not serve, such as "Foo", gives null.
            Assert.True(await host.Store.SaveAssetDetailsAsync(new AssetDetails { CompanyNumber = "77", ProductLOB = "LOB" }));
            Assert.True(host.Store.SaveCurrentAppState(new StateInfo { IsUIBusy = true, CurrentOwner = EScanSource.Manual, Context = ELaunchContext.Default }));
            Assert.True(await host.Store.SaveAlertDetailsAsync(new[] { new AlertDetails { EventId = "E1", Commodity = "Battery", AlertRecommendations = new AlertRecommendations { RecommendationId = "REC1" } } }, "B1"));

            AssetDetails asset = await host.Store.GetDynamicDataAsync("AssetDetails");
            Assert.Equal(("77", "LOB"), (asset.CompanyNumber, asset.ProductLOB));
            StateInfo state = await host.Store.GetDynamicDataAsync("StateInfo");
            Assert.Equal((true, EScanSource.Manual, ELaunchContext.Default), (state.IsUIBusy, state.CurrentOwner, state.Context));
            AlertDetails alert = await host.Store.GetDynamicDataAsync("AlertDetails");
            Assert.Equal(("E1", "Battery", "REC1"), (alert.EventId, alert.Commodity, alert.AlertRecommendations.RecommendationId));
            Assert.Null(await host.Store.GetDynamicDataAsync("Foo"));
        }

        [Fact]
        public async Task AppSettingRulesDefaultsOneRowPerKeyEncryptionFlagAndLanguageEvent()
        {
            using var host = new PluginHost();
            // Before any save, some keys have built-in defaults ("en-US", "true") while others
            // read as empty strings. The reboot info falls back to false and DateTime.MinValue,
            // and ToValueTuple lets that tuple be compared in one assertion.
            Assert.Equal("en-US", host.Store.GetAppSettingValue(EAppSetting.PreferredLanguage));
            Assert.Equal("true", host.Store.GetAppSettingValue(EAppSetting.EnableAutomaticUpdates));
            Assert.Equal(string.Empty, host.Store.GetAppSettingValue(EAppSetting.MessageCenterDateRange));
            Assert.Equal(string.Empty, host.Store.GetAppSettingValue(EAppSetting.CURR_SCAN_ID));
            Assert.Equal((false, DateTime.MinValue), (await host.Store.GetSystemRebootInfoAsync()).ToValueTuple());
            Assert.False(await host.Store.IsUIConnectedAsync());

            // A value saved encrypted and then saved plain under the same key is one plain row.
            host.Store.SaveAppSettingValue(EAppSetting.SigKey, "secret", true);
            host.Store.SaveAppSettingValue(EAppSetting.SigKey, "open");
            // Sql returns object, so both columns are cast before comparing. The IsEncrypted flag
            // reads 0 once the plain save replaces the encrypted one.
            Assert.Equal(("open", 0L), ((string)host.Sql("SELECT Value FROM AppSettings WHERE Key = 'SigKey'"), (long)host.Sql("SELECT IsEncrypted FROM AppSettings WHERE Key = 'SigKey'")));
            Assert.Equal("open", host.Store.GetAppSettingValue(EAppSetting.SigKey));

            // The language event is raised only when a stored language changes.
            host.Store.SaveAppSettingValue(EAppSetting.SALanguage, "en-US");
            // The first save stores a language where none existed, and this one differs only by
            // case and a trailing space. The assertion after it expects no event for either save.
            host.Store.SaveAppSettingValue(EAppSetting.SALanguage, "EN-us ");
            Assert.Empty(host.Raised(ECentralDataStoreEvents.SAlanguageChange));
            // A real change raises exactly one event, and the stored value becomes the new text as
            // given.
            host.Store.SaveAppSettingValue(EAppSetting.SALanguage, "fr-FR");
            Assert.Single(host.Raised(ECentralDataStoreEvents.SAlanguageChange));
            Assert.Equal("fr-FR", host.Store.GetAppSettingValue(EAppSetting.SALanguage));
        }

        [Fact]
        public void SiteConfigurationReadsAreGatedByAnInactiveDeviceAndOnlyFalseDeactivates()
        {
            using var host = new PluginHost();
            host.Store.SaveSiteConfigSettingsValue(ESiteConfigSettings.DeviceRegistrationStatus, "true");
            // Neither "true" nor a value such as "unknown" raises DeviceDeactivated. The second
            // save replaces the first, leaving one row.
            host.Store.SaveSiteConfigSettingsValue(ESiteConfigSettings.DeviceRegistrationStatus, "unknown");
            Assert.Empty(host.Raised(ECentralDataStoreEvents.DeviceDeactivated));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM SiteConfigSettings"));

            // With IS_ACTIVE saved as "False", reads of other site keys give empty strings, while
            // IS_ACTIVE itself can still be read back.
            host.Store.SaveSiteConfigSettingsValue(ESiteConfigSettings.IS_ACTIVE, "False");
            Assert.Equal(string.Empty, host.Store.GetSiteConfigSettingsValue(ESiteConfigSettings.DeviceRegistrationStatus));
            Assert.Equal("False", host.Store.GetSiteConfigSettingsValue(ESiteConfigSettings.IS_ACTIVE));
        }

        [Fact]
        public async Task CatalogAndCheckSumKeepOneRowAndANullCatalogChangesNothing()
        {
            using var host = new PluginHost();
            await host.Store.UpdateCustomCatalogDetailsAsync(new CustomCatalogDetails { DCRMEnabled = true, CatalogID = "C1", CatalogRevision = "r1" });
            // A second catalog save replaces the first rather than adding a row, and a null
            // catalog is ignored without an error.
            await host.Store.UpdateCustomCatalogDetailsAsync(new CustomCatalogDetails { DCRMEnabled = true, CatalogID = "C2", CatalogRevision = "r2" });
            await host.Store.UpdateCustomCatalogDetailsAsync(null);
            Assert.Equal("C2", (await host.Store.GetCustomCatalogDetailsAsync()).CatalogID);
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM CustomCatalogDetails"));

            host.Store.SaveCheckSumDetails(new CheckSumDetails { Type = EDriverType.Bios.ToString(), CheckSumValue = "abc" });
            host.Store.SaveCheckSumDetails(new CheckSumDetails { Type = EDriverType.Bios.ToString(), CheckSumValue = "def" });
            // A null checksum is refused with false. Two saves for the same type keep a single row
            // holding the later value.
            Assert.False(host.Store.SaveCheckSumDetails(null));
            Assert.Equal("def", host.Store.GetCheckSumDetails(EDriverType.Bios));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM CheckSumDetails"));
        }

        [Fact]
        public async Task RegistrationSavedAgainReportsThePlainOldTenantKeepsTheConnectionAndClearsTheError()
        {
            using var host = new PluginHost();
            host.Store.SaveRegistrationDetails(new RegisterResponse { RegistrationId = "R1", ConnectionString = "cs1" });
            host.Store.SaveRegistrationError(new RegistrationError { ErrorCode = "E1", ErrorMessage = "m" });
            // Registration id and connection string are not stored as plain text.
            Assert.NotEqual("R1", host.Sql("SELECT RegistrationId FROM RegistrationDetails"));
            Assert.NotEqual("cs1", host.Sql("SELECT ConnectionString FROM RegistrationDetails"));
            // The restart creates a new plug-in on the same folder and agent, so what follows
            // reads only what was persisted to the file.
            host.Restart();

            // Saving the same id again with an empty connection string and the anonymous flag is
            // expected to report the old tenant decrypted as "R1" and keep "cs1". It also replaces
            // the earlier error with an empty code and the message "Registered".
            Assert.True(await host.Store.SaveRegistrationDetailsAsync(new RegisterResponse { RegistrationId = "R1", ConnectionString = "", IsAnonymousRegistration = true }));

            var tenant = (RegistrationStatusChangeInfoEventArgs)host.Raised(ECentralDataStoreEvents.TenantRegistrationChanged).Last().Tag;
            Assert.Equal(("R1", "R1", true), (tenant.OldTenantId, tenant.NewTenantId, tenant.IsAnonymous));
            var registration = host.Store.GetRegistrationDetails();
            Assert.Equal(("R1", "cs1", true), (registration.RegistrationId, registration.ConnectionString, registration.IsAnonymousRegistration));
            var error = host.Store.GetRegistrationError();
            Assert.Equal((string.Empty, "Registered"), (error.ErrorCode, error.ErrorMessage));
        }

        [Fact]
        public void RegistrationErrorKeepsTheRegistrationAndANullErrorIsRefused()
        {
            using var host = new PluginHost();
            // A null error is refused. Updating the connection string with no registration row
            // returns true but creates no row, as the count check confirms.
            Assert.False(host.Store.SaveRegistrationError(null));
            Assert.True(host.Store.UpdateConnectionString("cs0"));
            Assert.Equal(0L, host.Sql("SELECT COUNT(*) FROM RegistrationDetails"));

            host.Store.SaveRegistrationDetails(new RegisterResponse { RegistrationId = "R1", ConnectionString = "cs1" });
            host.Store.SaveRegistrationError(new RegistrationError { ErrorCode = "E1", ErrorMessage = "m1" });
            host.Store.SaveRegistrationError(new RegistrationError { ErrorCode = "E2", ErrorMessage = "m2" });

            var tenant = (RegistrationStatusChangeInfoEventArgs)host.Raised(ECentralDataStoreEvents.TenantRegistrationChanged).Last().Tag;
            // Each error save compares its code with the previous one: E1 to E2 here. Three tenant
            // events in total means one for the registration and one per error.
            Assert.Equal(("E1", "E2", false), (tenant.OldStatusCode, tenant.StatusCode, tenant.IsSuccess));
            Assert.Equal(3, host.Raised(ECentralDataStoreEvents.TenantRegistrationChanged).Count);
            var registration = host.Store.GetRegistrationDetails();
            Assert.Equal(("R1", "cs1"), (registration.RegistrationId, registration.ConnectionString));
        }

        [Fact]
        public async Task TdAccountIsTheFlagLastSavedAndOnlyForANamedRegistration()
        {
            using var host = new PluginHost();
            host.Store.SaveRegistrationDetails(new RegisterResponse { RegistrationId = "R1", IsAnonymousRegistration = true });
            host.Store.SaveMyAccountToken(new MyAccountDetails { RefereshToken = "r", AccessToken = "a", IsTdAccount = true });
            // For an anonymous registration the account read gives null and the Td check is false,
            // even though IsTdAccount was saved as true.
            Assert.Null(await host.Store.GetMyAccountDetailsAsync());
            Assert.False(await host.Store.CheckIfTdUserAsync());

            host.Store.SaveRegistrationDetails(new RegisterResponse { RegistrationId = "R1" });
            Assert.True(await host.Store.CheckIfTdUserAsync());
            // A later token save replaces the single stored row, and its IsTdAccount value decides
            // the check from then on.
            Assert.True(await host.Store.SaveMyAccountTokenAsync(new MyAccountDetails { RefereshToken = "r2", AccessToken = "a2", IsTdAccount = false }));
            Assert.False(await host.Store.CheckIfTdUserAsync());
            Assert.Equal(("r2", "a2"), (host.Store.GetMyAccountDetails().RefereshToken, host.Store.GetMyAccountDetails().AccessToken));
            Assert.Equal(1L, host.Sql("SELECT COUNT(*) FROM MyAccountDetails"));
            // A null token object is refused with false.
            Assert.False(host.Store.SaveMyAccountToken(null));
        }

        [Fact]
        public async Task ContactsSavedAgainAreUpdatedUnderTheirOwnTypes()
        {
            using var host = new PluginHost();
            host.Store.SaveContactDetails(new CustomerContact { FirstName = "A", ContactType = EContactType.Secondary, ShippingAddress = new Address { City = "X", TimeZone = "UTC" } },
                                          new CustomerContact { FirstName = "B" });
            // The assertions expect the first argument to become the Primary contact and the
            // second the Secondary one, overriding the type given in the earlier save. The saved
            // names are replaced rather than added.
            Assert.True(await host.Store.SaveContactDetailsAsync(new CustomerContact { FirstName = "A2", ShippingAddress = new Address { City = "Y", TimeZone = "CET" } },
                                                                 new CustomerContact { FirstName = "B2", ShippingAddress = new Address { TimeZone = "PST" } }));

            var contacts = host.Store.GetContactDetails();
            Assert.Equal(new[] { ("A2", EContactType.Primary), ("B2", EContactType.Secondary) }, contacts.Select(c => (c.FirstName, c.ContactType)));
            Assert.Equal(("Y", "CET"), (contacts[0].ShippingAddress.City, contacts[0].ShippingAddress.TimeZone));
            // An address holding only a time zone, with no city, reads back as null. It produces
            // no ShippingDetails row and leaves the Secondary contact's TimeZone column empty.
            Assert.Null(contacts[1].ShippingAddress);
            Assert.Equal((2L, 1L), ((long)host.Sql("SELECT COUNT(*) FROM ContactDetails"), (long)host.Sql("SELECT COUNT(*) FROM ShippingDetails")));
            Assert.Equal(string.Empty, host.Sql("SELECT TimeZone FROM ContactDetails WHERE Type = 'Secondary'"));
        }
    }
}
