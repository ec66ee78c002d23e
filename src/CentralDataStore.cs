/*
 * Reads the plugin's stored records from a local data store and returns them as domain-model
 * objects through the ICentralDataStore interface. Most readers follow one pattern: begin a
 * transaction on UnitOfWork, read a repository, commit, map the entity to its domain type, and on
 * any exception log it, roll back and return a fallback. The fallback is an empty object, an empty
 * list, an empty string, a default state or null, depending on the method. Values stored encrypted
 * pass through DecryptSaString, which loads the key once via GetAppSettingValue and caches it in
 * _key. Several getters build on others: GetMyAccountDetails checks GetRegistrationDetails first,
 * IsUIBusy and IsServiceBusy reduce GetCurrentAppState, and GetDeviceDetails pulls in a preference
 * and the installed version.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.DordeTor.Client.Utilities;
using System.Runtime.Versioning;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    [SupportedOSPlatform("windows")]
    [Plugin(PluginId, PluginName, Version = PluginVersion)]
    [Descriptor(Description = PluginDesc)]
    [Publisher(Name = PublisherCompany, Website = PublisherWebsite, Support = PublisherSupport)]
    [PublishedUnelevatedInterface(typeof(ICentralDataStore))]
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        #region Const values
        /// <summary>
        /// PluginId, PluginName and PluginVersion feed the Plugin attribute on the class,
        /// PluginDesc feeds the Descriptor attribute and the three Publisher constants feed the
        /// Publisher attribute; they must stay const because attribute arguments have to be
        /// compile-time constants.
        /// </summary>
        private const string PluginName = "CentralDataStore";
        private const string PluginVersion = "1.0";
        private const string PluginId = "{7c9e6679-7425-40de-944b-e07fc1f90ae7}";
        private const string PluginDesc = "CentralDataStore Plugin";
        private const string PublisherCompany = "Torritix Inc.";
        private const string PublisherWebsite = "https://torritix.example";
        private const string PublisherSupport = "DordeTor Client";
        private const string UnknownWarrantyDisplayName = "Unknown Warranty";
        private const string DbFilePath = "CentralDataStore.db";


        #endregion

        #region Fields
        //Plugin Fields
        private readonly IAgent _agent;

        //Class private fields
        private string _key;
        #endregion



        #region Methods
        /// <summary>
        /// Gets the entity data for specific table dynamically
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private List<object> GetDynamicData(string tableName)
        {
            try
            {

                _logger.Info("Getting table data for " + tableName);

                // The empty list is filled in place by FormDynamicData and returned from there.
                List<Object> dynamicData = [];
                object result = null;
                object domainTemplate = new();
                UnitOfWork.BeginTransaction();
                // The switch picks the entity repository and an empty domain object whose runtime
                // type FormDynamicData instantiates for each row. Matching is exact and
                // case-sensitive, so "assetdetails" or an unknown name falls to default, leaves
                // result null and the template a plain object, and yields an empty list.
                switch (tableName)
                {
                    case "AssetDetails":
                        result = UnitOfWork.Repository<Entities.AssetDetails>().Read()?.ToList();
                        domainTemplate = new DomainModel.AssetDetails();
                        break;
                    case "StateInfo":
                        result = UnitOfWork.Repository<Entities.StateInfo>().Read()?.ToList();
                        domainTemplate = new DomainModel.StateInfo();
                        break;
                    case "AlertDetails":
                        result = UnitOfWork.Repository<Entities.AlertDetails>().Read()?.ToList();
                        domainTemplate = new DomainModel.AlertDetails();
                        break;
                    default:
                        break;
                }
                // Commit comes before mapping, so the rows are materialised by ToList inside the
                // transaction and the conversion in FormDynamicData runs outside it.
                UnitOfWork.CommitTransaction();
                return FormDynamicData(tableName, dynamicData, result, domainTemplate);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during Dynammic data method: " + ex.Message);
                // Any failure, including one from the repository read, rolls the transaction back
                // and becomes an empty list rather than an exception for the caller.
                UnitOfWork.RollbackTransaction();
                return Enumerable.Empty<object>().ToList();
            }
        }

        /// <summary>
        /// form list object with dynamic data
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="dynamicData"></param>
        /// <param name="result"></param>
        /// <param name="domainTemplate"></param>
        /// <returns></returns>
        private List<object> FormDynamicData(string tableName, List<Object> dynamicData, object result, object domainTemplate)
        {
            try
            {
                // A null result, from an unknown table name or a repository read that gave null,
                // skips the loop and returns the list still empty.
                if (result != null)
                {
                    // The as cast relies on IEnumerable covariance, which holds for lists of
                    // reference-type entities; a list that does not convert gives null here, and
                    // the foreach then throws into the catch below.
                    foreach (object info in result as IEnumerable<object>)
                    {
                        // Activator builds a fresh object of the template's runtime type for each
                        // row, so that type needs a public parameterless constructor; the template
                        // itself is never filled.
                        object dynamicInfo = Activator.CreateInstance(domainTemplate.GetType());
                        info.CopyTo(dynamicInfo);
                        // Alerts need a second step because their recommendations are copied
                        // separately. The comparison ignores case, but only the exact
                        // "AlertDetails" spelling from GetDynamicData ever reaches this point with
                        // rows to copy.
                        if (string.Equals(tableName, "AlertDetails", StringComparison.InvariantCultureIgnoreCase))
                        {
                            dynamicInfo = CopyAlertRecommendations(info, dynamicInfo);
                        }
                        dynamicData.Add(dynamicInfo);
                    }
                }

                _logger.Info("data returned");
                return dynamicData;
            }
            catch (Exception ex)
            {
                // A failure on any row discards the rows already converted and returns a new empty
                // list. No rollback is done here because the caller has already committed.
                _logger.Error("An exception occured during Dynammic data method: " + ex.Message);
                return Enumerable.Empty<object>().ToList();
            }
        }

        /// <summary>
        /// Copy alertrecommendations property in data store to abstract alertdetails
        /// </summary>
        /// <param name="info"></param>
        /// <param name="dynamicInfo"></param>
        /// <returns></returns>
        private static DomainModel.AlertDetails CopyAlertRecommendations(object info, object dynamicInfo)
        {
            // Both casts assume the pairing made by FormDynamicData, an alert entity with a domain
            // alert object. A mismatch, or a null AlertRecommendations on the entity, throws a
            // NullReferenceException on the next line, which FormDynamicData catches.
            var alertEntity = info as Entities.AlertDetails;
            DomainModel.AlertDetails alertDetails = dynamicInfo as DomainModel.AlertDetails;
            alertEntity.AlertRecommendations.CopyTo(alertDetails.AlertRecommendations);
            // The object passed in is returned, now with its recommendations filled, so the
            // caller's reassignment keeps the same reference.
            return alertDetails;
        }


        /// <summary>
        /// Encrypt sa string 
        /// </summary>
        /// <param name="valueToEncrypt"></param>
        private string EncryptSaString(string valueToEncrypt)
        {
            // The key is read once through GetAppSettingValue and cached in _key for the life of
            // this instance. The lookup runs before the empty check, so even an empty input
            // triggers it. A blank stored key is replaced by the setting's default, and if that is
            // blank too, the lookup repeats on the next call.
            if (string.IsNullOrWhiteSpace(_key))
            {
                _key = GetAppSettingValue(EAppSetting.EncryptDecryptKey);
            }
            // Null and empty values pass through unchanged, so an unset column stays unset;
            // whitespace-only text is still encrypted.
            if (!string.IsNullOrEmpty(valueToEncrypt))
                return EncryptionDecryption.EncryptString(valueToEncrypt, _key, null);
            else
                return valueToEncrypt;
        }
        /// <summary>
        /// Decrypt Sa String
        /// </summary>
        /// <param name="valueToDecrypt"></param>
        private string DecryptSaString(string valueToDecrypt)
        {
            // Uses the same cached _key as EncryptSaString, so an encrypt and decrypt round trip
            // within one instance uses one key.
            if (string.IsNullOrWhiteSpace(_key))
            {
                _key = GetAppSettingValue(EAppSetting.EncryptDecryptKey);
            }
            // Null or empty input is returned as is, which lets callers decrypt optional columns
            // such as tokens without checking them first.
            if (!string.IsNullOrEmpty(valueToDecrypt))
                return EncryptionDecryption.DecryptString(valueToDecrypt, _key, null);
            else
                return valueToDecrypt;
        }

        /// <summary>
        /// Get current state of the application
        /// </summary>
        public List<DomainModel.StateInfo> GetCurrentAppState()
        {
            // The result is a list because the StateInfo table may hold several rows; IsUIBusy and
            // IsServiceBusy combine them with Any.
            List<DomainModel.StateInfo> listState = new List<DomainModel.StateInfo>();

            // Fallback state with nothing busy and every enum at None, used when the read gives
            // null or fails.
            DomainModel.StateInfo defaultState = new()
            {
                IsUIBusy = false,
                IsServiceBusy = false,
                Context = DomainModel.ELaunchContext.None,
                CurrentOwner = DomainModel.EScanSource.None,
                OperationType = DomainModel.EOperationType.None
            };

            try
            {
                UnitOfWork.BeginTransaction();
                var currentState = UnitOfWork.Repository<Entities.StateInfo>().Read()?.ToList();
                UnitOfWork.CommitTransaction();

                // Only a null read yields the default. An empty table gives an empty list, and
                // IsUIBusy and IsServiceBusy then both report false.
                if (null == currentState)
                {
                    listState.Add(defaultState);
                    return listState;
                }

                foreach (Entities.StateInfo item in currentState)
                {

                    // The stored enum columns are text and are parsed by EnumUtility with None
                    // passed as the fallback for each one.
                    DomainModel.StateInfo info = new()
                    {
                        IsServiceBusy = item.IsServiceBusy,
                        Context = EnumUtility<ELaunchContext>.TryParse(item.Context, ELaunchContext.None),
                        IsUIBusy = item.IsUIBusy,
                        CurrentOwner = EnumUtility<EScanSource>.TryParse(item.CurrentOwner, DomainModel.EScanSource.None),
                        OperationType = EnumUtility<EOperationType>.TryParse(item.OperationType, DomainModel.EOperationType.None),
                    };

                    listState.Add(info);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while getting Current State Info: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                // The default is appended after any rows already converted, so a failure partway
                // through the loop returns those rows followed by the default.
                listState.Add(defaultState);
            }

            return listState;
        }

        /// <summary>
        /// Returns new string if exist else existing string
        /// </summary>
        /// <param name="newInfo"></param>
        /// <param name="existingInfo"></param>
        /// <returns></returns>
        private static string GetStringAfterComparison(string newInfo, string existingInfo) =>
            string.IsNullOrWhiteSpace(newInfo) ? existingInfo : newInfo;

        /// <summary>
        /// Returns true if the UI operation is in Progress
        /// </summary>
        /// <returns></returns>
        public bool IsUIBusy()
        {
            // True as soon as any row has IsUIBusy set; the default fallback state and an empty
            // table both give false.
            return GetCurrentAppState().Any(item => item.IsUIBusy);
        }

        /// <summary>
        ///  Returns true if the Service operation is in Progress
        /// </summary>
        /// <returns></returns>
        public bool IsServiceBusy()
        {
            // Reads the state again instead of sharing a result with IsUIBusy, so each call runs
            // its own transaction.
            return GetCurrentAppState().Any(item => item.IsServiceBusy);
        }

        /// <summary>
        /// Returns the Preference value  for preferences
        /// </summary>
        /// <returns></returns>
        public string GetPreferenceValue(EPreference preference)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Rows are keyed by the enum member's name, so
                // EPreference.IdentificationInformation matches the row whose Key is
                // "IdentificationInformation". The first match wins when there are duplicates.
                var storedPreference = UnitOfWork.Repository<Entities.Preferences>().Read()?.FirstOrDefault(x => x.Key == preference.ToString());
                UnitOfWork.CommitTransaction();

                if (null != storedPreference)
                {
                    return storedPreference.Value;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while getting Preference Value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            // A missing row or a failure yields an empty string, while a row holding a null Value
            // returns null from the branch above. No decryption is applied to preferences.
            return string.Empty;
        }

        /// <summary>
        /// Gets Random Secure Key
        /// </summary>
        private string GetRandomSecureKeyInternal()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Returns the key exactly as stored, without the decryption or default value that
                // GetAppSettingValue would apply.
                var keySetting = UnitOfWork.Repository<Entities.AppSettings>().Read()?.FirstOrDefault(x => x.Key == EAppSetting.EncryptDecryptKey.ToString());
                UnitOfWork.CommitTransaction();
                // keySetting?.Value gives null when no row exists, unlike the empty string
                // returned after an exception.
                return keySetting?.Value;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured in GetRandomSecureKey: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return string.Empty;
        }

        /// <summary>
        ///  Gets the Device Details
        /// </summary>
        /// <returns></returns>
        public DomainModel.DeviceDetails GetDeviceDetails()
        {

            DomainModel.DeviceDetails deviceDetails = new DomainModel.DeviceDetails();
            try
            {

                // GetPreferenceValue opens and commits its own transaction, so it runs before this
                // method starts one.
                string identificationInformation = GetPreferenceValue(EPreference.IdentificationInformation);

                string version = GetInstalledVersion();


                var deviceDetailsrepo = UnitOfWork.Repository<Entities.DeviceDetails>();
                // When the repository is null or holds no row, the empty DeviceDetails constructed
                // above is returned.
                if (deviceDetailsrepo != null)
                {
                    UnitOfWork.BeginTransaction();
                    // Only the first row is used; any further rows are ignored.
                    var deviceDetailsInfo = deviceDetailsrepo.Read()?.FirstOrDefault();
                    UnitOfWork.CommitTransaction();

                    // The initializer builds the object in full before assigning it, so an
                    // exception while decrypting or converting a timestamp leaves deviceDetails as
                    // the empty instance.
                    if (null != deviceDetailsInfo)
                    {
                        // When the stored device name or company is null or matches NonAsciiRegex, the
                        // decrypted service tag is shown in its place.
                        deviceDetails = new DomainModel.DeviceDetails()
                        {
                            Id = deviceDetailsInfo.Id,
                            ExpressServiceCode = deviceDetailsInfo.ExpressServiceCode,
                            Type = deviceDetailsInfo.Type,
                            DeviceName = deviceDetailsInfo.DeviceName == null || NonAsciiRegex().IsMatch(deviceDetailsInfo.DeviceName) ? DecryptSaString(deviceDetailsInfo.ServiceTag) : deviceDetailsInfo.DeviceName,
                            OperatingSystem = deviceDetailsInfo.OperatingSystem,
                            IPAddress = deviceDetailsInfo.IPAddress,
                            SystemType = deviceDetailsInfo.SystemType,
                            Processor = deviceDetailsInfo.Processor,
                            SystemRam = deviceDetailsInfo.SystemRam,
                            SystemId = deviceDetailsInfo.SystemId,
                            ManufacturingDate = deviceDetailsInfo.ManufacturingDateUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp(),
                            Country = deviceDetailsInfo.Country,
                            Company = deviceDetailsInfo.Company == null || NonAsciiRegex().IsMatch(deviceDetailsInfo.Company) ? DecryptSaString(deviceDetailsInfo.ServiceTag) : deviceDetailsInfo.Company,
                            Version = version,
                            ServicePack = deviceDetailsInfo.ServicePack,
                            EditionID = deviceDetailsInfo.EditionID,
                            OSArchitecture = deviceDetailsInfo.OSArchitecture,
                            ProcessorArchitecture = deviceDetailsInfo.ProcessorArchitecture,
                            InstallID = deviceDetailsInfo.InstallID,
                            MacAddress = deviceDetailsInfo.MACAddress,
                            SystemImageSrc = deviceDetailsInfo.SystemImageSrc,
                            ManufacturerCode = deviceDetailsInfo.ManufacturerCode,
                            SerialNumber = deviceDetailsInfo.SerialNumber,
                            TimeZone = deviceDetailsInfo.TimeZone,
                            IdentificationInformation = identificationInformation,
                            OOBEDate = deviceDetailsInfo.OOBEDate.ConvertToSystemDateTimeFromUnixTimeStamp(),
                            FirstBootDate = deviceDetailsInfo.FirstBootDate.ConvertToSystemDateTimeFromUnixTimeStamp(),
                            OSVersion = deviceDetailsInfo.OSVersion,
                            OSSPVersion = deviceDetailsInfo.OSSPVersion,
                            BiosVersion = deviceDetailsInfo.BiosVersion,
                            LastBootUpTime = deviceDetailsInfo.LastBootUpTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                            DiskSize = deviceDetailsInfo.DiskSize,
                            SystemEndOfLife = deviceDetailsInfo.SystemEndOfLife,
                            SystemAge = deviceDetailsInfo.SystemAge,
                            OSLocale = deviceDetailsInfo.OSLocale,
                            CountryCode = deviceDetailsInfo.CountryCode,
                            Platform = deviceDetailsInfo.Platform,
                            Model = deviceDetailsInfo.Model,
                            ServiceTag = DecryptSaString(deviceDetailsInfo.ServiceTag)
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured during Reading the Device Details: " + ex.Message);
                // Errors are logged and swallowed, so the caller always receives a non-null
                // DeviceDetails, which is empty when anything failed.
                UnitOfWork.RollbackTransaction();
            }
            return deviceDetails;
        }

        /// <summary>
        /// Gets AppSettings from database
        /// </summary>
        /// <param name="appSetting"></param>
        /// <returns></returns>
        public string GetAppSettingValue(EAppSetting appSetting)
        {
            // Starts empty so that a missing row and a failure both fall through to the
            // default-value step below.
            string appSettingValue = string.Empty;
            Entities.AppSettings? setting = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // Settings are keyed by the enum member's name; for example,
                // EAppSetting.EncryptDecryptKey matches Key "EncryptDecryptKey". The first
                // matching row wins.
                setting = UnitOfWork.Repository<Entities.AppSettings>().Read()?.FirstOrDefault(x => x.Key == appSetting.ToString());
                UnitOfWork.CommitTransaction();

                if (setting != null)
                {
                    // Encrypted rows go through DecryptSaString, which needs the cached key; that
                    // key is itself read through this method the first time it is needed.
                    appSettingValue = setting.IsEncrypted ? DecryptSaString(setting.Value) : setting.Value;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured in GetAppSettingValue: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            // The key value and every value stored encrypted are masked in the log, so only a
            // placeholder text is written for them.
            _logger.Debug($"AppSetting key: {appSetting}, Value: {(appSetting == EAppSetting.EncryptDecryptKey || setting?.IsEncrypted == true ? $"~{appSetting}~" : appSettingValue)}");
            // Blank results, whether the row was missing, held only whitespace or the read failed,
            // are replaced by SetDefaultValueForAppSetting. A stored " " therefore behaves like no
            // setting at all.
            if (string.IsNullOrWhiteSpace(appSettingValue))
            {
                appSettingValue = SetDefaultValueForAppSetting(appSetting);
            }
            return appSettingValue;
        }
        /// <summary>
        /// Gets Registration Error
        /// </summary>
        /// <returns></returns>
        public DomainModel.RegistrationError GetRegistrationError()
        {
            // Starts empty so that a failure returns an error object with unset code and message
            // rather than null.
            var registrationError = new DomainModel.RegistrationError();
            try
            {
                UnitOfWork.BeginTransaction();
                var registrationDetails = UnitOfWork.Repository<Entities.RegistrationDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();

                if (null == registrationDetails)
                {
                    _logger.Info("GetRegistrationDetails: Existing registration details are null");
                    // A missing registration is not treated as an error here; an empty object is
                    // returned.
                    return new DomainModel.RegistrationError();
                }

                // The stored registration status code and message are reused as the error.
                registrationError.ErrorCode = registrationDetails.StatusCode;
                registrationError.ErrorMessage = registrationDetails.StatusMessage;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetRegistrationError: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return registrationError;
        }
        /// <summary>
        /// Gets CentralDataStore Registration Details
        /// </summary>
        /// <returns></returns>
        public DomainModel.RegisterResponse GetRegistrationDetails()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var registrationDetails = UnitOfWork.Repository<Entities.RegistrationDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();

                if (null == registrationDetails)
                {
                    _logger.Info("GetRegistrationDetails: Existing registration details are null");
                    return new DomainModel.RegisterResponse();
                }
                // ConnectionString and RegistrationId are stored encrypted and are decrypted here;
                // the anonymous flag is copied, and the Unix modification time is converted.
                return new DomainModel.RegisterResponse()
                {
                    ConnectionString = DecryptSaString(registrationDetails.ConnectionString),
                    RegistrationId = DecryptSaString(registrationDetails.RegistrationId),
                    IsAnonymousRegistration = registrationDetails.IsAnonymousRegistration,
                    ModifiedDate = registrationDetails.ModifiedTimeUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp()
                };
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred in GetRegistrationDetails: " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            // Reached only after an exception, returning the same empty response as the no-row
            // case, so the two look the same to callers.
            return new DomainModel.RegisterResponse();
        }

        /// <summary>
        /// Return new alert recommendation if exist else existing alert recommendation
        /// </summary>
        /// <returns></returns>
        private static string GetStringAfterRecommendationNullCheck(DomainModel.AlertRecommendations alertRecommendation, string newInfo, string existingInfo) =>
            null == alertRecommendation ? existingInfo : newInfo;

        /// <summary>
        /// return Bsod entity
        /// </summary>
        /// <param name="alert"></param>
        /// <returns></returns>
        private IEnumerable<Entities.BsodAlertDetails> GetBosdDetailsForAlert(DomainModel.AlertDetails alert)
        {
            // Finds stored BSOD rows equal to the alert's BSOD details on all ten fields, with the
            // alert's timestamp compared in Unix form. The query runs without a transaction and,
            // being a Where, only executes when the caller enumerates it. The alert must carry
            // non-null BsodAlertDetails, or evaluation throws.
            return UnitOfWork.Repository<Entities.BsodAlertDetails>().Read()
                                                                     .Where(x => x.BugCheckCode == alert.BsodAlertDetails.BugCheckCode
                                                                                 && x.BsodTimeStamp == alert.BsodAlertDetails.BsodTimeStamp.ToUnixTimeStamp()
                                                                                 && x.Parameter1 == alert.BsodAlertDetails.Parameter1
                                                                                 && x.Parameter2 == alert.BsodAlertDetails.Parameter2
                                                                                 && x.Parameter3 == alert.BsodAlertDetails.Parameter3
                                                                                 && x.Parameter4 == alert.BsodAlertDetails.Parameter4
                                                                                 && x.DeviceName == alert.BsodAlertDetails.DeviceName
                                                                                 && x.DriverPath == alert.BsodAlertDetails.DriverPath
                                                                                 && x.ReportId == alert.BsodAlertDetails.ReportId
                                                                                 && x.DriverVersion == alert.BsodAlertDetails.DriverVersion);
        }

        /// <summary>
        /// Gets Install Details
        /// </summary>
        /// <returns></returns>
        public DomainModel.InstallDetails GetInstallDetails()
        {
            try
            {
                UnitOfWork.BeginTransaction();
                var installTimeDetails = UnitOfWork.Repository<Entities.InstallDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();

                if (null == installTimeDetails)
                {
                    // A missing install row is logged as an error and, unlike most getters here,
                    // null is returned, so callers must check for it.
                    _logger.Error("GetInstallDetails: Existing installation details are null");
                    return null;
                }

                // Install time is stored as a Unix timestamp and converted here; the project type
                // text is parsed with SAProject as the fallback.
                return new DomainModel.InstallDetails()
                {
                    InstallDateTime = installTimeDetails.InstallDateTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                    Version = installTimeDetails.Version,
                    InstallDir = installTimeDetails.InstallDir,
                    ProgramDataDir = installTimeDetails.ProgramDataDir,
                    UpgradedFrom = installTimeDetails.UpgradedFrom,
                    ProjectType = EnumUtility<DomainModel.EProjectType>.TryParse(installTimeDetails.ProjectType, DomainModel.EProjectType.SAProject),
                    Build = installTimeDetails.Build,
                    InstallBinDir = installTimeDetails.InstallBinDir,
                    ProgramDataSREDir = installTimeDetails.ProgramDataSREDir,
                    ProgramDataDDVDir = installTimeDetails.ProgramDataDDVDir,
                    ProgramDataBDBDir = installTimeDetails.ProgramDataBDBDir,
                    ProgramDataSARemidiationDir = installTimeDetails.ProgramDataSARemidiationDir,
                    ProgramDataOSRecoveryToolDir = installTimeDetails.ProgramDataOSRecoveryToolDir
                };
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured in GetInstallDetails: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                // Failures also return null, the same as a missing row.
                return null;
            }
        }

        /// <summary>
        /// Gets the My account details saved in central data store
        /// </summary>
        /// <returns></returns>
        public DomainModel.MyAccountDetails GetMyAccountDetails()
        {
            // Account details are fetched only for a named registration. An anonymous
            // registration, or one whose decrypted RegistrationId is null or empty, gives null.
            var registration = GetRegistrationDetails();
            if (!registration.IsAnonymousRegistration && !string.IsNullOrEmpty(registration.RegistrationId))
            {
                return GetMyAccountDetailsForRegistration();
            }
            return null;
        }

        /// <summary>
        /// Get Tokens for the registration from CDS DB
        /// </summary>
        /// <returns></returns>
        public DomainModel.MyAccountDetails GetMyAccountDetailsForRegistration()
        {
            try
            {
                // The transaction covers only the read; the decryption and time conversion below
                // run after the commit.
                UnitOfWork.BeginTransaction();
                DomainModel.MyAccountDetails myAccountDetails = new();
                var storedAccountDetails = UnitOfWork.Repository<Entities.MyAccountDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
                // A missing row or an empty refresh token counts as no stored account, which
                // returns the empty object created above rather than null.
                if (storedAccountDetails != null && !string.IsNullOrEmpty(storedAccountDetails.RefreshToken))
                {
                    // All three tokens are decrypted with the cached key; an empty access or id
                    // token stays empty.
                    myAccountDetails = new DomainModel.MyAccountDetails()
                    {
                        RefereshToken = this.DecryptSaString(storedAccountDetails.RefreshToken),
                        AccessToken = this.DecryptSaString(storedAccountDetails.AccessToken),
                        IdToken = this.DecryptSaString(storedAccountDetails.IdToken),
                        ModifiedTime = storedAccountDetails.ModifiedTimeUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp(),
                        RefreshTokenModifiedTime = storedAccountDetails.RefreshTokenModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp(),
                        IsTdAccount = storedAccountDetails.IsTDAccount
                    };
                }
                return myAccountDetails;

            }
            catch (Exception ex)
            {
                _logger.Error($"An exception has been encountered while getting tokens for reg : {ex.Message}");
                UnitOfWork.RollbackTransaction();
            }
            // Reached only after an exception, giving the same empty object as the no-account
            // case.
            return new DomainModel.MyAccountDetails();
        }

        #endregion
    }
}
