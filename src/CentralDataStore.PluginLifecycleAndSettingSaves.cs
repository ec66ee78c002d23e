/*
 * Implements the central data store plugin: it opens the unit of work at construction and prepares
 * the database and encryption key at service start. It then exposes save and delete operations for
 * preferences, site settings, schedule times, driver inventory and custom catalog details, and
 * releases the unit of work at stop. OnStartPlugin must run before the other members, because it
 * resolves EncryptionDecryption and RegistryUtility and loads _key. Most write methods open a
 * transaction on the shared UnitOfWork, commit on success, and on an exception log it, roll back
 * and return false. A few methods raise agent events after a stored value changes: OS version, SA
 * language and device deactivation.
 */
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.Client.Framework.Common;
using Torritix.DordeTor.Client.Utilities;
using DriverScanDetails = Torritix.DordeTor.Client.DomainModel.DriverUpdate.DriverScanDetails;
using DriverScan = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.DriverScan;
using DeviceDetails = Torritix.DordeTor.Client.DomainModel.DeviceDetails;
using CustomCatalogDetails = Torritix.DordeTor.Client.DomainModel.CustomCatalogDetails;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// _logger object
        /// </summary>
        private readonly ILogger _logger = LogManager.GetLogger(typeof(CentralDataStore));

        /// <summary>
        /// IRegistryUtility 
        /// </summary>
        private IRegistryUtility RegistryUtility { get; set; }

        /// <summary>
        /// DependencyContainer
        /// </summary>
        private static IServiceProvider? DependencyContainer { get; set; }

        /// <summary>
        /// Unit of Work interface
        /// </summary>
        public IUnitOfWork<CentralDataStore> UnitOfWork { get; set; }

        /// <summary>
        /// EncryptionDecryption
        /// </summary>
        public IEncryptionDecryption EncryptionDecryption { get; set; }

        #region Constructor
        /// <summary>
        /// constructor of CentralDataStore
        /// </summary>
        public CentralDataStore(IAgent agent)
        {
            // Any failure here, including one from opening the database at DbFilePath, is logged
            // and rethrown, so the plugin instance is not created.
            try
            {
                _agent = agent;
                UnitOfWork = new DataStore.UnitOfWork<CentralDataStore>(DbFilePath);
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in CDS constructor: " + ex.Message);
                throw;
            }
        }
        #endregion

        #region OnStartPlugin
        /// <summary>
        /// > Called at service start
        /// </summary>
        public void OnStartPlugin()
        {
            try
            {
                _logger.Info("CDS Plugin Started.");
                // The dependency provider is built only on the first start in the process and is
                // reused after that.
                if (DependencyContainer == null)
                {
                    DependencyContainer = DependencyResolver.GetInstance().InitializeDependencies;
                }
                // GetService returns null for an unregistered service, and the null-forgiving
                // operator does not stop that, so a missing registration would only show up at
                // first use. In that case the exception is caught below, logged and rethrown.
                EncryptionDecryption = DependencyContainer.GetService<IEncryptionDecryption>()!;
                RegistryUtility = DependencyContainer.GetService<IRegistryUtility>()!;
                // The same registry check is made twice, once with false and once with true. The
                // result of the true call is treated as a repair install.
                bool isFirstServiceStart = RegistryUtility.IsFirstServiceStart(false);
                bool isRepairInstall = RegistryUtility.IsFirstServiceStart(true);
                // On a repair install the schema statements run before the key is read and before
                // anything is saved, so the later writes see the updated tables.
                if (isRepairInstall)
                {
                    SqlQueryToUpdateTable();
                }
                //Getting the RandomSecureKey to Initialize AES Encryption
                _key = Extension.GetAsyncResult(GetRandomSecureKeyAsync());
                // Install details, device details and sub client type are saved only on a first
                // start or a repair install. On these paths _key is already loaded. The bool
                // returned by SaveSubClientType is not used here.
                if (isFirstServiceStart || isRepairInstall)
                {
                    _logger.Info("Saving Install Details.");
                    var installedProjectType = SaveInstallDetails(isRepairInstall);
                    _logger.Debug("Save device details method called in CDS Plugin Start ");
                    SaveDeviceDetails();
                    SaveSubClientType(installedProjectType);
                }

                // Runs the proxy handler once right away with a placeholder sender and empty event
                // args. It is then registered so the same handler runs on every later
                // UpdatedWebRequestProxy event.
                SetWebRequestProxy(new object(), new EventManagerArgs(null));
                _agent.RegisterForEvent(ECentralDataStoreEvents.UpdatedWebRequestProxy.ToString(), SetWebRequestProxy);
            }
            catch (Exception ex)
            {
                // Rethrowing lets the agent see that the plugin failed to start, instead of
                // continuing with an uninitialised key or utilities.
                _logger.Error("Exception occurred in CDS Start Plugin: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Method to update the SQL table when repair installation is happened.
        /// </summary>
        private void SqlQueryToUpdateTable()
        {
            // Every CREATE and DROP statement here uses IF [NOT] EXISTS, so the list can run on
            // each repair install without failing on tables that already exist or are already
            // gone.
            List<string> queries = new List<string>
            {
                "CREATE TABLE IF NOT EXISTS CustomCatalogDetails (Id  integer primary key autoincrement, DCRMEnabled INTEGER, CatalogID TEXT, CatalogRevision TEXT)",
                "CREATE TABLE IF NOT EXISTS AntiVirusPreferences(ID  integer primary key autoincrement, AvGroup TEXT, IsSafe INTEGER"
                + ", ModifiedTime INTEGER, AntiVirus_id INTEGER, constraint FK_1AC078CB foreign key(AntiVirus_id) references AntiVirus)",
                "CREATE TABLE IF NOT EXISTS DeploymentSettings (Key TEXT not null, Value TEXT, IsEncrypted INTEGER, ModifiedTime INTEGER, primary key (Key))",
                "CREATE TABLE IF NOT EXISTS InventoryDetails (RecordID  integer primary key autoincrement, DriverTorritixVersion TEXT, DriverId TEXT, "
                + "DriverTitle TEXT, DriverReleaseDate TEXT, DriverDescription TEXT, DriverCategory TEXT, "
                + "DriverCategoryName TEXT, DriverType TEXT, DriverTypeName TEXT, RebootRequired INTEGER, CatalogVersion TEXT, "
                + "DriverImportanceLevel TEXT, DriverUniqeID TEXT, DriverSize TEXT, FileName TEXT, DownloadUrl TEXT, ModifiedTime INTEGER, "
                + "ImportantUrl TEXT, HashAlgorithm TEXT, HashValue TEXT, SortOrder INTEGER, IsInventoryComponent INTEGER, ComponentIdMatchingInventory TEXT, "
                + "Dependencies TEXT, InventoryVersion TEXT, IsDependency INTEGER, HasDependency INTEGER, IsDockUpdate INTEGER, IsIsvLocked INTEGER, PluginId TEXT"
                + ", SharedModules TEXT, IsBSodCausing INTEGER, IsPowerAdapterRequired INTEGER, DeviceDescription TEXT, BsodRate TEXT, BsodVersion TEXT"
                + ", DriverScan_id INTEGER, constraint FK_EF35294F foreign key (DriverScan_id) references DriverScan)",
                "DROP TABLE IF EXISTS PcdrScan",
                "DROP TABLE IF EXISTS PcdrScanDetails",
                "DROP TABLE IF EXISTS PcdrScanHardwareDetails",
                "DROP TABLE IF EXISTS PcdrScanHardwareTestsDetails",
                "CREATE TABLE IF NOT EXISTS SiteConfigSettings (Key TEXT not null, Value TEXT, primary key (Key))"
            };

            // Append ALTER TABLE queries to add new columns
            AppendAlterTableQuery(queries);

            // Append DROP COLUMN query to delete obselete columns
            AppendDropColumnQuery(queries);

            // Execute all queries in quries list
            foreach (var query in queries)
            {
                // Each statement runs in its own transaction. If one throws, its transaction is
                // rolled back, the loop stops and the statements before it stay committed, and the
                // exception reaches OnStartPlugin, which logs it and rethrows. The CREATE and DROP
                // statements use IF [NOT] EXISTS, so running them again on the next repair install
                // does not fail.
                UnitOfWork.BeginTransaction();
                try
                {
                    UnitOfWork.RunSqlQuery(query);
                }
                catch
                {
                    UnitOfWork.RollbackTransaction();
                    throw;
                }
                UnitOfWork.CommitTransaction();
            }

            // Reached only if every statement committed, because a failing statement rethrows out
            // of the loop.
            _logger.Debug("Ending Cds Database Update query execution.");
        }

        /// <summary>
        /// Method to get a secure random key asynchronously. 
        /// Checks for existing key in the database and generates a new one if not found.
        /// </summary>
        /// <returns>
        /// A task that represents the asynchronous operation.
        /// The task result contains the random secure key.
        /// </returns>
        public Task<string> GetRandomSecureKeyAsync()
        {
            // Start a new task to generate the random key asynchronously
            return Task.Run(() =>
            {
                // Attempt to retreive the existing random key from the AppSettings
                var key = GetRandomSecureKeyInternal();
                // Three outcomes are possible. An empty string is logged as a retrieval failure
                // and returned unchanged. Null means no key is stored, so one is generated and
                // saved. Any other value is the stored key and is returned as is.
                if (key != string.Empty)
                {
                    if (key == null)
                    {
                        key = EncryptionDecryption.GenerateRandomSecureKey();
                        // A key is saved only if the generated value is not blank. If generation
                        // gives a blank or null value, nothing is saved and that value is returned
                        // by the final return.
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            _logger.Info("RandomSecureKey generated and saved for CDS plugin");
                            SaveAppSettingValue(EAppSetting.EncryptDecryptKey, key);
                            return key;
                        }
                    }
                }
                else
                {
                    _logger.Error("Unable to retreive the RandomSecureKey for CDS plugin");
                }
                return key;
            });
        }
        #endregion

        /// <summary>
        /// Saves the up to date driver inventory info.
        /// </summary>
        /// <param name="driverScanDetails">The driver scan details.</param>
        /// <returns>
        /// Saves the up to date driver inventory info.
        /// </returns>
        private bool SaveUpToDateDriverInventoryInfo(List<DriverScanDetails> driverScanDetails)
        {
            // Returns true only after a commit. A null list returns false without opening a
            // transaction. An empty list commits an empty transaction and returns true.
            bool driversSaved = false;
            try
            {
                if (driverScanDetails == null)
                {
                    return driversSaved;
                }
                UnitOfWork.BeginTransaction();
                foreach (var driverScanDetailsItem in driverScanDetails)
                {
                    // Every new row is linked to the DriverScan with the highest ID. With no scans
                    // at all, FirstOrDefault gives null and the rows are saved with no scan.
                    var latestDriverScan = UnitOfWork.Repository<DriverScan>().Read().OrderByDescending(x => x.ID).FirstOrDefault();
                    // Each row is marked "Uptodate" whatever importance the input had, and it is
                    // stamped with the current time as a Unix timestamp.
                    UnitOfWork.Repository<InventoryDetails>().Create(new InventoryDetails() {
                        DriverScan = latestDriverScan,
                        DriverTorritixVersion = driverScanDetailsItem.DriverTorritixVersion,
                        DriverId = driverScanDetailsItem.DriverId,
                        DriverTitle = driverScanDetailsItem.DriverTitle,
                        DriverReleaseDate = driverScanDetailsItem.DriverReleaseDate,
                        DriverDescription = driverScanDetailsItem.DriverDescription,
                        DriverCategory = driverScanDetailsItem.DriverCategory,
                        DriverCategoryName = driverScanDetailsItem.DriverCategoryName,
                        DriverType = driverScanDetailsItem.DriverType,
                        DriverTypeName = driverScanDetailsItem.DriverTypeName,
                        CatalogVersion = driverScanDetailsItem.CatalogVersion,
                        RebootRequired = driverScanDetailsItem.RebootRequired,
                        DriverUniqeID = driverScanDetailsItem.DriverUniqeID,
                        DriverSize = driverScanDetailsItem.DriverSize,
                        FileName = driverScanDetailsItem.FileName,
                        DownloadUrl = driverScanDetailsItem.DownloadUrl,
                        ModifiedTime = System.DateTime.Now.ToUnixTimeStamp(),
                        ImportantUrl = driverScanDetailsItem.ImportantUrl,
                        IsInventoryComponent = driverScanDetailsItem.IsInventoryComponent,
                        HashAlgorithm = driverScanDetailsItem.HashAlgorithm,
                        HashValue = driverScanDetailsItem.HashValue,
                        SortOrder = driverScanDetailsItem.SortOrder,
                        ComponentIdMatchingInventory = driverScanDetailsItem.ComponentIdMatchingInventory,
                        InventoryVersion = driverScanDetailsItem.InventoryVersion,
                        IsDependency = driverScanDetailsItem.IsDependency,
                        HasDependency = driverScanDetailsItem.HasDependency,
                        IsDockUpdate = driverScanDetailsItem.IsDockUpdate,
                        IsIsvLocked = driverScanDetailsItem.IsIsvLocked,
                        SharedModules = driverScanDetailsItem.SharedModules,
                        PluginId = driverScanDetailsItem.PluginId,
                        IsBSodCausing = driverScanDetailsItem.IsBSodCausing,
                        BsodRate = driverScanDetailsItem.BsodRate,
                        BsodVersion = driverScanDetailsItem.BsodVersion,
                        IsPowerAdapterRequired = driverScanDetailsItem.IsPowerAdapterRequired,
                        DeviceDescription = driverScanDetailsItem.DeviceDescription,
                        DriverImportanceLevel = "Uptodate",
                        RecordID = driverScanDetailsItem.RecordID
                    });
                }
                UnitOfWork.CommitTransaction();
                driversSaved = true;
            }
            catch (Exception ex)
            {
                // A failure on any item rolls back the whole batch, so either every row is saved
                // or none is.
                _logger.Error("Error occurred in SaveUpToDateDriverInventoryInfo : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return driversSaved;
        }

        #region Save Device Details in Db

        /// <summary>
        /// Raising OS_VERSION_CHANGE event.
        /// </summary>
        /// <param name="deviceDetails">The device details.</param>
        /// <param name="existingDevice">Entity object of incoming device.</param>
        private void RaiseOSVersionChangeEvent(DeviceDetails deviceDetails, Entities.DeviceDetails existingDevice)
        {
            try
            {
                // The stored version is compared with the incoming version, trimmed and
                // case-insensitive. For example, stored "10.0.19045" and incoming " 10.0.19045 "
                // match and raise nothing. A null incoming version never matches, so the event is
                // raised.
                if (!existingDevice.OSVersion.Equals(deviceDetails.OSVersion?.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    var args = new EventManagerArgs(null)
                    {
                        EventName = ECentralDataStoreEvents.OSVersionChange.ToString(),
                        Tag = "OSVersion"
                    };
                    _agent.RaiseEvent(ECentralDataStoreEvents.OSVersionChange.ToString(), this, args);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, including a null stored OSVersion, so the
                // caller's device save is not affected.
                _logger.Error($"Error occured while processing RaiseOSVersionChangeEvent method - {ex.Message}");
            }
        }

        #endregion
        #region Save Preferences in Db
        /// <summary>
        /// Save Preferences value in Db (Preference Enum)
        /// </summary>
        /// <param name="preference">The Preference props / key</param>
        /// <param name="value">Value to be saved</param>
        /// <returns>True if value sucessfully saved, false otherwise.</returns>
        public bool SavePreferenceValue(EPreference preference, string value)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Upsert keyed on the enum name. If Read returns null, the lookup yields null and
                // a new row is created.
                Entities.Preferences? preferenceEntity = UnitOfWork.Repository<Entities.Preferences>().Read()?.FirstOrDefault(x => x.Key.Equals(preference.ToString()));
                if (preferenceEntity != null)
                {
                    // There is no separate update call: the changed value on the read entity is
                    // left for CommitTransaction to persist.
                    preferenceEntity.Value = value;
                }
                else
                {
                    UnitOfWork.Repository<Entities.Preferences>().Create(new Entities.Preferences()
                    {
                        Key = preference.ToString(),
                        Value = value
                    });
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error($"Exception encountered while saving the Preference value : {ex.Message}");
                UnitOfWork.RollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Save Preferences in Db as dictionary
        /// </summary>
        /// <param name="preferenceDictionary">Preference dictionary containing preference key as enum type, and value (string) to be saved</param>
        /// <returns>True if value sucessfully saved, false otherwise.</returns>
        public bool SaveAllPreferences(Dictionary<EPreference, string> preferenceDictionary)
        {
            try
            {
                // Null or empty input counts as success, and no transaction is opened.
                if (preferenceDictionary == null || preferenceDictionary.Count == 0)
                {
                    return true;
                }

                UnitOfWork.BeginTransaction();
                // All entries share one transaction. For example, with {A:"1", B:"2"} where only A
                // exists, A is updated, B is created and both commit together. If either fails,
                // both roll back. Dictionary keys are unique, so no key is written twice in one
                // call.
                foreach (var preference in preferenceDictionary)
                {
                    Entities.Preferences? preferenceEntity = UnitOfWork.Repository<Entities.Preferences>().Read()?.FirstOrDefault(x => x.Key.Equals(preference.Key.ToString()));
                    if (preferenceEntity != null)
                    {
                        preferenceEntity.Value = preference.Value;
                    }
                    else
                    {
                        UnitOfWork.Repository<Entities.Preferences>().Create(new Entities.Preferences()
                        {
                            Key = preference.Key.ToString(),
                            Value = preference.Value
                        });
                    }
                }

                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error($"Exception encountered while saving the Preferences : {ex.Message}");
                UnitOfWork.RollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete Preferences in Db
        /// </summary>
        /// <returns>True if value sucessfully deleted, false otherwise.</returns>
        public bool DeletePreferences()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                _logger.Info("Deleting Preference values as Asset is DeRegistered");
                // Every preference row is removed one by one in a single transaction. A null
                // result commits nothing and still returns true.
                var preferenceEntities = UnitOfWork.Repository<Entities.Preferences>().Read();
                if (preferenceEntities != null)
                {
                    foreach (var preferenceEntity in preferenceEntities)
                    {
                        UnitOfWork.Repository<Entities.Preferences>().Delete(preferenceEntity);
                    }
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error($"Error occured while removinf preference in DeletePreferanceValue: {ex.Message}");
                UnitOfWork.RollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update last scheduleScan run time
        /// </summary>
        /// <param name="unixTimeStamp">Time when the last scheduleScan ran</param>
        /// <returns></returns>
        public bool UpdateLastScheduleScanRunTime(long unixTimeStamp)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var scanScheduleDetails = UnitOfWork.Repository<ScheduleScanDetails>().Read();
                // Every ScheduleScanDetails row gets the same timestamp. With no rows, the commit
                // changes nothing and the method returns true.
                foreach (var item in scanScheduleDetails)
                {
                    item.LastScanRunTimeUnixFormat = unixTimeStamp;
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                UnitOfWork.RollbackTransaction();
                _logger.Error($"An exception occurred while updating last scheduleScan run time  : {ex.Message}");
                return false;
            }
            return true;
        }
        #endregion
        #region SiteConfigSettings Db operations
        /// <summary>
        /// SaveSiteConfigSettingsValue(ESiteConfigSettings, string)
        /// </summary>
        public bool SaveSiteConfigSettingsValue(ESiteConfigSettings commercialSetting, string value)
        {
            try
            {
                UnitOfWork.BeginTransaction();

                // Upsert keyed on the enum name, the same pattern as SavePreferenceValue.
                var SiteConfigSetting = UnitOfWork.Repository<SiteConfigSettings>()
                    .Read()
                    ?.FirstOrDefault(x => x.Key.Equals(commercialSetting.ToString()));

                if (SiteConfigSetting != null)
                {
                    SiteConfigSetting.Value = value;
                }
                else
                {
                    UnitOfWork.Repository<SiteConfigSettings>().Create(new SiteConfigSettings()
                    {
                        Key = commercialSetting.ToString(),
                        Value = value
                    });
                }

                UnitOfWork.CommitTransaction();

                // Checked only after the commit, so event handlers read the new status. The event
                // is raised only when the value converts to false. A value that converts to true
                // or to null raises nothing.
                if (commercialSetting == ESiteConfigSettings.DeviceRegistrationStatus)
                {
                    var isRegistered = value.ToNullableBool();
                    if (isRegistered == false)
                    {
                        _logger.Warning($"Device has been deactivated. Raising {ECentralDataStoreEvents.DeviceDeactivated} event.");
                        _agent.RaiseEvent(
                            ECentralDataStoreEvents.DeviceDeactivated.ToString(),
                            this,
                            new EventManagerArgs(null) { Tag = "DeviceDeactivated" });
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.Error($"Exception encountered while saving the SiteConfig Setting value : {ex.Message}");
                UnitOfWork.RollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// DeleteSiteConfigSettingValue(ESiteConfigSettings)
        /// </summary>
        public bool DeleteSiteConfigSettingValue(ESiteConfigSettings commercialSetting)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Returns true whether or not a matching row existed. False means only that an
                // exception occurred.
                var SiteConfigSetting = UnitOfWork.Repository<SiteConfigSettings>().Read()
                    .FirstOrDefault(setting => setting.Key.Equals(commercialSetting.ToString()));
                if (SiteConfigSetting != null)
                {
                    UnitOfWork.Repository<SiteConfigSettings>().Delete(SiteConfigSetting);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred While deleting Commercial Setting : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }
        #endregion
        #region CustomCatalogDetails Db operations

        /// <summary>
        /// Saving or updating custom catalog details
        /// </summary>
        /// <param name="catalogDetails"></param>
        private void UpdateCustomCatalogDetails(CustomCatalogDetails catalogDetails)
        {
            try
            {
                // A null argument is ignored and nothing is changed.
                if (catalogDetails == null)
                {
                    return;
                }

                // If DCRM is disabled, all stored catalog rows are removed.
                // DeleteCustomCatalogDetails has no try block of its own, so its exceptions are
                // caught and rolled back by this method's catch.
                if (!catalogDetails.DCRMEnabled)
                {
                    DeleteCustomCatalogDetails();
                    return;
                }

                UnitOfWork.BeginTransaction();
                // Only the first row is read and updated, so one catalog record is kept. A new row
                // is created only when the table is empty.
                var oldCatalogDetails = UnitOfWork.Repository<Entities.CustomCatalogDetails>()?.Read()?.FirstOrDefault();
                if (oldCatalogDetails != null)
                {
                    oldCatalogDetails.DCRMEnabled = true;
                    oldCatalogDetails.CatalogID = catalogDetails.CatalogID;
                    oldCatalogDetails.CatalogRevision = catalogDetails.CatalogRevision;
                }
                else
                {
                    UnitOfWork.Repository<Entities.CustomCatalogDetails>().Create(new Entities.CustomCatalogDetails()
                    {
                        DCRMEnabled = true,
                        CatalogID = catalogDetails.CatalogID,
                        CatalogRevision = catalogDetails.CatalogRevision
                    });

                }
                UnitOfWork.CommitTransaction();

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets no signal that the update
                // failed.
                _logger.Error($"An exception occured while updating CustomCatalogDetails : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
        }

        /// <summary>
        /// Deleting custom catalog details
        /// </summary>
        private void DeleteCustomCatalogDetails()
        {
            // Removes all rows in one Delete call on the whole collection, inside its own
            // transaction. Exceptions are not caught here and go to the caller.
            UnitOfWork.BeginTransaction();
            var customCatalogDetails = UnitOfWork.Repository<Entities.CustomCatalogDetails>().Read();
            if (customCatalogDetails != null && customCatalogDetails.Any())
            {
                _logger.Info("Deleting Custom Catalog details from db");
                UnitOfWork.Repository<Entities.CustomCatalogDetails>().Delete(customCatalogDetails);
            }
            UnitOfWork.CommitTransaction();
        }
        /// <summary>
        /// Raises SAlanguageChange only when the trimmed new value differs from the stored one,
        /// case-insensitive. There is no try block, so a null argument throws to the caller.
        /// </summary>
        private void RaiseSAlanguageChangeEvent(string existingvalue, string newvalue)
        {
            if (!existingvalue.Equals(newvalue.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                var args = new EventManagerArgs(null)
                {
                    EventName = ECentralDataStoreEvents.SAlanguageChange.ToString(),
                    Tag = "Value"
                };
                _agent.RaiseEvent(ECentralDataStoreEvents.SAlanguageChange.ToString(), this, args);
                _logger.Info("event raised for sa language");
            }
        }
        #endregion

        #region Cleanup

        /// <summary>
        /// Called at service stop
        /// </summary>
        public void OnStopPlugin()
        {
            // Releases the unit of work. Database members should not be called after this.
            CDSDispose();
            _logger.Info("CDS Plugin Stopped.");
        }

        /// <summary>
        /// Retrieve AgentPluginInfo
        /// </summary>
        public AgentPluginInfo GetAgentPluginInfo()
        {
            // new Guid throws FormatException if PluginId is not a valid GUID string.
            // PluginApiVersion is given the same value as PluginVersion.
            return new AgentPluginInfo()
            {
                PluginName = PluginName,
                PluginGuid = new Guid(PluginId),
                PluginVersion = PluginVersion,
                PluginDescription = PluginDesc,
                PluginApiVersion = PluginVersion,
                PluginEnabled = true
            };
        }

        /// <summary>
        /// Post execution dispose logic
        /// </summary>
        public void CDSDispose()
        {
            UnitOfWork.DisposeUnitOfWork();
        }

        /// <summary>
        /// Save the sub client type based on the subscription type
        /// </summary>
        private bool SaveSubClientType(string projectType)
        {
            // An unparsable projectType stops the method before anything is saved, even on
            // branches that would not use the parsed value.
            if (!Enum.TryParse(projectType, out EProjectType eSubClientType))
            {
                _logger.Error($"Invalid Project Type : {projectType}");
                return false;
            }

            // Read before any branch saves, so the return value can report whether the stored type
            // changed.
            var oldSubClientType = GetAppSettingValue(EAppSetting.SubClientType);
            var serviceTag = GetAppSettingValue(EAppSetting.ProtectedServiceTag);
            var sddKey = GetAppSettingValue(EAppSetting.SDDKey);
            var sigKey = GetAppSettingValue(EAppSetting.SigKey);

            // For Downloadable Base scu installation
            if (!(string.IsNullOrEmpty(serviceTag) && string.IsNullOrEmpty(sddKey) && string.IsNullOrEmpty(sigKey)))
            {
                _logger.Info($"Saving SubClientType to : {EProjectType.Commercial}");
                SaveAppSettingValue(EAppSetting.SubClientType, EProjectType.Commercial.ToString());
                return IsSubClientChanged(oldSubClientType, EProjectType.Commercial);
            }

            var isMstPresent = RegistryUtility.GetPropertyValue("MstPresent", null).GetBoolValueFromString(false);
            _logger.Info($"MstPresent : {isMstPresent}");
            if (isMstPresent)
            {
                _logger.Info($"Saving SubClientType to : {EProjectType.Commercial}");
                SaveAppSettingValue(EAppSetting.SubClientType, EProjectType.Commercial.ToString());
                return IsSubClientChanged(oldSubClientType, EProjectType.Commercial);
            }

            if (!string.IsNullOrEmpty(GetDeploymentDetails(EAppSetting.DeploymentEncryptionKey)))
            {
                _logger.Info($"Symmetric key is present in the DB. Saving SubClientType to : {EProjectType.Commercial}");
                SaveAppSettingValue(EAppSetting.SubClientType, EProjectType.Commercial.ToString());
                return IsSubClientChanged(oldSubClientType, EProjectType.Commercial);
            }

            RegisterResponse? registerResult = GetRegistrationDetails();
            // Simplifies to: no registration id, or a registration marked anonymous. Either case
            // sets Consumer. Only a named, non-anonymous registration falls through to the parsed
            // projectType.
            if (string.IsNullOrEmpty(registerResult?.RegistrationId) ||
                (!string.IsNullOrEmpty(registerResult?.RegistrationId) && registerResult.IsAnonymousRegistration))
            {
                _logger.Info($"Saving SubClientType to : {EProjectType.Consumer} " +
                    $"| HasRegistrationId : {!string.IsNullOrEmpty(registerResult?.RegistrationId)} " +
                    $"| IsAnonymous : {registerResult?.IsAnonymousRegistration}");
                SaveAppSettingValue(EAppSetting.SubClientType, EProjectType.Consumer.ToString());
                return IsSubClientChanged(oldSubClientType, EProjectType.Consumer);
            }
            _logger.Info($"Saving SubClientType to : {eSubClientType}");
            SaveAppSettingValue(EAppSetting.SubClientType, eSubClientType.ToString());
            return IsSubClientChanged(oldSubClientType, eSubClientType);
        }

        /// <summary>
        /// Ordinal, case-insensitive comparison. A null previous value never matches, so a first
        /// save always counts as a change; for example, a stored "commercial" with Commercial
        /// counts as unchanged.
        /// </summary>
        private static bool IsSubClientChanged(string previousSubClientType, EProjectType projectType)
        {
            return !string.Equals(previousSubClientType, projectType.ToString(), StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
