/*
 * Helpers for the central data store plugin: reading single rows and settings from the local
 * database, summarising hardware diagnostic failures, filtering safelisted PUP groups, detecting
 * warranty changes, and saving device details. Each database reader follows the same pattern:
 * BeginTransaction, a repository Read, then CommitTransaction. On an exception it logs, calls
 * RollbackTransaction and returns a default value instead of throwing. Stored values flagged as
 * encrypted go through DecryptSaString before use. The warranty helpers compare fresh data with
 * stored rows and report differences by raising WarrantyChanged through _agent. SaveDeviceDetails
 * either adds the device row or updates the existing one, guarded by a service tag check.
 */
namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    using Torritix.Client.Framework.Common;
    using Torritix.Client.Framework.Common.Annotations;
    using Torritix.Client.Framework.Interfaces;
    using Torritix.DordeTor.Client.AgentContracts;
    using Torritix.DordeTor.Client.DataStore;
    using Torritix.DordeTor.Client.DomainModel;
    using Torritix.DordeTor.Client.Logger;
    using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
    using Torritix.DordeTor.Client.SecurityHelper;
    using Torritix.DordeTor.Client.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.Versioning;
    using System.Text.RegularExpressions;
    using InstallDetails = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.InstallDetails;
    using AntiVirusPreferences = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.AntiVirusPreferences;
    using HardwareDiagResults = Torritix.DordeTor.Client.DomainModel.HardwareDiagResults;
    using HardwareDiagResultDetails = Torritix.DordeTor.Client.DomainModel.HardwareDiagResultDetails;
    using CustomCatalogDetails = Torritix.DordeTor.Client.DomainModel.CustomCatalogDetails;

    /// <summary>
    /// This class holds the base implementation for all DataStore events
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        #region Private Methods
        /// <summary>
        /// Builds the error summary for one device. It returns one entry per non-passed,
        /// non-cancelled test of that device that carries a customer error code. A null device
        /// gives an empty list. Any exception is logged and whatever list has been gathered so far
        /// is returned.
        /// </summary>
        private List<TestErrorDetails> GetSummarizedDetails(string device, IEnumerable<HardwareDiagResultDetails> scanDetails)
        {
            List<TestErrorDetails> summarizedDetails = new();

            try
            {
                if (device != null)
                {
                    // Keeps only details whose Description equals the device string exactly and
                    // whose result key is neither "passed" nor "cancelled", ignoring case. For
                    // example, "Passed" is dropped and "Failed" is kept. A null scanDetails or a
                    // null Description throws here or during enumeration and lands in the catch
                    // below.
                    var diagFailedTestDetails = scanDetails.Where(x => x.Description.Equals(device) && !x.TestResultKey.Equals("passed", StringComparison.CurrentCultureIgnoreCase)
                                               && !x.TestResultKey.Equals("cancelled", StringComparison.CurrentCultureIgnoreCase));
                    if (diagFailedTestDetails != null && diagFailedTestDetails.Any())
                    {
                        diagFailedTestDetails.ToList().ForEach(failedTest =>
                        {
                            // Failed tests without a customer error code are skipped, so a failure
                            // with no code never appears in the summary.
                            if (!String.IsNullOrEmpty(failedTest.CustomerErrorCode))
                            {
                                summarizedDetails.Add(new TestErrorDetails() { Test = failedTest.TestName, ErrorCode = failedTest.CustomerErrorCode });
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Exception at GetSummarizedDetails {0}", ex.Message));
            }
            return summarizedDetails;
        }

        /// <summary>
        /// Scans whose source is the event log are always reported as the System type name. Any
        /// other scan reports its IndividualScanType name in upper case, so a member named Xyz
        /// becomes "XYZ".
        /// </summary>
        private static string GetDeviceType(HardwareDiagResults hist)
        {
            return hist.ScanSource.Equals(EScanSource.FromEventLog) ? EHardwareHistoryScanType.System.ToString() : hist.IndividualScanType.ToString().ToUpper();
        }

        /// <summary>
        /// Returns the Description of the last detail whose parent HardwareDiagResults has the same
        /// Id as diagHistory. A null diagHistory or no matching detail yields an empty string. A
        /// null details list is not checked and throws to the caller.
        /// </summary>
        private static string GetDeviceDescription(HardwareDiagResults diagHistory, List<HardwareDiagResultDetails> diagHistoryDetails)
        {
            if (diagHistory != null)
            {
                var deviceResult = diagHistoryDetails.Where(x => x.HardwareDiagResults.Id.Equals(diagHistory.Id));
                if (deviceResult != null && deviceResult.Any())
                {
                    return deviceResult?.LastOrDefault().Description;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps the first stored custom catalog row to the domain model, copying DCRMEnabled,
        /// CatalogID and CatalogRevision. It returns null when there is no row or when reading
        /// fails, so callers must handle null.
        /// </summary>
        private CustomCatalogDetails GetCustomCatalogDetails()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var dbCustomCatalogDetails = UnitOfWork.Repository<Entities.CustomCatalogDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                if (dbCustomCatalogDetails is not null)
                {
                    return new CustomCatalogDetails
                    {
                        DCRMEnabled = dbCustomCatalogDetails.DCRMEnabled,
                        CatalogID = dbCustomCatalogDetails.CatalogID,
                        CatalogRevision = dbCustomCatalogDetails.CatalogRevision
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during getting CustomCatalogDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return null;
        }

        /// <summary>
        /// Chooses the language list from the ProjectType of the first install row. It returns an
        /// empty list only if the read throws.
        /// </summary>
        private List<string> GetSupportedLanguages()
        {
            List<string> supportedLanguages = new();
            try
            {
                UnitOfWork.BeginTransaction();
                var projectType = UnitOfWork.Repository<InstallDetails>().Read()?.FirstOrDefault()?.ProjectType;
                UnitOfWork.CommitTransaction();

                // The comparison is an exact, case-sensitive string match against the Commercial
                // enum name. A missing row, a null project type or any other spelling falls back
                // to the general SupportedLanguages list.
                supportedLanguages = projectType == EProjectType.Commercial.ToString()
                    ? ApplicationConstants.SupportedLanguagesCommercial.ToList()
                    : ApplicationConstants.SupportedLanguages.ToList();
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during getting supported languages : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return supportedLanguages;
        }

        /// <summary>
        /// Returns a pair of the SYSTEM_REBOOT flag and its modification time. It returns (false,
        /// DateTime.MinValue) when the setting is absent or the read fails.
        /// </summary>
        private Tuple<bool, DateTime> GetSystemRebootInfo()
        {
            bool lastRebootStatus = false;
            DateTime lastRebootModifiedTime = DateTime.MinValue;
            try
            {                
                UnitOfWork.BeginTransaction();
                AppSettings? sysRebootSetting = UnitOfWork.Repository<AppSettings>().Read()?.FirstOrDefault(x => x.Key == EAppSetting.SYSTEM_REBOOT.ToString());
                UnitOfWork.CommitTransaction();
                if (sysRebootSetting != null)
                {
                    // The stored Value is parsed as read, without passing through DecryptSaString.
                    lastRebootStatus = sysRebootSetting.Value.GetBoolValueFromString();
                    // A ModifiedTime of 0 means the time was never set and maps to
                    // DateTime.MinValue instead of being converted. For example, 0 stays MinValue,
                    // while a nonzero Unix timestamp is converted to a system DateTime.
                    lastRebootModifiedTime = sysRebootSetting.ModifiedTime == 0 ? DateTime.MinValue : sysRebootSetting.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp();
                    // The value is logged only for settings not flagged as encrypted.
                    if (!sysRebootSetting.IsEncrypted)
                    {
                        _logger.Debug($"{EAppSetting.SYSTEM_REBOOT} value : {lastRebootStatus} and modifiedDateTime {lastRebootModifiedTime}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("GetAppSettingExtensionValueWithModifiedDate : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return Tuple.Create(lastRebootStatus, lastRebootModifiedTime);
        }

        /// <summary>
        /// Returns the Version of the first install row. A missing row, a null version or a failed
        /// read all give an empty string.
        /// </summary>
        private string GetInstalledVersion()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var installedVersion = UnitOfWork.Repository<InstallDetails>().Read()?.Select(x => x.Version)?.FirstOrDefault();
                UnitOfWork.CommitTransaction();

                if (installedVersion != null)
                {
                    return installedVersion;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while getting Installated Version: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return string.Empty;
        }

        /// <summary>
        /// Case-insensitive substring test for three keywords. For example, "Adware.pup.Gen"
        /// matches on "pup", while "Trojan.Gen" does not. A null description throws.
        /// </summary>
        private static bool IsContainMalwareKeyword(string description)
        {
            var comparisonOption = StringComparison.OrdinalIgnoreCase;
            return description.Contains("PUP", comparisonOption) || description.Contains("Spyware", comparisonOption) || description.Contains("Malware", comparisonOption);
        }

        /// <summary>
        /// Removes, in place, every PUP group whose Name exactly equals, with case, one of the
        /// safelisted group names. A null list is tolerated through the null-conditional call, and
        /// a null or empty safelist leaves the list untouched.
        /// </summary>
        private void ExcludeSafelistedPup(List<PupGroup> avPupDetails)
        {
            var safeListedAvGroups = GetAntiVirusSafeListedAvGroups();
            if (safeListedAvGroups != null && safeListedAvGroups.Count > 0)
            {
                foreach (string avGroup in safeListedAvGroups)
                {
                    avPupDetails?.RemoveAll(x => x.Name == avGroup);
                }
            }
        }

        /// <summary>
        /// Looks up the first preference row marked IsSafe for this AV group, using an exact,
        /// case-sensitive match. It returns (detectedDate, safeListedDate) as strings formatted in
        /// the current culture. Both are null when no row is found or the read fails.
        /// </summary>
        private Tuple<string, string> GetSafeListedPupTimeDetails(string avGroup)
        {
            string detectedDate = null;
            string safeListedDate = null;

            try
            {
                UnitOfWork.BeginTransaction();

                var safeListedPupDetails = UnitOfWork.Repository<AntiVirusPreferences>().Read()?.Where(x => x.IsSafe && x.AvGroup.Equals(avGroup))?.FirstOrDefault();

                UnitOfWork.CommitTransaction();

                if (safeListedPupDetails != null)
                {
                    // The detection time is the scan's StartTime plus ElapsedTime, taken as a Unix
                    // timestamp. For example, a StartTime of 1000 and an ElapsedTime of 50 convert
                    // the timestamp 1050.
                    detectedDate = (safeListedPupDetails.AntiVirus.StartTime + safeListedPupDetails.AntiVirus.ElapsedTime).ConvertToSystemDateTimeFromUnixTimeStamp().ToString();
                    safeListedDate = safeListedPupDetails.ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp().ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while retrieving the safe listed pup time details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return Tuple.Create(detectedDate, safeListedDate);
        }

        /// <summary>
        /// Retrieve sub client type selected during customer onboarding.
        /// </summary>
        /// <returns>Sub Client Type</returns>
        private EProjectType GetSubClientType()
        {
            // The value is parsed case-insensitively, so "consumer" or "CONSUMER" both parse.
            // Enum.TryParse also accepts numeric strings.
            string subClientTypeString = GetAppSettingValue(EAppSetting.SubClientType);

            if (Enum.TryParse(subClientTypeString, true, out EProjectType subClientType))
            {
                return subClientType;
            }

            // A null, empty or unrecognised setting falls back to Consumer.
            return EProjectType.Consumer; // Default subclient type is consumer.
        }

        /// <summary>
        /// Gets the App settings Key-Value pair.
        /// </summary>
        /// <returns>Dictionary consisting of the AppSettings Key-Value pairs</returns>
        private Dictionary<string, string> GetAppSettingsList()
        {
            // Collects every app setting as a Key to Value map, decrypting values flagged
            // IsEncrypted.
            Dictionary<string, string> lstAppsettingsList = new();

            try
            {
                UnitOfWork.BeginTransaction();
                var dbAppsettingsList = UnitOfWork.Repository<AppSettings>().Read();
                UnitOfWork.CommitTransaction();

                // The inner catch handles failures while building the map, after the commit, so it
                // does not roll back. A duplicate key makes Dictionary.Add throw and ends the
                // loop, but the entries added before it are kept and returned.
                try
                {
                    if (dbAppsettingsList != null && dbAppsettingsList.Any())
                    {
                        foreach (var appSetting in dbAppsettingsList)
                        {
                            lstAppsettingsList.Add(appSetting.Key, appSetting.IsEncrypted ? DecryptSaString(appSetting.Value) : appSetting.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error("An exception occured while looping throught the list for appsettings: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Only a failure in the begin, read or commit steps reaches this catch and
                // triggers RollbackTransaction. The map returned is then empty.
                _logger.Error("An exception occured while retrieving the list of all appsettings from db: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return lstAppsettingsList;
        }

        /// <summary>
        /// Gets the Preferences Key-Value pair.
        /// </summary>
        /// <returns>Dictionary consisting of the preferences Key-Value pairs</returns>
        private Dictionary<string, string> GetPreferenceList()
        {
            // Same pattern as GetAppSettingsList, but preference values are copied as stored with
            // no decryption. A duplicate key likewise stops the loop and keeps the earlier
            // entries.
            Dictionary<string, string> lstpreferencesList = new();

            try
            {
                UnitOfWork.BeginTransaction();
                var dbpreferencesList = UnitOfWork.Repository<Preferences>().Read();
                UnitOfWork.CommitTransaction();

                try
                {
                    if (dbpreferencesList != null && dbpreferencesList.Any())
                    {
                        foreach (var preferences in dbpreferencesList)
                        {
                            lstpreferencesList.Add(preferences.Key, preferences.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error("An exception occured while looping throught the list for lstpreferencesList: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while retrieving the list of all lstpreferencesList from db: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return lstpreferencesList;
        }

        /// <summary>
        /// Regular expression match for non ASII characters.
        /// </summary>
        /// <returns>Return true if pattern matches otherwise false</returns>
        [GeneratedRegex("[^\\0-\\u007F]")]
        private static partial Regex NonAsciiRegex();

        /// <summary>
        /// Set the Last updated time according to the modified data
        /// </summary>
        /// <param name="oldWarranty">Existing warranty from DB</param>
        /// <param name="newWarranty">Latest warranty from API</param>
        /// <returns>Last updated time</returns>
        private long SetLastUpdatedTimeForWarranty(Entities.WarrantyDetails oldWarranty, DomainModel.WarrantyDetails newWarranty)
        {
            // Stored warranty fields are encrypted strings, and the dates are held as Unix
            // timestamp text. The new start and expiry dates are therefore converted to timestamps
            // and compared as strings. Any difference in display name, start or expiry stamps the
            // current time. For example, stored "1700000000" against a new expiry that converts to
            // 1731536000 returns DateTime.Now as a timestamp.
            if (DecryptSaString(oldWarranty.DisplayName) != newWarranty.DisplayName
                || (DecryptSaString(oldWarranty.StartDate) != newWarranty.StartDate.ToUnixTimeStamp().ToString())
                || (DecryptSaString(oldWarranty.ExpiryDate) != newWarranty.ExpiryDate.ToUnixTimeStamp().ToString()))
            {
                return DateTime.Now.ToUnixTimeStamp();
            }
            else
            {
                // Unchanged data keeps the previous stamp, so the last-updated time moves only on
                // a real change.
                return oldWarranty.LastUpdatedTimeUnixFormat;
            }
        }

        /// <summary>
        /// This method gets current scan Id
        /// </summary>
        /// <returns>Returns current scan id</returns>
        private long GetCurrentScanId()
        {
            // Returns 0 when CURR_SCAN_ID is missing or blank. Otherwise the value is parsed as
            // Int64, so "42" gives 42, and non-numeric text throws a FormatException that this
            // method does not catch.
            string currScanId = GetAppSettingValue(EAppSetting.CURR_SCAN_ID);
            if (string.IsNullOrWhiteSpace(currScanId))
            {
                return 0;
            }
            return Convert.ToInt64(currScanId);
        }

        /// <summary>
        /// This method will Raise WarrantyChange Event For Exclusive Warranty List
        /// </summary>
        /// <param name="newWarrantyList">New Warranty List</param>
        /// <param name="existingExclusiveEnt">Exclusive Warranty Entitlement from DB</param>
        private void RaiseWarrantyChangedEventforExclusiveWarrantyList(List<DomainModel.WarrantyDetails> newWarrantyList, List<DomainModel.WarrantyDetails> existingExclusiveEnt)
        {
            // Up to one WarrantyChanged event can be raised per entry in the new list, so several
            // events may fire in one call.
            foreach (DomainModel.WarrantyDetails exclusEnt in newWarrantyList)
            {
                if (exclusEnt != null)
                {
                    // Only the calendar dates are compared, so an entry expiring today is still
                    // processed. Entries that expired before today are ignored.
                    if (!(exclusEnt.ExpiryDate.Date < DateTime.Now.Date))
                    {
                        // Proceeds only when this entry's code is not null. Stored entitlements with
                        // other service level codes do not stop it: the entry is compared below
                        // with the stored one of its own code (case-insensitive), if any. A null
                        // stored list skips the entry; an empty one makes it new.
                        if (existingExclusiveEnt != null && exclusEnt.ServiceLevelCode != null)
                        {
                            // A stored entitlement with the same code whose start or expiry
                            // differs signals a change. This event carries only the
                            // exclusive-change flag, not the list.
                            if (existingExclusiveEnt.FirstOrDefault(old => exclusEnt.ServiceLevelCode.Equals(old.ServiceLevelCode, StringComparison.InvariantCultureIgnoreCase) && (exclusEnt.StartDate != old.StartDate || exclusEnt.ExpiryDate != old.ExpiryDate)) != null)
                            {
                                WarrantyChangeDetails warrantyChangedDetails = new()
                                {
                                    IsExclusiveEntitlementChanged = true
                                };
                                var eventArgs = new EventManagerArgs
                                {
                                    EventName = ECentralDataStoreEvents.WarrantyChanged.ToString(),
                                    Tag = warrantyChangedDetails
                                };
                                _agent.RaiseEvent(ECentralDataStoreEvents.WarrantyChanged.ToString(), this, eventArgs, false);
                            }
                            else if (!existingExclusiveEnt.Any(x => exclusEnt.ServiceLevelCode != null && exclusEnt.ServiceLevelCode.Equals(x.ServiceLevelCode, StringComparison.InvariantCultureIgnoreCase))) // new exclusive ent
                            {
                                WarrantyChangeDetails warrantyChangedDetails = new()
                                {
                                    NewWarrantyList = newWarrantyList,
                                    IsExclusiveEntitlementChanged = true
                                };
                                var eventArgs = new EventManagerArgs
                                {
                                    EventName = ECentralDataStoreEvents.WarrantyChanged.ToString(),
                                    Tag = warrantyChangedDetails
                                };
                                _agent.RaiseEvent(ECentralDataStoreEvents.WarrantyChanged.ToString(), this, eventArgs, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method will Raise Warranty Change Event
        /// </summary>
        /// <param name="newWarranty">New Warranty</param>
        /// <param name="existingWarranty">Existing Warranty</param>
        private void RaiseWarrantyChangedEvent(DomainModel.WarrantyDetails? newWarranty, Entities.WarrantyDetails? existingWarranty)
        {
            // With no stored warranty, the event is raised with only IsExclusiveEntitlementChanged
            // set to false and no NewWarranty attached. This happens even when newWarranty is
            // null.
            if (existingWarranty == null)
            {
                WarrantyChangeDetails warrantyChangedDetails = new()
                {
                    IsExclusiveEntitlementChanged = false
                };
                var eventArgs = new EventManagerArgs
                {
                    EventName = ECentralDataStoreEvents.WarrantyChanged.ToString(),
                    Tag = warrantyChangedDetails,
                };
                _logger.Info("Raising WarrantyChanged event");

                _agent.RaiseEvent(ECentralDataStoreEvents.WarrantyChanged.ToString(), this, eventArgs, false);
                return;
            }

            // Stored dates are encrypted Unix timestamps. Empty fields become DateTime.MinValue,
            // and decrypted text that is not numeric throws out of this method.
            DateTime existingWarrantyStartDate = !string.IsNullOrEmpty(existingWarranty.StartDate) ? Convert.ToInt64(DecryptSaString(existingWarranty.StartDate)).ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue;
            DateTime existingWarrantyEndDate = !string.IsNullOrEmpty(existingWarranty.ExpiryDate) ? Convert.ToInt64(DecryptSaString(existingWarranty.ExpiryDate)).ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue;
            // An empty stored status is treated as Unknown, which the next check rejects.
            string existingWarrantyStatus = string.IsNullOrEmpty(existingWarranty.Status) ? EWarrantyStatus.Unknown.ToString() : DecryptSaString(existingWarranty.Status);
            // No event is raised if either side is Unknown or the new warranty is null, so Unknown
            // never counts as a change.
            if (existingWarrantyStatus == EWarrantyStatus.Unknown.ToString() || newWarranty == null || newWarranty.Status == EWarrantyStatus.Unknown)
            {
                _logger.Warning($"Invalid New Warranty : {newWarranty?.Status}");
                return;
            }

            // A change in start date, end date or status raises the event. The status is compared
            // case-insensitively against the new enum's name, so stored "active" against an enum
            // member Active counts as equal. The event carries the new warranty and the old status
            // string.
            if (existingWarrantyStartDate != newWarranty.StartDate || existingWarrantyEndDate != newWarranty.ExpiryDate || !existingWarrantyStatus.Equals(newWarranty.Status.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                WarrantyChangeDetails warrantyChangedDetails = new()
                {
                    NewWarranty = newWarranty,
                    IsExclusiveEntitlementChanged = false,
                    ExistingWarrantyStatus = existingWarrantyStatus
                };
                var eventArgs = new EventManagerArgs
                {
                    EventName = ECentralDataStoreEvents.WarrantyChanged.ToString(),
                    Tag = warrantyChangedDetails,
                };

                _logger.Info("Raising WarrantyChanged event");
                _agent.RaiseEvent(ECentralDataStoreEvents.WarrantyChanged.ToString(), this, eventArgs, false);
            }
        }
        #endregion
        #region Public Methods

        ///
        /// <summary>
        /// Save or update Device Details
        /// </summary>
        /// <param name="deviceDetails">Device details Object</param>
        /// <param name="isSystemImageSrcUpdateNeeded">Flag to specify whether to update only system image source</param>
        /// <returns>True or False</returns>
        public bool SaveDeviceDetails(DomainModel.DeviceDetails deviceDetails, bool isSystemImageSrcUpdateNeeded = false)
        {
            // A null input is rejected before any transaction is opened.
            if (deviceDetails == null)
            {
                _logger.Error(@"SaveDeviceDetails: deviceDetails is null.");
                return false;
            }

            try
            {
                _logger.Debug("System EndOfLife" + deviceDetails.SystemEndOfLife);
                _logger.Debug("System Age" + deviceDetails.SystemAge);
                _logger.Info("InstallID" + deviceDetails.InstallID);
                string dbServicetag = string.Empty;
                UnitOfWork.BeginTransaction();

                // Only the first device row is used, so the store is treated as holding a single
                // device.
                var existingDevice = UnitOfWork.Repository<Entities.DeviceDetails>().Read()?.FirstOrDefault();

                //Add the record if device details doesn't exists
                if (existingDevice == null)
                {
                    AddDeviceDetails(deviceDetails);
                }
                else
                {
                    // The stored tag is trimmed before decryption and defaults to the stored
                    // value. When the incoming tag is blank, the check below compares the stored
                    // tag with itself.
                    dbServicetag = DecryptSaString(existingDevice.ServiceTag?.Trim());
                    //Use the existing one
                    if (!string.IsNullOrWhiteSpace(deviceDetails.ServiceTag))
                    {
                        // A non-blank incoming tag is trimmed and used instead. For example,
                        // stored "ABC1234" and incoming " abc1234 " become "abc1234", which passes
                        // the case-insensitive check.
                        dbServicetag = deviceDetails.ServiceTag?.Trim();
                    }
                    //If the serivce tag doesn't match with the new one, don't override the settings of the existing one..
                    if (!DecryptSaString(existingDevice.ServiceTag).Equals(dbServicetag, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // On a mismatch nothing is updated or committed here. The open transaction
                        // is left to RollbackServiceTagChanges, and the caller receives false.
                        RollbackServiceTagChanges();

                        return false;
                    }
                    // This runs before UpdateExistingDeviceDetails, so it is handed the row
                    // exactly as it was read from the store.
                    RaiseOSVersionChangeEvent(deviceDetails, existingDevice);
                    UpdateExistingDeviceDetails(deviceDetails, isSystemImageSrcUpdateNeeded, dbServicetag, existingDevice);

                    // SystemEndOfLife and SystemAge are overwritten only when CheckHasZerovalue
                    // returns false for the incoming value. Otherwise the stored values are kept.
                    if (!CheckHasZerovalue(deviceDetails.SystemEndOfLife))
                    {
                        existingDevice.SystemEndOfLife = deviceDetails.SystemEndOfLife;
                    }
                    if (!CheckHasZerovalue(deviceDetails.SystemAge))
                    {
                        existingDevice.SystemAge = deviceDetails.SystemAge;
                    }
                    // CountryCode is always copied from the input, including a null or empty
                    // value.
                    existingDevice.CountryCode = deviceDetails.CountryCode;
                }
                // The commit ends the transaction begun above for both the add and the update
                // paths, and true is returned only after it succeeds.
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed decryption or commit, is logged and rolled
                // back, and the method returns false.
                _logger.Error("Exception occurred during Saving the Device details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return false;
        }
        #endregion
    }
}
