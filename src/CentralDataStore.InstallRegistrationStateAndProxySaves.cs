/*
 * Persists installation, account, registration, hardware diagnostic, application state, proxy and
 * scheduled scan data through the shared UnitOfWork. Most saves open a transaction, read the
 * existing row (the first row, or the newest by Id for installs), update it in place or create one
 * when none exists, and commit; on an exception they log, roll back and return false rather than
 * throw. Tokens, the registration id, the connection string and the proxy address and credentials
 * are passed through EncryptSaString before storage. Registration and proxy saves raise events
 * through _agent after committing. State-info removal reads all rows in one committed transaction,
 * filters them in memory, and then hands the matches to DeleteStateInfoList, which deletes each in
 * a transaction of its own.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.Registration;
using Torritix.DordeTor.Client.DomainModel.Registration.Args;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using InstallDetails = Torritix.DordeTor.Client.DomainModel.InstallDetails;
using MyAccountDetails = Torritix.DordeTor.Client.DomainModel.MyAccountDetails;
using HardwareDiagResults = Torritix.DordeTor.Client.DomainModel.HardwareDiagResults;
using StateInfo = Torritix.DordeTor.Client.DomainModel.StateInfo;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Save the installationdetails
        /// </summary>
        public bool SaveInstallationDetails(InstallDetails installDetails, bool isupgradeFirstServiceStart)
        {
            // Stays false unless the success path returns early, so both null input and a caught
            // exception fall through to the final return false.
            bool result = false;
            try
            {
                _logger.Debug($">> SaveInstallationDetails called with isupgradeFirstServiceStart value - {isupgradeFirstServiceStart}");
                if (installDetails != null)
                {
                    // The read and the update share this transaction, so the catch block can roll
                    // back a half-applied change.
                    UnitOfWork.BeginTransaction();
                    // If several rows exist, only the one with the highest Id is updated. A null
                    // result from Read() leaves the entity null and sends control to the create
                    // branch.
                    Entities.InstallDetails installDetailsEntity = UnitOfWork.Repository<Entities.InstallDetails>().Read()?.OrderByDescending(x => x.Id).FirstOrDefault();
                    if (installDetailsEntity != null)
                    {
                        if (isupgradeFirstServiceStart)
                        {
                            installDetailsEntity.UpgradedFrom = installDetailsEntity.Version;
                            installDetailsEntity.UpgradeDateTime = DateTime.Now.ToUnixTimeStamp();
                        }
                        installDetailsEntity.Version = installDetails.Version;
                        installDetailsEntity.ProjectType = installDetails.ProjectType.ToString();
                        installDetailsEntity.InstallDir = installDetails.InstallDir;
                        installDetailsEntity.InstallBinDir = installDetails.InstallBinDir;
                        installDetailsEntity.ProgramDataDir = installDetails.ProgramDataDir;
                        installDetailsEntity.ProgramDataSREDir = installDetails.ProgramDataSREDir;
                        installDetailsEntity.ProgramDataDDVDir = installDetails.ProgramDataDDVDir;
                        installDetailsEntity.ProgramDataBDBDir = installDetails.ProgramDataBDBDir;
                        installDetailsEntity.ProgramDataSARemidiationDir = installDetails.ProgramDataSARemidiationDir;
                        installDetailsEntity.ProgramDataOSRecoveryToolDir = installDetails.ProgramDataOSRecoveryToolDir;
                        installDetailsEntity.Build = installDetails.Build;
                    }
                    else
                    {
                        // There is no stored version on a first save, so UpgradedFrom is taken
                        // from the caller. UpgradeDateTime is now when the upgrade flag is set and
                        // 0 otherwise, and InstallDateTime is stamped with the current time.
                        UnitOfWork.Repository<Entities.InstallDetails>().Create(new Entities.InstallDetails()
                        {
                            InstallDateTime = DateTime.Now.ToUnixTimeStamp(),
                            Version = installDetails.Version,
                            UpgradeDateTime = isupgradeFirstServiceStart ? DateTime.Now.ToUnixTimeStamp() : 0,
                            UpgradedFrom = installDetails.UpgradedFrom,
                            ProjectType = installDetails.ProjectType.ToString(),
                            InstallDir = installDetails.InstallDir,
                            InstallBinDir = installDetails.InstallBinDir,
                            ProgramDataDir = installDetails.ProgramDataDir,
                            ProgramDataSREDir = installDetails.ProgramDataSREDir,
                            ProgramDataDDVDir = installDetails.ProgramDataDDVDir,
                            ProgramDataBDBDir = installDetails.ProgramDataBDBDir,
                            ProgramDataSARemidiationDir = installDetails.ProgramDataSARemidiationDir,
                            ProgramDataOSRecoveryToolDir = installDetails.ProgramDataOSRecoveryToolDir,
                            Build = installDetails.Build

                        });
                    }

                    UnitOfWork.CommitTransaction();
                    return true;
                }
                else
                {
                    // Null input returns false before any transaction is opened, so there is
                    // nothing to roll back here.
                    _logger.Error("SaveInstallationDetails : Installation Details are null so returning false.");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while saving Installation Details: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return result;
        }

        /// <summary>
        /// To save MyAccount Token
        /// </summary>
        public bool SaveMyAccountToken(MyAccountDetails myAccountDetails)
        {
            bool status = false;
            try
            {
                if (myAccountDetails != null)
                {
                    UnitOfWork.BeginTransaction();
                    // Treated as a single-row table: the first row is updated with no ordering,
                    // unlike the newest-by-Id choice in SaveInstallationDetails.
                    var entity = UnitOfWork.Repository<Entities.MyAccountDetails>().Read()?.FirstOrDefault();
                    if (entity != null)
                    {
                        // Each token is encrypted before storage. ModifiedTimeUnixFormat is
                        // refreshed on every save, while RefreshTokenModifiedTime is only set when
                        // the row is created.
                        entity.IdToken = EncryptSaString(myAccountDetails.IdToken);
                        entity.AccessToken = EncryptSaString(myAccountDetails.AccessToken);
                        entity.ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp();
                        entity.RefreshToken = EncryptSaString(myAccountDetails.RefereshToken);
                        entity.IsTDAccount = myAccountDetails.IsTdAccount;
                    }
                    else
                    {
                        // First save for this table: creates the only row with all three tokens
                        // encrypted and both timestamps set to now.
                        UnitOfWork.Repository<Entities.MyAccountDetails>().Create(new Entities.MyAccountDetails()
                        {
                            RefreshToken = EncryptSaString(myAccountDetails.RefereshToken),
                            AccessToken = EncryptSaString(myAccountDetails.AccessToken),
                            IdToken = EncryptSaString(myAccountDetails.IdToken),
                            ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp(),
                            RefreshTokenModifiedTime = DateTime.Now.ToUnixTimeStamp(),
                            IsTDAccount = myAccountDetails.IsTdAccount
                        });
                    }
                    UnitOfWork.CommitTransaction();
                    status = true;
                }
                else
                {
                    // Null input is logged at Info level and returns false without opening a
                    // transaction.
                    _logger.Info("Account details are not present for save");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while SaveMyAccountToken value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                status = false;
            }
            return status;
        }

        /// <summary>
        /// to save Registration details
        /// </summary>
        public bool SaveRegistrationDetails(RegisterResponse registrationDetails)
        {
            var status = false;
            try
            {
                if (registrationDetails != null)
                {
                    _logger.Debug("Saving Registration Details.");
                    // Stays empty when no registration row exists yet, so the event for a first
                    // registration carries an empty OldTenantId.
                    var oldRegistrationId = string.Empty;
                    UnitOfWork.BeginTransaction();
                    var entity = UnitOfWork.Repository<Entities.RegistrationDetails>().Read()?.FirstOrDefault();
                    if (entity != null)
                    {
                        // The stored registration id is decrypted, so the event below compares
                        // it as plain text with the caller's NewTenantId.
                        oldRegistrationId = DecryptSaString(entity.RegistrationId);
                        entity.RegistrationId = EncryptSaString(registrationDetails.RegistrationId);
                        // An empty or null connection string in the response keeps the stored one.
                        // The create branch below encrypts whatever value is given.
                        if (!String.IsNullOrEmpty(registrationDetails.ConnectionString))
                        {
                            entity.ConnectionString = EncryptSaString(registrationDetails.ConnectionString);
                        }
                        entity.IsAnonymousRegistration = registrationDetails.IsAnonymousRegistration;
                        entity.ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp();
                        // Clearing StatusCode and setting the message to Registered overwrites any
                        // error that SaveRegistrationError left on this row. The create branch
                        // sets neither field.
                        entity.StatusCode = string.Empty;
                        entity.StatusMessage = "Registered";
                    }
                    else
                    {
                        UnitOfWork.Repository<Entities.RegistrationDetails>().Create(new Entities.RegistrationDetails()
                        {
                            RegistrationId = EncryptSaString(registrationDetails.RegistrationId),
                            ConnectionString = EncryptSaString(registrationDetails.ConnectionString),
                            ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp(),
                            IsAnonymousRegistration = registrationDetails.IsAnonymousRegistration
                        });

                    }
                    // Both events are raised only after the commit, so handlers that read the
                    // store back find the committed registration.
                    UnitOfWork.CommitTransaction();
                    status = true;
                    // Carries the decrypted old id and the plain new id with IsSuccess true.
                    // SaveRegistrationError raises the same event name with IsSuccess false, so
                    // handlers tell the two apart by that flag.
                    _agent.RaiseEvent(ECentralDataStoreEvents.TenantRegistrationChanged.ToString(), this, new EventManagerArgs()
                    {
                        Tag = new RegistrationStatusChangeInfoEventArgs()
                        {
                            OldTenantId = oldRegistrationId,
                            NewTenantId = registrationDetails.RegistrationId,
                            IsSuccess = true,
                            IsAnonymous = registrationDetails.IsAnonymousRegistration
                        }
                    });
                    // A second, argument-free notification that the registration row changed,
                    // raised after the tenant event.
                    _agent.RaiseEvent(ECentralDataStoreEvents.RegistrationDetailsChanged.ToString(), this, new EventManagerArgs());

                }
                else
                {
                    _logger.Info("Registration details are not present for save");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while saving the registerSettings value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                status = false;
            }
            return status;
        }

        /// <summary>
        /// To save Registration Error in DB.
        /// </summary>
        public bool SaveRegistrationError(RegistrationError errorDetails)
        {
            try
            {
                _logger.Debug("Saving Registration Error.");
                // Null input returns false before a transaction is opened.
                if (errorDetails == null)
                {
                    _logger.Info("Registration error is not present for save.");
                    return false;
                }
                // Stays empty when no row exists. Otherwise it holds the previous code so
                // listeners can compare the old and new error codes.
                var oldStatusCode = string.Empty;
                UnitOfWork.BeginTransaction();
                var entity = UnitOfWork.Repository<Entities.RegistrationDetails>().Read()?.FirstOrDefault();
                if (entity != null)
                {
                    oldStatusCode = entity.StatusCode;
                    entity.ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp();
                    // Only the status fields and timestamp change. RegistrationId and
                    // ConnectionString stay as they were, so an earlier successful registration is
                    // kept alongside the new error.
                    entity.StatusCode = errorDetails.ErrorCode;
                    entity.StatusMessage = errorDetails.ErrorMessage;
                }
                else
                {
                    // With no row yet, this creates one holding only status fields. A later
                    // SaveRegistrationDetails then finds it and fills in the registration through
                    // its update branch.
                    UnitOfWork.Repository<Entities.RegistrationDetails>().Create(new Entities.RegistrationDetails()
                    {
                        ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp(),
                        StatusCode = errorDetails.ErrorCode,
                        StatusMessage = errorDetails.ErrorMessage
                    });
                }
                UnitOfWork.CommitTransaction();

                // Raised after the commit with IsSuccess false and both the old and new status
                // codes.
                _agent.RaiseEvent(ECentralDataStoreEvents.TenantRegistrationChanged.ToString(), this, new EventManagerArgs()
                {
                    Tag = new RegistrationStatusChangeInfoEventArgs()
                    {
                        OldStatusCode = oldStatusCode,
                        StatusCode = errorDetails.ErrorCode,
                        IsSuccess = false,
                        StatusMessage = errorDetails.ErrorMessage,
                    }
                });
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while saving registration error value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return false;
        }

        /// <summary>
        /// To Save Hardware Diagnostic Result to database.
        /// </summary>
        public bool SaveHwDiagResult(HardwareDiagResults hardwareDiagResult)
        {
            // Serializes callers that lock _syncObject. The null check sits inside the lock, so
            // even a rejected call waits for it.
            lock (_syncObject)
            {
                if (hardwareDiagResult == null)
                {
                    _logger.Error("SaveHwDiagResult: hardwareDiagResult is null.");
                    return false;
                }

                try
                {
                    // Every result saved during the same scan shares this BatchId. It is fetched
                    // before the transaction opens.
                    long batchId = GetCurrentScanId();
                    var hradwareDiagResultEntity = new Entities.HardwareDiagResults();
                    // CopyTo maps matching properties. The three enum-typed values are then stored
                    // explicitly as their names.
                    hardwareDiagResult.CopyTo(hradwareDiagResultEntity);
                    hradwareDiagResultEntity.SourceType = hardwareDiagResult.SourceType.ToString();
                    hradwareDiagResultEntity.ScanSource = hardwareDiagResult.ScanSource.ToString();
                    hradwareDiagResultEntity.LaunchContext = hardwareDiagResult.LaunchContext.ToString();
                    hradwareDiagResultEntity.ModifiedTime = DateTime.Now.ToUnixTimeStamp();
                    hradwareDiagResultEntity.BatchId = batchId;

                    // The parent row and all its detail rows are created in one transaction, so
                    // they either all commit or all roll back together.
                    UnitOfWork.BeginTransaction();
                    UnitOfWork.Repository<Entities.HardwareDiagResults>().Create(hradwareDiagResultEntity);

                    // A null detail list throws here, after the transaction has begun. The catch
                    // then rolls back the parent row and the method returns false.
                    if (hardwareDiagResult.HardwareDiagResultDetails.Count > 0)
                    {
                        List<Entities.HardwareDiagResultDetails> hradwareDiagResultDetailsEntities = new List<Entities.HardwareDiagResultDetails>();
                        foreach (var item in hardwareDiagResult.HardwareDiagResultDetails)
                        {
                            Entities.HardwareDiagResultDetails hardwareDiagResultDetailsEntity = new Entities.HardwareDiagResultDetails();
                            item.CopyTo(hardwareDiagResultDetailsEntity);
                            // Each detail is linked to the parent entity created above by object
                            // reference, not by a copied Id value.
                            hardwareDiagResultDetailsEntity.HardwareDiagResults = hradwareDiagResultEntity;
                            hradwareDiagResultDetailsEntities.Add(hardwareDiagResultDetailsEntity);
                        }
                        // Details are handed to the repository as one list rather than created one
                        // at a time.
                        UnitOfWork.Repository<Entities.HardwareDiagResultDetails>().Create(hradwareDiagResultDetailsEntities);
                    }

                    UnitOfWork.CommitTransaction();
                    return true;
                }
                catch (Exception ex)
                {
                    _logger.Error("An exception occured while Saving diags History details: " + ex.Message);
                    UnitOfWork.RollbackTransaction();
                }

                return false;
            }
        }

        /// <summary>
        /// To save current state in database.
        /// </summary>
        public bool SaveCurrentAppState(StateInfo stateInfo)
        {
            try
            {
                if (stateInfo == null)
                {
                    _logger.Debug("SaveCurrentAppState: State Info  is null");
                    return false;
                }

                // Unlike the other saves, this always appends a new row, so several state rows can
                // coexist. The remove methods below pick out which ones to delete.
                var stateDetails = new Entities.StateInfo
                {
                    IsServiceBusy = stateInfo.IsServiceBusy,
                    Context = stateInfo.Context.ToString(),
                    IsUIBusy = stateInfo.IsUIBusy,
                    CurrentOwner = stateInfo.CurrentOwner.ToString(),
                    OperationType = stateInfo.OperationType.ToString()
                };

                UnitOfWork.BeginTransaction();
                UnitOfWork.Repository<Entities.StateInfo>().Create(stateDetails);
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while saving the CurrentAppState value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }

            return true;
        }

        /// <summary>
        /// To remove specific  application state based on operation type and scan source
        /// </summary>
        /// <param name="operationType">operation type </param>
        /// <param name="scanSource">scan source</param>
        public bool RemoveCurrentAppState(EOperationType operationType, EScanSource scanSource)
        {
            // Starts true, so an empty table or no matching rows still counts as success. Only an
            // exception makes it false.
            bool status = true;
            try
            {
                // The read is committed on its own. Deletion then happens later through
                // DeleteStateInfoList in separate transactions, so the rollback in the catch only
                // affects whatever transaction is open when the failure occurs.
                UnitOfWork.BeginTransaction();
                var data = UnitOfWork.Repository<Entities.StateInfo>().Read()?.ToList();
                UnitOfWork.CommitTransaction();
                if (data != null)
                {
                    // A row is deleted only if both its OperationType and its CurrentOwner match
                    // the enum names, compared case-insensitively. For example, scanSource App
                    // matches a stored owner of "app" or "APP".
                    var filteredData = data.Where(item =>
                        item.OperationType.Equals(operationType.ToString(), StringComparison.InvariantCultureIgnoreCase)
                        && item.CurrentOwner.Equals(scanSource.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();
                    DeleteStateInfoList(filteredData);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while removing the CurrentAppState value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                status = false;
            }

            return status;
        }

        /// <summary>
        /// To remove current state on app shutdown/service stop.
        /// </summary>
        /// <param name="clearAllEntries">Flag to remove all </param>
        private bool RemoveCurrentStateOnAppClose(bool clearAllEntries, EScanSource scanSource = EScanSource.App, ELaunchContext launchContext = ELaunchContext.None)
        {
            // Starts true; only an exception in the catch makes the result false.
            bool status = true;
            try
            {
                _logger.Info($"Removing current application state on App-Close : clearAllEntries : {clearAllEntries} | source :{scanSource}");
                
                UnitOfWork.BeginTransaction();
                // The result is not materialized here; the filtering and ToList calls below
                // enumerate it after the commit.
                var data = UnitOfWork.Repository<Entities.StateInfo>().Read();
                UnitOfWork.CommitTransaction();
                // Modes are checked in order: clearAllEntries deletes every row, otherwise a
                // launchContext other than None matches on Context, otherwise scanSource matches
                // on CurrentOwner. With the defaults (false, App, None), this deletes rows whose
                // CurrentOwner is App.
                if (clearAllEntries)
                {
                    DeleteStateInfoList(data.ToList());
                }
                else if (launchContext != ELaunchContext.None)
                {
                    // When a launch context is given, scanSource is ignored entirely and only the
                    // Context column is compared, case-insensitively.
                    var filterdData = data?.Where(item=>item.Context.Equals(launchContext.ToString(),StringComparison.InvariantCultureIgnoreCase))?.ToList();
                    if (filterdData != null)
                    {
                        DeleteStateInfoList(filterdData);
                    }
                    
                }
                else
                {
                    // Fallback mode: deletes every row owned by the given scan source, which
                    // defaults to App.
                    var filterData = data?.Where(item => item.CurrentOwner.Equals(scanSource.ToString(), StringComparison.InvariantCultureIgnoreCase))?.ToList();
                    if (filterData != null)
                    {
                        DeleteStateInfoList(filterData);
                    }
                }
                   
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while removing the CurrentAppState value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Each row is deleted and committed separately. If one delete throws, the rows deleted
        /// before it stay deleted and the exception reaches the caller's catch. An empty list does
        /// nothing.
        /// </summary>
        private void DeleteStateInfoList(List<Entities.StateInfo> stateInfos)
        {
            stateInfos.ForEach(item =>
            {
                UnitOfWork.BeginTransaction();
                UnitOfWork.Repository<Entities.StateInfo>().Delete(item);
                UnitOfWork.CommitTransaction();
            });
        }
        /// <summary>
        /// To Save proxy.
        /// </summary>
        private bool SaveProxyInfo(Proxy proxy)
        {
            bool isSuccess = false;
            try
            {
                // Null input returns false without a transaction or an event.
                if (proxy == null)
                {
                    _logger.Debug("SaveProxy: proxy is null.");
                    return isSuccess;
                    
                }

                UnitOfWork.BeginTransaction();
                // Single-row table: the first stored proxy row is updated in place, or a new one
                // is created when none exists.
                Entities.ProxySettings storedProxySettings = UnitOfWork.Repository<Entities.ProxySettings>().Read()?.FirstOrDefault();

                if (storedProxySettings != null)
                {
                    storedProxySettings.ProxyType = proxy.ProxyOption.ToString();
                    // Address, UserName and Password are encrypted before storage, while Port and
                    // DomainName are stored as given.
                    storedProxySettings.Address = EncryptSaString(proxy.ProxyAddress);
                    storedProxySettings.Port = proxy.ProxyPort;
                    storedProxySettings.DomainName = proxy.ProxyDomain;
                    storedProxySettings.UserName = EncryptSaString(proxy.ProxyUserName);
                    storedProxySettings.Password = EncryptSaString(proxy.ProxySecretCode);
                    storedProxySettings.ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp();

                }
                else
                {
                    UnitOfWork.Repository<Entities.ProxySettings>().Create(new Entities.ProxySettings()
                    {
                        ProxyType = proxy.ProxyOption.ToString(),
                        Address = EncryptSaString(proxy.ProxyAddress),
                        Port = proxy.ProxyPort,
                        DomainName = proxy.ProxyDomain,
                        UserName = EncryptSaString(proxy.ProxyUserName),
                        Password = EncryptSaString(proxy.ProxySecretCode),
                        ModifiedTimeUnixFormat = DateTime.Now.ToUnixTimeStamp(),

                    });
                }
                UnitOfWork.CommitTransaction();
                isSuccess = true;
                // The change event is raised only after a successful commit. EventName is set on
                // the args and also passed as the event name.
                _logger.Info($"Raising Event : {ECentralDataStoreEvents.ProxyDetailsChangedEvent}");
                EventManagerArgs eventManagerArgs = new EventManagerArgs(null);
                eventManagerArgs.EventName = ECentralDataStoreEvents.ProxyDetailsChangedEvent.ToString();
                _agent.RaiseEvent(ECentralDataStoreEvents.ProxyDetailsChangedEvent.ToString(), this, eventManagerArgs);

            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured in saving proxy: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                isSuccess = false;
                
            }
            return isSuccess;
        }


        /// <summary>
        /// To save schdule scan in Database.
        /// </summary>
        public bool SaveScheduleScanDetails(List<ScheduleScan> scanDetails)
        {
            try
            {
                // Null input returns false, but an empty list goes through and commits a
                // transaction with no changes.
                if (scanDetails == null)
                {
                    _logger.Debug("SaveScheduleScanDetails: scanDetails is null.");
                    return false;
                }
                // One transaction covers the whole list, so a failure on any entry rolls back
                // every entry in this call.
                UnitOfWork.BeginTransaction();

                foreach (var scanDetail in scanDetails)
                {
                    // Re-reads the repository on each pass and matches stored rows by ScanName
                    // against the incoming ScanName converted to a string.
                    var scanDetailsEntity = UnitOfWork.Repository<Entities.ScheduleScanDetails>().Read()?.FirstOrDefault(x => x.ScanName == scanDetail.ScanName.ToString());
                    if (scanDetailsEntity != null)
                    {
                        // A matching row has its fields overwritten in place. An unmatched name is
                        // inserted as a new row in the else branch.
                        scanDetail.CopyTo(scanDetailsEntity);
                    }
                    else
                    {
                        var newScanDetailsEntity = new Entities.ScheduleScanDetails();
                        scanDetail.CopyTo(newScanDetailsEntity);
                        UnitOfWork.Repository<Entities.ScheduleScanDetails>().Create(newScanDetailsEntity);
                    }
                }


                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during the Saving the Scheduled scan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Clears the stored schedule scan rows when any exist. Finding none is logged and still
        /// reports success.
        /// </summary>
        public bool DeleteScheduleScanDetails()
        {
            try
            {
                // Its Count, taken before the transaction opens, decides whether the delete runs
                // at all.
                var scheduleScanDetails = GetScheduledScanDetails();
                UnitOfWork.BeginTransaction();
                if (scheduleScanDetails.Count > 0)
                {
                    // The repository's parameterless Delete is called with no filter or entity
                    // argument.
                    UnitOfWork.Repository<Entities.ScheduleScanDetails>().Delete();
                }
                else
                {
                    _logger.Debug("DeleteScheduleScanDetails : Non-existence of schedule scan details. So, records not deleted");
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while deleting scheduled scan details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            } 
        }
    }
}
