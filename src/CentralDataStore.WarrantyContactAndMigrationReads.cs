/*
 * Reads warranty, contact, proxy, data migration, clean file, tune performance and migration
 * settings records from the unit of work and turns them into domain objects for callers. Each
 * public read opens a transaction, reads one repository, commits, and then maps rows outside the
 * transaction, rolling back on failure. Encrypted warranty and proxy fields go through
 * DecryptSaString, and stored Unix timestamps are turned into DateTime values. A failed read gives
 * a fallback rather than throwing: null, an empty or partly filled list, a default warranty, a
 * no-proxy setting or a default time estimate.
 */
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.DordeTor.Client.SystemInformation;
using Torritix.DordeTor.Client.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.DordeTor.Client.AutoObjectMapper;
using CleanFiles = Torritix.DordeTor.Client.DomainModel.CleanFile;
using WarrantyDetails = Torritix.DordeTor.Client.DomainModel.WarrantyDetails;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    /// <summary>
    /// CDS own the read and write entities
    /// </summary>
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
    {
        /// <summary>
        /// Builds one WarrantyDetails per stored warranty row. It returns null if the read or any
        /// row's conversion fails, and an empty list if there are no rows, so callers can tell a
        /// failure from an empty store.
        /// </summary>
        public List<WarrantyDetails> GetWarrantyList()
        {
            // Created before the read so that the no-rows path can return it empty rather than
            // null.
            List<WarrantyDetails> availableWarrantyList = new List<WarrantyDetails>();
            List<Entities.WarrantyList> warrantyList;

            try
            {
                // Only the repository read runs inside the transaction; decryption and mapping
                // happen after the commit.
                UnitOfWork.BeginTransaction();
                warrantyList = UnitOfWork.Repository<Entities.WarrantyList>().Read()?.ToList();
                UnitOfWork.CommitTransaction();
            }
            catch
            {
                // Any read failure is swallowed here without logging, and null is returned.
                UnitOfWork.RollbackTransaction();
                availableWarrantyList = null;
                return availableWarrantyList;
            }

            try
            {
                // Both a null read and zero rows end here with the empty list from above.
                if (warrantyList == null || warrantyList.Count == 0)
                {
                    _logger.Debug("GetWarrantyList: Existing warranty list is null.");
                    return availableWarrantyList;
                }

                // Create a copy to avoid modifying the original list
                var warrantyListCopy = new List<Entities.WarrantyList>();
                warrantyListCopy.AddRange(warrantyList);

                for (int i = 0; i < warrantyListCopy.Count; i++)
                {
                    // StartDate, ExpiryDate and Status are stored encrypted. Dates decrypt to Unix
                    // timestamp text that Convert.ToInt64 parses, so non-numeric text throws and
                    // ends in the catch below.
                    var decryptedStartDate = DecryptSaString(warrantyListCopy[i].StartDate);
                    var decryptedExpiryDate = DecryptSaString(warrantyListCopy[i].ExpiryDate);
                    var decryptedStatus = DecryptSaString(warrantyListCopy[i].Status);

                    // Empty decrypted dates become DateTime.MinValue and an empty status becomes
                    // Unknown. A ModifiedTime of zero or less is replaced by the current local
                    // time. DisplayName is decrypted with no fallback, and the remaining fields
                    // are copied as stored.
                    availableWarrantyList.Add(new WarrantyDetails()
                    {
                        StartDate = !string.IsNullOrEmpty(decryptedStartDate) ? 
                                    Convert.ToInt64(decryptedStartDate).ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue,

                        ExpiryDate = !string.IsNullOrEmpty(decryptedExpiryDate) ? 
                                     Convert.ToInt64(decryptedExpiryDate).ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue,

                        Status = !string.IsNullOrEmpty(decryptedStatus) ? 
                                 EnumUtility<EWarrantyStatus>.Parse(decryptedStatus) : EWarrantyStatus.Unknown,

                        ModifiedDate = warrantyListCopy[i].ModifiedTime > 0 ? 
                                       (warrantyListCopy[i].ModifiedTime.ConvertToSystemDateTimeFromUnixTimeStamp()) : DateTime.Now,

                        DisplayName = DecryptSaString(warrantyListCopy[i].DisplayName),

                        SubscriptionEnabled = warrantyListCopy[i].SubscriptionEnabled,
                        RegionId = warrantyListCopy[i].RegionId,
                        BUId = warrantyListCopy[i].BUId,
                        ServiceLevelCode = warrantyListCopy[i].ServiceLevelCode,
                        StatusDescription = warrantyListCopy[i].StatusDescription
                    });
                }
            }
            catch (Exception exception)
            {
                // One bad row discards the rows already built, because the whole result is
                // replaced with null.
                _logger.Error("Exception occured in GetWarrantyList: " + exception.Message);
                availableWarrantyList = null;
            }

            return availableWarrantyList;
        }

        /// <summary>
        /// Returns the primary contact first and the secondary second. A secondary without a primary
        /// contact is dropped, because only the primary contact is checked when building the
        /// result. Any failure returns an empty list.
        /// </summary>
        public List<CustomerContact> GetContactDetails()
        {
            // Both start null and are set only when a matching row exists; the checks after the
            // try decide which of them are returned.
            CustomerContact customerContact = null;
            CustomerContact dealerContact = null;

            try
            {
                UnitOfWork.BeginTransaction();
                // The primary row is the first ContactDetails whose Type text equals the enum name
                // exactly, so differently cased text does not match.
                Entities.ContactDetails userContact = UnitOfWork.Repository<Entities.ContactDetails>().Read()?.FirstOrDefault(x => x.Type.Equals(EContactType.Primary.ToString()));
                // Only the first shipping row is used, and it is not tied to a contact type.
                Entities.ShippingDetails shippingDetails = UnitOfWork.Repository<Entities.ShippingDetails>().Read().FirstOrDefault();
                // The secondary row is looked up in the same ContactDetails table, by the
                // Secondary enum name.
                Entities.ContactDetails dealerDetails = UnitOfWork.Repository<Entities.ContactDetails>().Read().FirstOrDefault(x => x.Type.Equals(EContactType.Secondary.ToString()));
                UnitOfWork.CommitTransaction();

                if (userContact != null)
                {
                    customerContact = new CustomerContact()
                    {
                        ContactType = EnumUtility<EContactType>.Parse(userContact.Type),
                        FirstName = userContact.FirstName,
                        LastName = userContact.LastName,
                        Email = userContact.PrimaryEmail,
                        AltrenateEmail = userContact.AlternateEmail,
                        PrimaryNumber = userContact.PrimaryPhone,
                        AltrenatePhoneNumber = userContact.AlternatePhone,
                        PreferedContactMethod = userContact.PreferedMethod,
                        PreferedContactTimeFrame = userContact.PreferedContactTime
                    };

                    // The shipping address is attached only to the primary contact. TimeZone
                    // comes from the contact row, not the shipping row.
                    if (shippingDetails != null)
                    {
                        customerContact.ShippingAddress = new Address();
                        customerContact.ShippingAddress.AddressLine1 = shippingDetails.Address1;
                        customerContact.ShippingAddress.AddressLine2 = shippingDetails.Address2;
                        customerContact.ShippingAddress.AddressLine3 = shippingDetails.Address3;
                        customerContact.ShippingAddress.City = shippingDetails.City;
                        customerContact.CompanyName = shippingDetails.CompanyName;
                        customerContact.ShippingAddress.Country = shippingDetails.CountryCode;
                        customerContact.ShippingAddress.StateCode = shippingDetails.StateCode;
                        customerContact.ShippingAddress.StateDecsription = shippingDetails.StateDescription;
                        customerContact.ShippingAddress.ZipOrPostalCode = shippingDetails.Zip;
                        customerContact.ShippingAddress.Cnpj = shippingDetails.Cnpj;
                        customerContact.ShippingAddress.Ie = shippingDetails.Ie;
                        customerContact.ShippingAddress.TimeZone = userContact.TimeZone;
                    }
                }
                // The secondary contact gets no shipping address; only its contact fields are
                // mapped.
                if (dealerDetails != null)
                {
                    dealerContact = new CustomerContact()
                    {
                        ContactType = EnumUtility<EContactType>.Parse(dealerDetails.Type),
                        FirstName = dealerDetails.FirstName,
                        LastName = dealerDetails.LastName,
                        Email = dealerDetails.PrimaryEmail,
                        AltrenateEmail = dealerDetails.AlternateEmail,
                        PrimaryNumber = dealerDetails.PrimaryPhone,
                        AltrenatePhoneNumber = dealerDetails.AlternatePhone,
                        PreferedContactMethod = dealerDetails.PreferedMethod,
                        PreferedContactTimeFrame = dealerDetails.PreferedContactTime
                    };
                }
            }
            catch (Exception exception)
            {
                // This catch covers both the reads and the mapping, so a failure in
                // EnumUtility.Parse also gives an empty list.
                _logger.Error(string.Format("Exception has been encountered while getting contact details: {0}", exception.Message));
                UnitOfWork.RollbackTransaction();
                return new List<CustomerContact>();
            }
            // The order of the list is fixed: the primary contact is at index 0 and the secondary
            // at index 1.
            if (customerContact != null && dealerContact != null)
            {
                return new List<CustomerContact>() { customerContact, dealerContact };
            }
            if (customerContact != null)
            { 
                _logger.Debug("Secondary contact is not available in DB");
                return new List<CustomerContact>() { customerContact };
            }
            _logger.Debug("Primary & Secondary contact details are not available in DB");
            return new List<CustomerContact>();
        }

        /// <summary>
        /// Never returns null: when GetActualWarranty finds no usable record, a placeholder
        /// warranty with Unknown status is returned instead.
        /// </summary>
        public WarrantyDetails GetWarranty()
        {
            // Placeholder values: Unknown status, the UnknownWarrantyDisplayName text, MinValue
            // dates and an empty BUId. Other fields keep their type defaults.
            WarrantyDetails defaultWarrantyDetails = new WarrantyDetails()
            {
                Status = EWarrantyStatus.Unknown,
                DisplayName = UnknownWarrantyDisplayName,
                StartDate = DateTime.MinValue,
                ExpiryDate = DateTime.MinValue,
                LastUpdatedDate = DateTime.MinValue,
                BUId = string.Empty
            };

            var actualWarranty = GetActualWarranty();

            if(actualWarranty == null)
            {
                return defaultWarrantyDetails;
            }

            return actualWarranty;
        }

        /// <summary>
        /// Maps the first stored warranty row to the domain model. It returns null in three cases:
        /// the read fails, there is no row, or mapping throws.
        /// </summary>
        public WarrantyDetails GetActualWarranty()
        {
            Entities.WarrantyDetails existingWarranty;

            try
            {
                UnitOfWork.BeginTransaction();
                // Only the first row is considered, even if the table holds several.
                existingWarranty = UnitOfWork.Repository<Entities.WarrantyDetails>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();
            }
            catch (Exception)
            {
                // A read failure is rolled back and is not logged, unlike the mapping failure
                // below.
                UnitOfWork.RollbackTransaction();
                return null;
            }

            try
            {
                if (existingWarranty == null)
                {
                    _logger.Debug("GetWarranty: Existing warranty is null.");
                    return null;
                }

                // The same decryption rules as in GetWarrantyList apply: empty text gives MinValue
                // dates or Unknown status, and non-numeric date text throws.
                var decryptedStartDate = DecryptSaString(existingWarranty.StartDate);
                var decryptedExpiryDate = DecryptSaString(existingWarranty.ExpiryDate);
                var decryptedStatus = DecryptSaString(existingWarranty.Status);

                // ModifiedDate and LastUpdatedDate are converted directly from the stored Unix
                // values with no zero check. IsElevated and LastUpdatedDate are filled here but
                // not in GetWarrantyList.
                return new WarrantyDetails()
                {
                    StartDate = !string.IsNullOrEmpty(decryptedStartDate) ? 
                                Convert.ToInt64(decryptedStartDate).ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue,

                    ExpiryDate = !string.IsNullOrEmpty(decryptedExpiryDate) ? 
                                 Convert.ToInt64(decryptedExpiryDate).ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue,

                    Status = !string.IsNullOrEmpty(decryptedStatus) ? 
                             EnumUtility<EWarrantyStatus>.Parse(decryptedStatus) : EWarrantyStatus.Unknown,

                    ModifiedDate = existingWarranty.ModifiedTimeUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp(),

                    DisplayName = DecryptSaString(existingWarranty.DisplayName),
                    SubscriptionEnabled = existingWarranty.SubscriptionEnabled,
                    IsElevated = existingWarranty.IsElevated,
                    BUId = !string.IsNullOrEmpty(existingWarranty.BUId) ? existingWarranty.BUId : string.Empty,
                    LastUpdatedDate = existingWarranty.LastUpdatedTimeUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp()
                };
            }
            catch (Exception exception)
            {
                // After logging, control falls through to the final return, so a mapping failure
                // also yields null.
                _logger.Error("Exception occured in GetWarranty: " + exception.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns proxy settings for callers inside this class. It starts from a NoProxy object,
        /// so a missing row or a failed read still gives a usable result.
        /// </summary>
        private Proxy GetProxyInfo()
        {
            Proxy proxyDetails = new Proxy()
            {
                ProxyOption = EProxyOption.NoProxy
            };

            try
            {
                UnitOfWork.BeginTransaction();
                ProxySettings proxySettings = UnitOfWork.Repository<ProxySettings>().Read()?.FirstOrDefault();
                UnitOfWork.CommitTransaction();

                if (proxySettings != null)
                {
                    // Address, user name and password are stored encrypted and are decrypted
                    // before being handed out.
                    proxyDetails.ProxyAddress = DecryptSaString(proxySettings.Address);
                    proxyDetails.ProxyPort = proxySettings.Port;
                    proxyDetails.ConnectionType = proxySettings.ConnectionType;
                    proxyDetails.ProxyDomain = proxySettings.DomainName;
                    proxyDetails.ProxyUserName = DecryptSaString(proxySettings.UserName);
                    // Authentication is flagged from the stored user name field before decryption:
                    // any non-empty stored value counts.
                    proxyDetails.IsAuthenticationRequired = !string.IsNullOrEmpty(proxySettings.UserName);
                    proxyDetails.ProxySecretCode = DecryptSaString(proxySettings.Password);
                    proxyDetails.ProxyOption = EnumUtility<EProxyOption>.TryParse(proxySettings.ProxyType, EProxyOption.NoProxy);
                    proxyDetails.ModifiedTime = proxySettings.ModifiedTimeUnixFormat.ConvertToSystemDateTimeFromUnixTimeStamp();
                    // The option returned is the one worked out by GetProxyOption from the stored
                    // proxy type, connection type and encrypted address.
                    proxyDetails.ProxyOption = GetProxyOption(proxySettings.ProxyType, proxySettings.ConnectionType, proxySettings.Address); 
                }
            }
            catch (Exception exception)
            {
                // Fields assigned before the exception remain on the returned object, so a failure
                // part way through can give a partly filled proxy.
                _logger.Error("DataStoreException occured in GetProxy: " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }

            return proxyDetails;
        }
        /// <summary>
        /// Get last sessions cdm migration details 
        /// </summary>
        /// <returns></returns>
        public List<CdmDataMigration> GetCdmActivityDetails()
        {
            // Maps every stored data migration row. It returns an empty list when there are no
            // rows or the read fails.
            List<CdmDataMigration> dataMigration = new List<CdmDataMigration>();
            try
            {

                UnitOfWork.BeginTransaction();
                var cdmData = UnitOfWork.Repository<Entities.DataMigration>().Read().ToList();
                UnitOfWork.CommitTransaction();
                if (cdmData != null)
                {
                    if (cdmData.Any())
                    {
                        dataMigration.AddRange(
                            cdmData.Select<Entities.DataMigration, Torritix.DordeTor.Client.DomainModel.CdmDataMigration>(
                                delegate (Entities.DataMigration data)
                                {
                                    // ComponentType and MigrationStatus are both parsed into
                                    // ECdmReqMsg. Timestamps of zero or less become
                                    // DateTime.MinValue, so an unfinished run has an EndDate of
                                    // MinValue.
                                    return new Torritix.DordeTor.Client.DomainModel.CdmDataMigration()
                                    {
                                        Id = data.Id,
                                        ComponentType = EnumUtility<ECdmReqMsg>.Parse(data.ComponentType),
                                        EndDate = (data.EndDate > 0) ? data.EndDate.ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue,
                                        StartDate = (data.StartDate > 0) ? data.StartDate.ConvertToSystemDateTimeFromUnixTimeStamp() : DateTime.MinValue,
                                        SourcePC = data.SourcePC,
                                        TimeElapsedInSeconds = data.TimeElapsedInSeconds,
                                        MigrationStatus = EnumUtility<ECdmReqMsg>.Parse(data.MigrationStatus),
                                    };
                                }
                            ));
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured during fetching Migration details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return dataMigration;
        }

        /// <summary>
        /// Returns each stored clean file record as a new instance filled by CopyTo, not the
        /// objects that Read returned.
        /// </summary>
        public List<CleanFiles> GetCleanFiles()
        {
            List<CleanFiles> cleanFilesList = new List<CleanFiles>();
            try
            {
                UnitOfWork.BeginTransaction();
                var cleanFileDetails = UnitOfWork.Repository<CleanFiles>().Read().ToList();
                UnitOfWork.CommitTransaction();
                foreach (CleanFiles cleanFile in cleanFileDetails)
                {
                    CleanFiles cleanFilesTemp = new CleanFiles();
                    cleanFile.CopyTo(cleanFilesTemp);
                    cleanFilesList.Add(cleanFilesTemp);
                }
            }
            catch (Exception exception)
            {
                // A failure during the copy loop returns the records copied before it, so the list
                // may be partial or empty.
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }

            return cleanFilesList;
        }

        /// <summary>
        /// Uses the same copy pattern as GetCleanFiles, applied to tune performance records; on
        /// failure it returns whatever was copied up to that point.
        /// </summary>
        public List<DomainModel.TunePerformance> GetTunePerformance()
        {
            List<DomainModel.TunePerformance> tunePerformanceList = new List<DomainModel.TunePerformance>();
            try
            {
                UnitOfWork.BeginTransaction();
                var tunePerformanceDetails = UnitOfWork.Repository<DomainModel.TunePerformance>().Read().ToList();
                UnitOfWork.CommitTransaction();
                foreach (DomainModel.TunePerformance tunePerformance in tunePerformanceDetails)
                {
                    DomainModel.TunePerformance tunePerformanceData = new DomainModel.TunePerformance();
                    tunePerformance.CopyTo(tunePerformanceData);
                    tunePerformanceList.Add(tunePerformanceData);
                }
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return tunePerformanceList;
        }

        /// <summary>
        /// Converts each DataMigrationCommonFiles entity into its domain model through CopyTo, one
        /// new object per row.
        /// </summary>
        public List<DomainModel.DataMigrationCommonFiles> GetDataMigrationCommonFiles()
        {
            List<DomainModel.DataMigrationCommonFiles> dataMigrationCommonFiles = new List<DomainModel.DataMigrationCommonFiles>();
            try
            {
                UnitOfWork.BeginTransaction();
                var dataMigrationCommonFilesList = UnitOfWork.Repository<Entities.DataMigrationCommonFiles>().Read().ToList();
                UnitOfWork.CommitTransaction();
                foreach (Entities.DataMigrationCommonFiles dataFile in dataMigrationCommonFilesList)
                {
                    DomainModel.DataMigrationCommonFiles dataMigrationFilesTemp = new DomainModel.DataMigrationCommonFiles();
                    dataFile.CopyTo(dataMigrationFilesTemp);
                    dataMigrationCommonFiles.Add(dataMigrationFilesTemp);
                }
            }
            catch(Exception exception)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return dataMigrationCommonFiles;
        }

        /// <summary>
        /// Unlike GetCdmActivityDetails, this copies all fields with CopyTo and then overrides the
        /// date, status and report path fields. A null read is treated as no rows.
        /// </summary>
        public List<CdmDataMigration> GetCdmDataMigration()
        {
            List<CdmDataMigration> cdmDataMigration = new List<CdmDataMigration>();
            try
            {
                UnitOfWork.BeginTransaction();
                var dataMigrationData = UnitOfWork.Repository<Entities.DataMigration>().Read()?.ToList() ?? new List<Entities.DataMigration>();
                UnitOfWork.CommitTransaction();
                foreach (Entities.DataMigration dataMigration in dataMigrationData)
                {
                    CdmDataMigration dataMigrationTemp = new CdmDataMigration();
                    dataMigration.CopyTo(dataMigrationTemp);
                    // There is no zero check here, so a stored timestamp of 0 converts to whatever
                    // ConvertToSystemDateTimeFromUnixTimeStamp gives for 0, not to MinValue.
                    dataMigrationTemp.StartDate = dataMigration.StartDate.ConvertToSystemDateTimeFromUnixTimeStamp();
                    dataMigrationTemp.EndDate = dataMigration.EndDate.ConvertToSystemDateTimeFromUnixTimeStamp();
                    // An empty status becomes NoDataMigration. Enum.Parse is case-sensitive, and
                    // an unknown name throws; the catch then returns the rows already added.
                    dataMigrationTemp.MigrationStatus = !string.IsNullOrEmpty(dataMigration.MigrationStatus) ? (ECdmReqMsg)Enum.Parse(typeof(ECdmReqMsg), dataMigration.MigrationStatus) : ECdmReqMsg.NoDataMigration;
                    dataMigrationTemp.MigrationReportPath = dataMigration.MigrationReportPath;
                    cdmDataMigration.Add(dataMigrationTemp);
                }
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return cdmDataMigration;
        }

        /// <summary>
        /// Copies each stored migration setting into a new domain object; on failure it returns the
        /// settings copied so far.
        /// </summary>
        public List<DomainModel.DataMigrationSettings> GetDataMigrationSettings()
        {
            List<DomainModel.DataMigrationSettings> dataMigrationSettingsList = new List<DomainModel.DataMigrationSettings>();
            try
            {
                UnitOfWork.BeginTransaction();
                var dataMigrationSettingsDetails = UnitOfWork.Repository<Entities.DataMigrationSettings>().Read().ToList();
                UnitOfWork.CommitTransaction();
                foreach (Entities.DataMigrationSettings dataMigrationSettings in dataMigrationSettingsDetails)
                {
                    DomainModel.DataMigrationSettings dataMigrationSettingsTemp = new DomainModel.DataMigrationSettings();
                    dataMigrationSettings.CopyTo(dataMigrationSettingsTemp);
                    dataMigrationSettingsList.Add(dataMigrationSettingsTemp);
                }
            }
            catch(Exception exception)
            {
                _logger.Error("An exception occured during retrieving the cleanfiles details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return dataMigrationSettingsList;
        }

        /// <summary>
        /// Estimates a clean files run in whole minutes from recent completed runs, and falls back
        /// to 3 minutes when there is no usable history or an error occurs.
        /// </summary>
        public long GetCleanFilesEstimatedTime()
        {
            long defaultEstimateTime = 3; // Default is 3 minutes
            List<CleanFiles> cleanFileEntries = null;

            try
            {
                UnitOfWork.BeginTransaction();
                // Only runs with status CompleteWithScan or CompleteWithFix are kept, sorted
                // newest first by StartTime. A null read makes the whole chain null, which the
                // calculation treats as no history.
                cleanFileEntries = UnitOfWork.Repository<CleanFiles>()
                    .Read()?
                    .Where(x => (x.Status == "CompleteWithScan" || x.Status == "CompleteWithFix"))
                    .OrderByDescending(x => x.StartTime)
                    .ToList();
                UnitOfWork.CommitTransaction();

                return CalculateCleanFilesEstimatedTime(defaultEstimateTime, cleanFileEntries);
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured during fetching Scan Time for Clean Files Scan : " + exception.Message);
                UnitOfWork.RollbackTransaction();
                return defaultEstimateTime;
            }
        }
        /// <summary>
        /// Averages the durations of at most the first five entries, which the caller has sorted
        /// newest first, and returns the result in whole minutes. It returns the default when
        /// nothing valid remains.
        /// </summary>
        private long CalculateCleanFilesEstimatedTime(long defaultEstimateTime, List<CleanFiles> entries)
        {
            try
            {
                // Default condition
                if (entries == null)
                {
                    return defaultEstimateTime;
                }

                var entriesCount = entries.Count;

                if (entriesCount == 0)
                {
                    return defaultEstimateTime;
                }
                
                // Caps the sample at five entries: with 8 entries only the 5 newest count, and
                // with 3 entries all 3 count.
                const int maxItemsForTimeCalculation = 5;
                if (entriesCount > maxItemsForTimeCalculation)
                {
                    entriesCount = maxItemsForTimeCalculation;
                }

                var topRecords = entries.Take(entriesCount);

                // Calculate average time in seconds
                long averageTimeInSeconds = 0;
                int validEntriesCount = 0;

                foreach (var record in topRecords)
                {
                    // Calculate duration in seconds
                    long durationInSeconds = record.EndTime - record.StartTime;
                    if (durationInSeconds > 0)
                    {
                        averageTimeInSeconds += durationInSeconds;
                        validEntriesCount++;
                    }
                }

                if (validEntriesCount == 0)
                {
                    return defaultEstimateTime;
                }

                // Example: durations 300, 420, 0 and 540 give three valid entries with a sum of
                // 1260, so the average is 420 seconds. Integer division drops any remainder.
                averageTimeInSeconds /= validEntriesCount;

                // Convert to whole minutes
                averageTimeInSeconds = (long)(averageTimeInSeconds / 60.0);
                return averageTimeInSeconds != 0 ? averageTimeInSeconds : defaultEstimateTime;
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured during calculating estimated time for Clean files Scan : " + exception.Message);
                return defaultEstimateTime;
            }
        }
    }
}
