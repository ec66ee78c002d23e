/*
 * Persists antivirus fix results and preferences, device asset details, connect details,
 * data-migration records and checksums through the shared UnitOfWork. Each public method opens a
 * transaction, reads the matching stored row, then either changes that row's fields or creates a
 * new one, and commits. On an exception it logs the message, rolls back and returns false instead
 * of throwing; only the private fix-list helper rethrows. Lookups use the record Id, the
 * DataMigrationId, the checksum Type, or simply the first row for asset and connect details, which
 * are each treated as a single record.
 */
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.Utilities;
using ETorritixConnect = Torritix.DordeTor.Client.DomainModel.ETorritixConnect;
using AssetDetailsDomainModel = Torritix.DordeTor.Client.DomainModel.AssetDetails;
using Torritix.Client.Framework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// Data Base Plugin
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Saves the antivirus scan details after antivirus fix is performed
        /// </summary>
        /// <param name="antiVirus"><see cref="AntiVirus" />antivirus scan details to be saved</param>
        /// <param name="antiVirusDetails"><see cref="List" />List of antiVirusDetails to be saved</param>
        /// <returns>boolean status</returns>
        public bool SaveAntiVirusFixResult(AntiVirus antiVirus, List<AntiVirusDetails> antiVirusDetails)
        {
            bool status=false;

            try
            {
                // The scan id is fetched before any transaction is opened and is written to the
                // record below as its BatchId, tying the fix result to the current scan.
                long batchId = GetCurrentScanId();


                UnitOfWork.BeginTransaction();

                Entities.AntiVirus storedAntiVirus = UnitOfWork.Repository<Entities.AntiVirus>().Read()?.FirstOrDefault(x => x.Id == antiVirus.Id);
                // When no scan record matches the Id, nothing is written, the transaction opened
                // above is rolled back and the method returns false.
                if (storedAntiVirus != null)
                {
                    // Only these fix-related fields are copied from the incoming object; any other
                    // stored column keeps its value, and ModifiedTime is set from the local clock
                    // rather than taken from the caller.
                    storedAntiVirus.Status = antiVirus.Status;
                    storedAntiVirus.ScanType = antiVirus.ScanType;
                    storedAntiVirus.CurrentJobId = antiVirus.CurrentJobId;
                    storedAntiVirus.IsSessionExpired = antiVirus.IsSessionExpired;
                    storedAntiVirus.SpywareDeleted = antiVirus.SpywareDeleted;
                    storedAntiVirus.VirusDeleted = antiVirus.VirusDeleted;
                    storedAntiVirus.SpywareMarkedToDelete = antiVirus.SpywareMarkedToDelete;
                    storedAntiVirus.MarkedForDeletion = antiVirus.MarkedForDeletion;
                    storedAntiVirus.RebootRequired = antiVirus.RebootRequired;
                    storedAntiVirus.EndTime = antiVirus.EndTime;
                    storedAntiVirus.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    storedAntiVirus.BatchId = batchId;


                    UnitOfWork.Repository<Entities.AntiVirus>().Update(storedAntiVirus);

                    // The scan record is committed in its own transaction before the detail rows
                    // are touched, so a later failure in the details step returns false after this
                    // commit has already run.
                    UnitOfWork.CommitTransaction();

                    // An empty details list skips the detail update entirely and the method still
                    // returns true once the scan record is saved.
                    if (antiVirusDetails.Count > 0)
                    {
                        UpdateAntiVirusFixListDetails(storedAntiVirus, antiVirusDetails);
                    }
                    // A failure while updating the details is logged and rolled back in
                    // UpdateAntiVirusFixListDetails and rethrown, so false is returned.
                    status = true;
                }
                else
                {
                    // No stored record has that Id: the transaction opened above is closed.
                    UnitOfWork.RollbackTransaction();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred during the saving the antivirus fix details : " + ex.Message);
                // This rollback also runs when the exception was rethrown by
                // UpdateAntiVirusFixListDetails, which has already rolled back its own
                // transaction.
                UnitOfWork.RollbackTransaction();
            }
            return status;
        }

        /// <summary>
        /// Updates the is session expired field of the latest antiviurs scan record
        /// </summary>
        /// <param name="antiVirus"><see cref="AntiVirus" />envariant</param>
        /// <returns>boolean</returns>
        public bool UpdateLatestAntivirusScanSessionState(AntiVirus antiVirus)
        {
            bool status = false;
            try
            {
                UnitOfWork.BeginTransaction();

                Entities.AntiVirus storedAntiVirus = UnitOfWork.Repository<Entities.AntiVirus>().Read()?.FirstOrDefault(x => x.Id == antiVirus.Id);
                // When no matching record is found, false is returned and the opened transaction
                // is rolled back.
                if (storedAntiVirus != null)
                {
                    // Only the session-expired flag is copied; every other field of the stored
                    // scan record is left unchanged.
                    storedAntiVirus.IsSessionExpired = antiVirus.IsSessionExpired;
                    UnitOfWork.Repository<Entities.AntiVirus>().Update(storedAntiVirus);

                    UnitOfWork.CommitTransaction();

                    status = true;
                }
                else
                {
                    // No stored record has that Id: the transaction opened above is closed.
                    UnitOfWork.RollbackTransaction();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred while updating the latest antivirus scan record session state : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return status;
        }
        /// <summary>
        /// Saves the antivirus preferences details.
        /// </summary>
        /// <param name="antiVirus"><see cref="AntiVirus" />envariant</param>
        /// <param name="antiVirusPreferences">>List of<see cref="AntiVirusPreferences" />antivirus preferences to be saved</param>
        /// <returns>boolean status</returns>
        public bool SaveAntiVirusPreferences(AntiVirus antiVirus, List<AntiVirusPreferences> antiVirusPreferences)
        {
            bool status = false;
            // A fresh entity is filled from the domain object by CopyTo, and every preference row
            // created below points at this same instance as its AntiVirus.
            Entities.AntiVirus antiVirusScanInfo = new Entities.AntiVirus();
            List<Entities.AntiVirusPreferences> antiVirusPreferencesList = new List<Entities.AntiVirusPreferences>();

            try
            {
                UnitOfWork.BeginTransaction();

                    antiVirus.CopyTo(antiVirusScanInfo);
                    if (antiVirusPreferences != null && antiVirusPreferences.Count > 0)
                    {
                        antiVirusPreferences.ForEach(x =>
                        {
                            // The timestamp is written back onto the caller's domain object as
                            // well, so after the call the passed-in preferences carry the same
                            // ModifiedTime as the stored rows.
                            x.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                            antiVirusPreferencesList.Add(new Entities.AntiVirusPreferences
                                {
                                    AvGroup = x.AvGroup,
                                    IsSafe = x.IsSafe,
                                    AntiVirus = antiVirusScanInfo,
                                    ModifiedTime = x.ModifiedTime
                                });
                        });

                        // All new preference rows are handed to the repository in one Create call,
                        // inside the transaction opened above.
                        UnitOfWork.Repository<Entities.AntiVirusPreferences>().Create(antiVirusPreferencesList);
                    }

                    // This commit and the true result also happen when the preference list is null
                    // or empty, in which case nothing was created.
                    UnitOfWork.CommitTransaction();
                    status = true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred while saving AntiVirusPreferences  : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return status;
        }

        /// <summary>
        /// Removes the av preferences.
        /// </summary>
        /// <param name="avGroups">The antivirus groups to remove.</param>
        /// <returns><see cref="bool"/></returns>
        public bool RemoveAntiVirusPreferences(List<string> avGroups)
        {
            bool status = false;
            try
            {
                // A null or empty group list opens no transaction and writes nothing, yet still
                // reaches status = true below.
                if (avGroups != null && avGroups.Count > 0)
                {
                    _logger.Info("Removing " + string.Join(", ", avGroups) + " from AntiVirusPreferences");
                    UnitOfWork.BeginTransaction();

                    // Groups are matched by exact string equality through List.Contains, so for
                    // example "Spyware" does not remove a row stored as "spyware".
                    List<Entities.AntiVirusPreferences>? avPreferencesList = UnitOfWork.Repository<Entities.AntiVirusPreferences>().Read()
                        ?.Where(x => avGroups.Contains(x.AvGroup)).ToList();

                    if (avPreferencesList != null)
                    {
                        UnitOfWork.Repository<Entities.AntiVirusPreferences>().Delete(avPreferencesList);
                    }
                    UnitOfWork.CommitTransaction();
                }
                status = true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occurred while removing AntiVirusPreferences  : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return status;
        }

        /// <summary>
        /// Updates the fix state of the stored antivirus scan details
        /// </summary>
        /// <param name="antiVirus"><see cref="AntiVirus" />envariant</param>
        /// <param name="antiVirusDetails"><see cref="List" />List of antiVirusDetails with fix results</param>
        private void UpdateAntiVirusFixListDetails(Entities.AntiVirus antiVirus, List<AntiVirusDetails> antiVirusDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();

                        // Only detail rows that belong to the given scan record are selected, by
                        // comparing each row's AntiVirus.Id.
                        IEnumerable<Entities.AntiVirusDetails>? listAntiVirusDetails = UnitOfWork.Repository<Entities.AntiVirusDetails>().Read()?.Where(x => x.AntiVirus.Id == antiVirus.Id);
                        if (listAntiVirusDetails != null)
                        {
                            AntiVirusDetails? fixResult = null;

                            // Each stored row is compared against the incoming fix results; rows
                            // with no match are left as they are but are still passed to Update
                            // below.
                            listAntiVirusDetails.ToList().ForEach(item =>
                            {
                                // A row matches when its ID is equal and its Path matches
                                // case-insensitively, for example a stored "C:\Temp\a.exe" against
                                // an incoming "c:\temp\A.EXE"; the first match wins when several
                                // incoming entries qualify.
                                fixResult = antiVirusDetails.FirstOrDefault(x => x.ID.Equals(item.ID)
                                && string.Equals(x.Path, item.Path, StringComparison.OrdinalIgnoreCase) && item.AntiVirus.Id == antiVirus.Id);
                                if(fixResult != null)
                                {
                                    item.IsIgnore = fixResult.IsIgnore;
                                    // IsFix is set to true for every matched row, including rows
                                    // whose IsIgnore is now true, so it marks that a fix result
                                    // was received rather than that the item was repaired.
                                    item.IsFix = true;
                                    item.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                                }
                            });
                            UnitOfWork.Repository<Entities.AntiVirusDetails>().Update(listAntiVirusDetails);
                        }

                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("An exception has been encountered while updating antivirus fix list details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                // Rethrowing after the rollback lets SaveAntiVirusFixResult catch the error and
                // report false instead of true.
                throw;
            }
        }

        /// <summary>
        /// Saves the device asset details.
        /// </summary>
        /// <param name="assetDetails">The asset details.</param>
        /// <returns><see cref="bool"/></returns>
        public bool SaveDeviceAssetDetails(AssetDetailsDomainModel assetDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // The first stored row is the one that gets overwritten, so only a single asset
                // record is maintained; a second row is created only when the table is empty.
                Entities.AssetDetails assetDetailsInfo = UnitOfWork.Repository<Entities.AssetDetails>().Read()?.FirstOrDefault();
                if (assetDetailsInfo != null)
                {
                    assetDetailsInfo.CompanyNumber = assetDetails.CompanyNumber;
                    assetDetailsInfo.LocalChannel = assetDetails.LocalChannel;
                    assetDetailsInfo.ProductLOB = assetDetails.ProductLOB;
                    // On the update path a shipped date whose date part equals DateTime.MinValue
                    // is reduced to exactly DateTime.MinValue, dropping any time of day; for
                    // example 0001-01-01 10:30 becomes 0001-01-01 00:00. The create path below
                    // converts the incoming value as given.
                    DateTime shippedDate = assetDetails.ShippedDate.Date == DateTime.MinValue.Date ? DateTime.MinValue : assetDetails.ShippedDate;
                    assetDetailsInfo.ShippedDate = shippedDate.ToUnixTimeStamp();
                    assetDetailsInfo.ProductLineDesc = assetDetails.ProductLineDescription;
                    // A null RetailInfo yields false for both retail flags instead of throwing.
                    assetDetailsInfo.RetailTag = assetDetails.RetailInfo != null && assetDetails.RetailInfo.RetailTag;
                    assetDetailsInfo.RetailTagRegistration = assetDetails.RetailInfo != null && assetDetails.RetailInfo.RetailTagRegistration;
                    // The fields are assigned on the entity returned by Read, and no repository
                    // Update call is made before the commit.
                    assetDetailsInfo.ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp();
                }
                else
                {
                    UnitOfWork.Repository<Entities.AssetDetails>().Create(new Entities.AssetDetails()
                    {
                        CompanyNumber = assetDetails.CompanyNumber,
                        LocalChannel = assetDetails.LocalChannel,
                        ProductLOB = assetDetails.ProductLOB,
                        ShippedDate = assetDetails.ShippedDate.ToUnixTimeStamp(),
                        ProductLineDesc = assetDetails.ProductLineDescription,
                        RetailTag = assetDetails.RetailInfo != null && assetDetails.RetailInfo.RetailTag,
                        RetailTagRegistration = assetDetails.RetailInfo != null && assetDetails.RetailInfo.RetailTagRegistration,
                        ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp()
                    });
                }

                UnitOfWork.CommitTransaction();
                _logger.Info("Saving asset details status: Success");
                // Success returns from inside the try, so the "Failed" log and false result below
                // are reached only through the catch.
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured While saving Asset details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            _logger.Info("Saving asset details status: Failed");
            return false;
        }


        /// <summary>
        /// Upserts the single connect-details record: the first stored row is merged with the
        /// incoming values, and an empty table gets a new row from CreateTorritixConnectInfo.
        /// Returns true after commit, or false after logging and rolling back on any exception.
        /// </summary>
        public bool SaveTorritixConnectDetails(DomainModel.TorritixConnectDetails torritixConnectDetails)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                Entities.TorritixConnectDetails? torritixConnectDetailsInfo = UnitOfWork.Repository<Entities.TorritixConnectDetails>().Read()?.FirstOrDefault();
                if (torritixConnectDetailsInfo != null)
                {
                    // A null or empty incoming passcode keeps the stored one, so callers can
                    // update other fields without resending it.
                    torritixConnectDetailsInfo.Passcode = string.IsNullOrEmpty(torritixConnectDetails.Passcode) ? torritixConnectDetailsInfo.Passcode : torritixConnectDetails.Passcode;
                    // The conditional applies to the whole || expression. The incoming timestamp
                    // is taken when the stored one converts to DateTime.MinValue, or when the
                    // incoming one differs and is not MinValue. For example, stored 10:00 with
                    // incoming 11:00 becomes 11:00, while stored 10:00 with incoming MinValue
                    // keeps 10:00.
                    torritixConnectDetailsInfo.TorritixConnectTimeStampUnixFormat = torritixConnectDetailsInfo.TorritixConnectTimeStampUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp() == DateTime.MinValue
                                                                            || (torritixConnectDetails.TorritixConnectTimeStamp != torritixConnectDetailsInfo.TorritixConnectTimeStampUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp()
                                                                            && torritixConnectDetails.TorritixConnectTimeStamp != DateTime.MinValue) ? torritixConnectDetails.TorritixConnectTimeStamp.ToUnixTimeStamp()
                                                                            : torritixConnectDetailsInfo.TorritixConnectTimeStampUnixFormat;
                    // A null incoming status keeps the stored status.
                    torritixConnectDetailsInfo.TorritixConnectStatus = torritixConnectDetails.TorritixConnectStatus ?? torritixConnectDetailsInfo.TorritixConnectStatus;
                    // The toolkit timestamp follows the same rule as the connect timestamp above:
                    // it is taken when nothing is stored yet, or when the incoming value is set
                    // and differs.
                    torritixConnectDetailsInfo.ToolKitTimeStampUnixFormat = torritixConnectDetailsInfo.ToolKitTimeStampUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp() == DateTime.MinValue
                                                                        || (torritixConnectDetails.ToolKitTimeStamp != torritixConnectDetailsInfo.ToolKitTimeStampUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp()
                                                                        && torritixConnectDetails.ToolKitTimeStamp != DateTime.MinValue) ? torritixConnectDetails.ToolKitTimeStamp.ToUnixTimeStamp()
                                                                        : torritixConnectDetailsInfo.ToolKitTimeStampUnixFormat;
                    // Unlike the neighbouring fields, the upload status is always overwritten,
                    // even with a null or default incoming value.
                    torritixConnectDetailsInfo.FileUploadStatus = torritixConnectDetails.FileUploadStatus;
                    // A null or empty type keeps the stored type, so the fallback applied at
                    // creation survives later saves.
                    torritixConnectDetailsInfo.Type = string.IsNullOrEmpty(torritixConnectDetails.Type) ? torritixConnectDetailsInfo.Type  : torritixConnectDetails.Type;
                }
                else
                {
                    // Runs inside the transaction opened above, which CreateTorritixConnectInfo
                    // needs because it opens none itself.
                    CreateTorritixConnectInfo(torritixConnectDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch(Exception ex)
            {
                _logger.Error("An exception occured While saving TorritixConnect details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        public bool SaveCdmDataMigration(DomainModel.CdmDataMigration cdmDataMigration)
        {
            try
            {
                // A null argument returns false before any transaction is opened, so no rollback
                // is needed.
                if (cdmDataMigration == null)
                {
                    return false;
                }
                UnitOfWork.BeginTransaction();

                // The incoming Id decides between update and create, and on create it is stored as
                // the new row's Id.
                Entities.DataMigration? dataMigrationInfo = UnitOfWork.Repository<Entities.DataMigration>().Read()?.FirstOrDefault(x => x.Id == cdmDataMigration.Id);
                if (dataMigrationInfo != null)
                {
                    // ComponentType and StartDate are set only when the row is created; this
                    // update path leaves them untouched.
                    dataMigrationInfo.EndDate = cdmDataMigration.EndDate.ToUnixTimeStamp();
                    // The enum status is stored as its name string, both here and on create.
                    dataMigrationInfo.MigrationStatus = cdmDataMigration.MigrationStatus.ToString();
                    dataMigrationInfo.SourcePC = cdmDataMigration.SourcePC;
                    dataMigrationInfo.TimeElapsedInSeconds = cdmDataMigration.TimeElapsedInSeconds;
                    dataMigrationInfo.MigrationReportPath = cdmDataMigration.MigrationReportPath;
                }
                else
                {
                    UnitOfWork.Repository<Entities.DataMigration>().Create(new Entities.DataMigration()
                    {
                        Id = cdmDataMigration.Id,
                        ComponentType = cdmDataMigration.ComponentType.ToString(),
                        SourcePC = cdmDataMigration.SourcePC,
                        StartDate = cdmDataMigration.StartDate.ToUnixTimeStamp(),
                        EndDate = cdmDataMigration.EndDate.ToUnixTimeStamp(),
                        MigrationStatus = cdmDataMigration.MigrationStatus.ToString(),
                        TimeElapsedInSeconds = cdmDataMigration.TimeElapsedInSeconds,
                        MigrationReportPath = cdmDataMigration.MigrationReportPath
                    });
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during saving CDM Data Migration : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        public bool SaveDataMigrationSettings(DomainModel.DataMigrationSettings dataMigrationSettings)
        {
            try
            {
                if (dataMigrationSettings == null)
                {
                    return false;
                }
                UnitOfWork.BeginTransaction();

                // Rows are keyed by DataMigrationId, so each migration has at most one settings
                // row updated in place.
                Entities.DataMigrationSettings? DataMigrationSettingsInfo = UnitOfWork.Repository<Entities.DataMigrationSettings>().Read()?.FirstOrDefault(x => x.DataMigrationId == dataMigrationSettings.DataMigrationId);
                if (DataMigrationSettingsInfo != null)
                {
                    // The key is reassigned with the same value it was matched on, so it does not
                    // change.
                    DataMigrationSettingsInfo.DataMigrationId = dataMigrationSettings.DataMigrationId;
                    DataMigrationSettingsInfo.SuccessSettingsCount = dataMigrationSettings.SuccessSettingsCount;
                    DataMigrationSettingsInfo.SkippedSettingsCount = dataMigrationSettings.SkippedSettingsCount;
                    DataMigrationSettingsInfo.DataTransferredInBytes = dataMigrationSettings.DataTransferredInBytes;
                }
                else
                {
                    UnitOfWork.Repository<Entities.DataMigrationSettings>().Create(new Entities.DataMigrationSettings()
                    {
                        DataMigrationId = dataMigrationSettings.DataMigrationId,
                        SuccessSettingsCount = dataMigrationSettings.SuccessSettingsCount,
                        SkippedSettingsCount = dataMigrationSettings.SkippedSettingsCount,
                        DataTransferredInBytes = dataMigrationSettings.DataTransferredInBytes
                    });
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during saving CDM DataMigration Settings : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        public bool SaveDataMigrationCommonFiles(DomainModel.DataMigrationCommonFiles dataMigrationCommonFiles)
        {
            try
            {
                if (dataMigrationCommonFiles == null)
                {
                    return false;
                }
                UnitOfWork.BeginTransaction();

                // Also keyed by DataMigrationId, so repeated saves for one migration overwrite its
                // counters instead of adding rows.
                Entities.DataMigrationCommonFiles? DataMigrationCommonFilesInfo = UnitOfWork.Repository<Entities.DataMigrationCommonFiles>().Read()?.FirstOrDefault(x => x.DataMigrationId == dataMigrationCommonFiles.DataMigrationId);
                if (DataMigrationCommonFilesInfo != null)
                {
                    DataMigrationCommonFilesInfo.DataMigrationId = dataMigrationCommonFiles.DataMigrationId;
                    DataMigrationCommonFilesInfo.SuccessFileCount = dataMigrationCommonFiles.SuccessFileCount;
                    DataMigrationCommonFilesInfo.SkippedFileCount = dataMigrationCommonFiles.SkippedFileCount;
                    DataMigrationCommonFilesInfo.DataTransferredInBytes = dataMigrationCommonFiles.DataTransferredInBytes;
                    // All counters are replaced rather than added to, so the caller must pass
                    // running totals.
                    DataMigrationCommonFilesInfo.FileBackedUpOrReplacedCount = dataMigrationCommonFiles.FileBackedUpOrReplacedCount;
                    DataMigrationCommonFilesInfo.AlreadyExistingDataInBytes = dataMigrationCommonFiles.AlreadyExistingDataInBytes;
                }
                else
                {
                    UnitOfWork.Repository<Entities.DataMigrationCommonFiles>().Create(new Entities.DataMigrationCommonFiles()
                    {
                        DataMigrationId = dataMigrationCommonFiles.DataMigrationId,
                        SuccessFileCount = dataMigrationCommonFiles.SuccessFileCount,
                        SkippedFileCount = dataMigrationCommonFiles.SkippedFileCount,
                        DataTransferredInBytes = dataMigrationCommonFiles.DataTransferredInBytes,
                        FileBackedUpOrReplacedCount = dataMigrationCommonFiles.FileBackedUpOrReplacedCount,
                        AlreadyExistingDataInBytes = dataMigrationCommonFiles.AlreadyExistingDataInBytes
                    });
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during saving CDM DataMigration Common Files : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// Builds the first connect record from the incoming values. The type falls back to the
        /// TorritixConnect enum name when none is given. It opens no transaction of its own, so
        /// callers must already be inside one.
        /// </summary>
        private void CreateTorritixConnectInfo(DomainModel.TorritixConnectDetails torritixConnectDetails)
        {
            // Passcode and status are stored exactly as given, and both timestamps are converted
            // even when they are DateTime.MinValue; the update path in SaveTorritixConnectDetails
            // later replaces a MinValue timestamp with the first real one it receives.
            UnitOfWork.Repository<Entities.TorritixConnectDetails>().Create(new Entities.TorritixConnectDetails()
            {
                Passcode = torritixConnectDetails.Passcode,
                TorritixConnectTimeStampUnixFormat = torritixConnectDetails.TorritixConnectTimeStamp.ToUnixTimeStamp(),
                TorritixConnectStatus = torritixConnectDetails.TorritixConnectStatus,
                ToolKitTimeStampUnixFormat = torritixConnectDetails.ToolKitTimeStamp.ToUnixTimeStamp(),
                FileUploadStatus = torritixConnectDetails.FileUploadStatus,
                Type = string.IsNullOrEmpty(torritixConnectDetails.Type) ? ETorritixConnect.TorritixConnect.ToString() : torritixConnectDetails.Type
            });
        }

   
        /// <summary>
        /// Upserts one checksum row per Type: the value and modified time are replaced when a row
        /// of that type exists, otherwise a new row is created. Returns false for null input or
        /// after logging and rolling back on an exception.
        /// </summary>
        public bool SaveCheckSumDetails(CheckSumDetails checkSumData)
        {
            try
            {
                if (checkSumData == null)
                {
                    return false;
                }

                UnitOfWork.BeginTransaction();

                // The lookup uses exact equality on Type, so each distinct Type value gets its own
                // row.
                Entities.CheckSumDetails? checkSumInfo = UnitOfWork.Repository<Entities.CheckSumDetails>().Read().FirstOrDefault(x => x.Type == checkSumData.Type);
                if (checkSumInfo != null)
                {
                    // Type is reassigned with the value it was matched on; only CheckSumValue and
                    // the timestamp actually change.
                    checkSumInfo.Type = checkSumData.Type;
                    checkSumInfo.CheckSumValue = checkSumData.CheckSumValue;
                    checkSumInfo.ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp();
                }
                else
                {
                    UnitOfWork.Repository<Entities.CheckSumDetails>().Create(new Entities.CheckSumDetails()
                    {
                        Type = checkSumData.Type,
                        CheckSumValue = checkSumData.CheckSumValue,
                        ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp()
                    });
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured While saving SaveCheckSumDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

    }
}
