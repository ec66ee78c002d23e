/*
 * Persists device, warranty, contact, shipping address, registration and app-setting data through
 * the shared UnitOfWork repositories, encrypting the sensitive string fields with EncryptSaString
 * before they are stored. Most public methods wrap their repository work in BeginTransaction and
 * CommitTransaction, call RollbackTransaction from a catch block, and report success as a bool
 * instead of throwing. The private device helpers open no transaction of their own and run inside
 * whatever transaction the caller already holds. Warranty saves raise change events only after
 * their commit succeeds, while the SALanguage event fires before its commit. SaveContactDetails
 * commits the contacts first and then saves the shipping address in a second transaction through
 * SaveAddressDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.SecurityHelper;
using Torritix.DordeTor.Client.Utilities;
using Extension = Torritix.DordeTor.Client.Utilities.Extension;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : IAgentPlugin, IFrameworkPlugin, ICentralDataStore, IDordeTorPluginType
    {
        #region Helper Methods

        /// <summary>
        /// This method will update the existing device details
        /// </summary>
        /// <param name="deviceDetails">Holds the deviceDetails</param>
        /// <param name="existingDevice">Holds the existingdevice details</param>
        /// <param name="isSystemImageSrcUpdateNeeded">true, if system Image is to be updated</param>
        /// <param name="serviceTag">service tag of the device (new)</param>
        private void UpdateExistingDeviceDetails(Client.DomainModel.DeviceDetails deviceDetails, bool isSystemImageSrcUpdateNeeded,string serviceTag, Entities.DeviceDetails existingDevice)
        {
            // Most string columns are merged through GetStringAfterComparison, which gets the
            // incoming value first and the stored value second, and its result replaces the stored
            // column; the date columns and SystemImageSrc below do not go through it.
            existingDevice.ExpressServiceCode = GetStringAfterComparison(deviceDetails.ExpressServiceCode, existingDevice.ExpressServiceCode);
            existingDevice.OperatingSystem = GetStringAfterComparison(deviceDetails.OperatingSystem, existingDevice.OperatingSystem);
            // The tag comes from the serviceTag argument, not from deviceDetails.ServiceTag, and
            // is trimmed before encryption; a null argument stays null because of the
            // null-conditional call.
            string updatedSaString = EncryptSaString(serviceTag?.Trim());
            // The stored tag is replaced only when the encrypted result is non-blank, so a missing
            // or blank incoming tag leaves the old encrypted tag in place.
            if (!string.IsNullOrWhiteSpace(updatedSaString))
            {
                existingDevice.ServiceTag = updatedSaString;
            }
            existingDevice.Model = GetStringAfterComparison(deviceDetails.Model, existingDevice.Model);
            existingDevice.Type = GetStringAfterComparison(deviceDetails.Type, existingDevice.Type);
            existingDevice.Country = GetStringAfterComparison(deviceDetails.Country, existingDevice.Country);
            existingDevice.Company = GetStringAfterComparison(deviceDetails.Company, existingDevice.Company);
            existingDevice.DeviceName = GetStringAfterComparison(deviceDetails.DeviceName, existingDevice.DeviceName);
            existingDevice.IPAddress = GetStringAfterComparison(deviceDetails.IPAddress, existingDevice.IPAddress);
            existingDevice.SystemType = GetStringAfterComparison(deviceDetails.SystemType, existingDevice.SystemType);
            existingDevice.Processor = GetStringAfterComparison(deviceDetails.Processor, existingDevice.Processor);
            existingDevice.SystemRam = GetStringAfterComparison(deviceDetails.SystemRam, existingDevice.SystemRam);
            existingDevice.SystemId = GetStringAfterComparison(deviceDetails.SystemId, existingDevice.SystemId);
            existingDevice.Platform = GetStringAfterComparison(deviceDetails.Platform, existingDevice.Platform);
            // Timestamps are converted and assigned unconditionally, so the stored values always
            // follow the incoming dates with no comparison against the old ones.
            existingDevice.ManufacturingDateUnixFormat = Extension.ToUnixTimeStamp(deviceDetails.ManufacturingDate);
            existingDevice.OOBEDate = Extension.ToUnixTimeStamp(deviceDetails.OOBEDate);
            existingDevice.ServicePack = GetStringAfterComparison(deviceDetails.ServicePack, existingDevice.ServicePack);
            existingDevice.EditionID = GetStringAfterComparison(deviceDetails.EditionID, existingDevice.EditionID);
            existingDevice.OSArchitecture= GetStringAfterComparison(deviceDetails.OSArchitecture, existingDevice.OSArchitecture);
            existingDevice.ProcessorArchitecture = GetStringAfterComparison(deviceDetails.ProcessorArchitecture, existingDevice.ProcessorArchitecture);
            // When the flag is set, the image source is copied as is, without comparison, so a
            // null incoming value also overwrites the stored one.
            if (isSystemImageSrcUpdateNeeded)
            {
                existingDevice.SystemImageSrc = deviceDetails.SystemImageSrc;
            }
            existingDevice.ManufacturerCode = GetStringAfterComparison(deviceDetails.ManufacturerCode, existingDevice.ManufacturerCode);
            existingDevice.SerialNumber = GetStringAfterComparison(deviceDetails.SerialNumber, existingDevice.SerialNumber);
            existingDevice.FirstBootDate = Extension.ToUnixTimeStamp(deviceDetails.FirstBootDate);
            existingDevice.LastBootUpTime = Extension.ToUnixTimeStamp(deviceDetails.LastBootUpTime);
            existingDevice.OSVersion= GetStringAfterComparison(deviceDetails.OSVersion, existingDevice.OSVersion);
            existingDevice.TimeZone = GetStringAfterComparison(deviceDetails.TimeZone, existingDevice.TimeZone);
            existingDevice.OSSPVersion = GetStringAfterComparison(deviceDetails.OSSPVersion, existingDevice.OSSPVersion);
            existingDevice.BiosVersion = GetStringAfterComparison(deviceDetails.BiosVersion, existingDevice.BiosVersion);
            existingDevice.DiskSize = GetStringAfterComparison(deviceDetails.DiskSize, existingDevice.DiskSize);
            existingDevice.OSLocale = GetStringAfterComparison(deviceDetails.OSLocale, existingDevice.OSLocale);
            existingDevice.InstallID = GetStringAfterComparison(deviceDetails.InstallID, existingDevice.InstallID);
        }
        /// <summary>
        /// Discards every uncommitted change in the caller's open transaction and then raises
        /// ServiceTagChanged; a transaction must already be open, because this method begins none.
        /// </summary>
        private void RollbackServiceTagChanges()
        {
            _logger.Info("Rolling back from SaveDeviceDetails");
            UnitOfWork.RollbackTransaction();

            _logger.Info($"Raising {ECentralDataStoreEvents.ServiceTagChanged} event");
            // The event carries only its name and the tag "ServiceTag"; the constructor argument
            // is null, so listeners receive no payload beyond those two values.
            EventManagerArgs eventManagerArgs = new EventManagerArgs(null)
            {
                EventName = ECentralDataStoreEvents.ServiceTagChanged.ToString(),
                Tag = "ServiceTag",
            };
            _agent.RaiseEvent(ECentralDataStoreEvents.ServiceTagChanged.ToString(), this, eventManagerArgs, false);
        }
        /// <summary>
        /// This method will add the new device and insert in DB.
        /// </summary>
        /// <param name="deviceDetails">Holds the deviceDetails</param>
        private void AddDeviceDetails(Client.DomainModel.DeviceDetails deviceDetails)
        {
            // Builds a new row from the domain object, adds it through the repository, and relies
            // on the caller's transaction for the commit.
            Entities.DeviceDetails deviceEntity = new Entities.DeviceDetails();
            // CopyTo fills the entity first; the lines below then overwrite the date columns with
            // Unix timestamps and the service tag with its encrypted form, so those assignments
            // must come after the copy.
            deviceDetails.CopyTo(deviceEntity);
            deviceEntity.ManufacturingDateUnixFormat = Extension.ToUnixTimeStamp(deviceDetails.ManufacturingDate);
            deviceEntity.InstallID = deviceDetails.InstallID;
            deviceEntity.FirstBootDate = Extension.ToUnixTimeStamp(deviceDetails.FirstBootDate);
            deviceEntity.LastBootUpTime = Extension.ToUnixTimeStamp(deviceDetails.LastBootUpTime);
            deviceEntity.OOBEDate = Extension.ToUnixTimeStamp(deviceDetails.OOBEDate);
            // Unlike the update path, the tag is encrypted without trimming and is stored even
            // when it is blank.
            deviceEntity.ServiceTag = EncryptSaString(deviceDetails.ServiceTag);
            UnitOfWork.Repository<Entities.DeviceDetails>()
                .Create(deviceEntity);
        }
        /// <summary>
        /// Returns true only for exactly zero; for example, 0 gives true, while -5 or 1 gives
        /// false.
        /// </summary>
        private static bool CheckHasZerovalue(long value)
        {
            if (value == 0)
                return true;
            else
                return false;
        }
        #endregion
        #region ICentralDataStore Implementation

        /// <summary>
        /// This method encrypts and save the warranty details in db.
        /// </summary>
        public bool SaveWarranty(Client.DomainModel.WarrantyDetails warranty, bool isElevatedFlagUpdateNeeded = false)
        {
            bool isWarrantyUpdated = false;
            // A null warranty is rejected before any transaction opens, so nothing is read or
            // written and the result is false.
            if (warranty == null)
            {
                _logger.Warning("Save Warranty | Warranty is NULL.");
                return isWarrantyUpdated;
            }
            try
            {
                _logger.Info("Saving warranty details");                
                // The first transaction only snapshots the stored row before any change; the
                // snapshot is later handed to RaiseWarrantyChangedEvent together with the incoming
                // warranty.
                UnitOfWork.BeginTransaction();
                // A null result from Read yields a null snapshot here instead of throwing.
                var oldWarrantyItem = UnitOfWork.Repository<Entities.WarrantyDetails>().Read()?.FirstOrDefault();

                UnitOfWork.CommitTransaction();

                UnitOfWork.BeginTransaction();
                // The row is read again in a second transaction, and that copy is the one
                // modified; one stored row is treated as the current warranty.
                var warrantyItem = UnitOfWork.Repository<Entities.WarrantyDetails>().Read()?.FirstOrDefault();
                if (warrantyItem != null)
                {
                    // This runs before the other fields are overwritten, so
                    // SetLastUpdatedTimeForWarranty still sees the stored values of this row.
                    warrantyItem.LastUpdatedTimeUnixFormat = SetLastUpdatedTimeForWarranty(warrantyItem, warranty);
                    // Dates are stored as the Unix timestamp number turned into text and then
                    // encrypted; Status is stored as its enum name, also encrypted.
                    warrantyItem.StartDate = EncryptSaString(Extension.ToUnixTimeStamp(warranty.StartDate).ToString());
                    warrantyItem.ExpiryDate = EncryptSaString(Extension.ToUnixTimeStamp(warranty.ExpiryDate).ToString());
                    warrantyItem.Status = EncryptSaString(warranty.Status.ToString());
                    // The modification stamp comes from DateTime.Now, the local clock, at the
                    // moment of the save.
                    warrantyItem.ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now);
                    warrantyItem.DisplayName = EncryptSaString(warranty.DisplayName);
                    warrantyItem.SubscriptionEnabled = warranty.SubscriptionEnabled;
                    warrantyItem.BUId = warranty.BUId;
                    warrantyItem.StatusCode = warranty.StatusCode;
                    // For an existing row, IsElevated and the Active override are applied only
                    // when the caller asks for them; otherwise Status keeps the plain status set
                    // above and IsElevated is left unchanged.
                    if (isElevatedFlagUpdateNeeded)
                    {
                        warrantyItem.IsElevated = warranty.IsElevated;
                        // When IsElevatedAccountWithValidWarranty returns true, the stored status
                        // becomes Active whatever warranty.Status holds; for example, an incoming
                        // Expired status would be stored as Active.
                        warrantyItem.Status = EncryptSaString(ValidationUtility.IsElevatedAccountWithValidWarranty(warranty) ? EWarrantyStatus.Active.ToString() :warranty.Status.ToString());
                    }
                }
                else
                {
                    // A new row always gets IsElevated and the Active override, whatever
                    // isElevatedFlagUpdateNeeded says, and starts with LastUpdatedTimeUnixFormat
                    // set to 0.
                    UnitOfWork.Repository<Entities.WarrantyDetails>().Create(
                                new List<Entities.WarrantyDetails>()
                                {
                                    new Entities.WarrantyDetails()
                                    {
                                        StartDate = EncryptSaString(Extension.ToUnixTimeStamp(warranty.StartDate).ToString()),
                                        ExpiryDate = EncryptSaString(Extension.ToUnixTimeStamp(warranty.ExpiryDate).ToString()),
                                        Status = EncryptSaString(ValidationUtility.IsElevatedAccountWithValidWarranty(warranty) ? EWarrantyStatus.Active.ToString() : warranty.Status.ToString()),
                                        ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now),
                                        DisplayName = EncryptSaString(warranty.DisplayName),
                                        SubscriptionEnabled = warranty.SubscriptionEnabled,
                                        BUId = warranty.BUId,
                                        IsElevated = warranty.IsElevated,
                                        StatusCode = warranty.StatusCode,
                                        LastUpdatedTimeUnixFormat = 0
                                    }
                                });
                }

                // The change event is raised only after the commit, so a failed commit goes to the
                // catch block and no event is raised.
                UnitOfWork.CommitTransaction();
                RaiseWarrantyChangedEvent(warranty, oldWarrantyItem);
                isWarrantyUpdated = true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured in SaveWarranty: " + ex.Message);
                // The rollback applies to whichever of the two transactions was open when the
                // exception occurred; the method then reports false.
                UnitOfWork.RollbackTransaction();
                isWarrantyUpdated = false;
            }
            return isWarrantyUpdated;
        }

        /// <summary>
        /// This method encrypts and save the list of warranty details in db.
        /// </summary>
        public bool SaveWarrantyList(List<Client.DomainModel.WarrantyDetails> warrantyList)
        {
            // A null or empty list is refused before the delete, so this method cannot be used to
            // clear the stored warranty list.
            if (warrantyList == null || warrantyList.Count == 0)
            {
                _logger.Error("SaveWarrantyList: warrantyList is null/empty.");
                return false;
            }
            try
            {
                // The previous list is read outside the transaction, before the delete, so it
                // still holds the old rows when the event compares against it after the commit.
                List<Client.DomainModel.WarrantyDetails> oldWarrantyList = GetWarrantyList();

                UnitOfWork.BeginTransaction();
                // The delete and the insert below share one transaction. If the insert fails, the
                // delete is rolled back with it, and the stored list stays as it was.
                UnitOfWork.Repository<Entities.WarrantyList>().Delete();

                List<Entities.WarrantyList> warrantyEntities = new List<Entities.WarrantyList>();

                // Each incoming item becomes one new row, and ModifiedTime is taken separately for
                // each item as the loop reaches it.
                foreach (var warrantyItem in warrantyList)
                {
                    warrantyEntities.Add(new Entities.WarrantyList
                    {
                        StartDate = EncryptSaString(Extension.ToUnixTimeStamp(warrantyItem.StartDate).ToString()),
                        ExpiryDate = EncryptSaString(Extension.ToUnixTimeStamp(warrantyItem.ExpiryDate).ToString()),
                        Status = EncryptSaString(warrantyItem.Status.ToString()),
                        ModifiedTime = Extension.ToUnixTimeStamp(DateTime.Now),
                        DisplayName = EncryptSaString(warrantyItem.DisplayName),
                        SubscriptionEnabled = warrantyItem.SubscriptionEnabled,
                        RegionId = warrantyItem.RegionId,
                        BUId = warrantyItem.BUId,
                        ServiceLevelCode = warrantyItem.ServiceLevelCode,
                        StatusDescription = warrantyItem.StatusDescription
                    });
                }

                UnitOfWork.Repository<Entities.WarrantyList>().Create(warrantyEntities);
                UnitOfWork.CommitTransaction();
                // Raised only after the commit succeeds; if the event code throws, the catch block
                // still calls RollbackTransaction and the method returns false.
                RaiseWarrantyChangedEventforExclusiveWarrantyList(warrantyList, oldWarrantyList);
                
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured in SaveWarrantyList: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// This method will Delete MyAccount Token.
        /// </summary>
        public bool DeleteMyAccountToken()
        {
            try
            {
                // All stored account rows are removed together, and the method returns true even
                // when there were none to delete.
                UnitOfWork.BeginTransaction();
                var myDetails = UnitOfWork.Repository<Entities.MyAccountDetails>().Read();
                // Delete is called only when the read returned at least one row.
                if(myDetails.Any())
                {
                    UnitOfWork.Repository<Entities.MyAccountDetails>().Delete(myDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured While Deleting MyAccountDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// This method will delete shipping details.
        /// </summary>
        public bool DeleteShippingDetails()
        {
            try
            {
                // Every shipping row returned by Read is deleted; a non-null but empty result is
                // still passed to Delete.
                UnitOfWork.BeginTransaction();
                var shippingDetails = UnitOfWork.Repository<Entities.ShippingDetails>().Read();
                if (shippingDetails != null)
                {
                    UnitOfWork.Repository<Entities.ShippingDetails>().Delete(shippingDetails);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured While Deleting shipping details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }
        /// <summary>
        /// This method will save contact details
        /// </summary>
        public bool SaveContactDetails(CustomerContact primaryContact, CustomerContact secondaryContact)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Both rows are found by Type, which holds the EContactType name as text, and both
                // lookups run before either contact is changed.
                var primaryCotactDetails = UnitOfWork.Repository<Entities.ContactDetails>().Read()?.FirstOrDefault(x => x.Type.Equals(EContactType.Primary.ToString()));
                var secondaryContactDetails = UnitOfWork.Repository<Entities.ContactDetails>().Read()?.FirstOrDefault(x => x.Type.Equals(EContactType.Secondary.ToString()));
                // A missing primary contact is only logged; the secondary contact is still saved
                // and the method can still return true.
                if (primaryContact != null)
                {
                    _logger.Info("Save primary contact details");
                    if (primaryCotactDetails != null)
                    {
                        primaryCotactDetails.FirstName = primaryContact.FirstName;
                        primaryCotactDetails.LastName = primaryContact.LastName;
                        primaryCotactDetails.PrimaryEmail = primaryContact.Email;
                        primaryCotactDetails.AlternateEmail = primaryContact.AltrenateEmail;
                        primaryCotactDetails.PrimaryPhone = primaryContact.PrimaryNumber;
                        primaryCotactDetails.AlternatePhone = primaryContact.AltrenatePhoneNumber;
                        primaryCotactDetails.PreferedMethod = primaryContact.PreferedContactMethod;
                        primaryCotactDetails.PreferedContactTime = primaryContact.PreferedContactTimeFrame;
                        // The primary row takes its time zone from the shipping address, so it
                        // becomes null when the contact has no address.
                        primaryCotactDetails.TimeZone = primaryContact.ShippingAddress?.TimeZone;
                        primaryCotactDetails.ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now);

                    }
                    else
                    {
                        UnitOfWork.Repository<Entities.ContactDetails>().Create(
                        new Entities.ContactDetails
                        {
                            Type = EContactType.Primary.ToString(),
                            FirstName = primaryContact.FirstName,
                            LastName = primaryContact.LastName,
                            PrimaryEmail = primaryContact.Email,
                            AlternateEmail = primaryContact.AltrenateEmail,
                            PrimaryPhone = primaryContact.PrimaryNumber,
                            AlternatePhone = primaryContact.AltrenatePhoneNumber,
                            PreferedMethod = primaryContact.PreferedContactMethod,
                            PreferedContactTime = primaryContact.PreferedContactTimeFrame,
                            TimeZone = primaryContact.ShippingAddress?.TimeZone,
                            ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now)
                        });

                    }

                }
                else
                {
                    _logger.Error("Primary contact details are not available for save in DB");
                }

                if (secondaryContact != null)
                {
                    _logger.Info("Save secondary contact details");
                    if (secondaryContactDetails != null)
                    {
                        secondaryContactDetails.FirstName = secondaryContact.FirstName;
                        secondaryContactDetails.LastName = secondaryContact.LastName;
                        secondaryContactDetails.PrimaryEmail = secondaryContact.Email;
                        secondaryContactDetails.AlternateEmail = secondaryContact.AltrenateEmail;
                        secondaryContactDetails.PrimaryPhone = secondaryContact.PrimaryNumber;
                        secondaryContactDetails.AlternatePhone = secondaryContact.AltrenatePhoneNumber;
                        secondaryContactDetails.PreferedMethod = secondaryContact.PreferedContactMethod;
                        secondaryContactDetails.PreferedContactTime = secondaryContact.PreferedContactTimeFrame;
                        // The secondary row never keeps a time zone; the column is always set to
                        // an empty string.
                        secondaryContactDetails.TimeZone = string.Empty;
                        secondaryContactDetails.ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now);
                    }
                    else
                    {
                        UnitOfWork.Repository<Entities.ContactDetails>().Create(
                        new Entities.ContactDetails
                        {
                            Type = EContactType.Secondary.ToString(),
                            FirstName = secondaryContact.FirstName,
                            LastName = secondaryContact.LastName,
                            PrimaryEmail = secondaryContact.Email,
                            AlternateEmail = secondaryContact.AltrenateEmail,
                            PrimaryPhone = secondaryContact.PrimaryNumber,
                            AlternatePhone = secondaryContact.AltrenatePhoneNumber,
                            PreferedMethod = secondaryContact.PreferedContactMethod,
                            PreferedContactTime = secondaryContact.PreferedContactTimeFrame,
                            TimeZone = string.Empty,
                            ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now),
                        });
                    }

                }
                else
                {
                    _logger.Debug("Secondary contact details are not available for save in DB");
                }
                // The contacts are committed before the address is saved, so a failed address save
                // leaves them stored even though the method returns false.
                UnitOfWork.CommitTransaction();
                if (primaryContact != null && primaryContact.ShippingAddress != null)
                {
                    _logger.Info("Save primary contact shipping address");
                    // The result of SaveAddressDetails becomes the result of this method, and the
                    // company name stored with the address comes from the primary contact.
                    return SaveAddressDetails(primaryContact.ShippingAddress, primaryContact.CompanyName);
                }
                // Reached when there is no primary contact or it has no address; this includes the
                // case where both contacts are null, and the method still returns true.
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Exception has been encountered while saving contact details: {0}", ex.Message));
                UnitOfWork.RollbackTransaction();
                return false;
            }

        }
        /// <summary>
        /// This method will save address details
        /// </summary>
        private bool SaveAddressDetails(Address address,string compantName)
        {
            // Works in its own transaction, separate from the contact save; the caller ensures
            // that address is not null.
            try
            {
                  UnitOfWork.BeginTransaction();
                  // One shipping row is kept; when it exists, its fields are overwritten in place,
                  // and otherwise a new row is created.
                  var shippingAddress = UnitOfWork.Repository<Entities.ShippingDetails>().Read()?.FirstOrDefault();
                if (shippingAddress != null)
                {
                    shippingAddress.Address1 = address.AddressLine1;
                    shippingAddress.Address2 = address.AddressLine2;
                    shippingAddress.Address3 = address.AddressLine3;
                    shippingAddress.City = address.City;
                    shippingAddress.CompanyName = compantName;
                    shippingAddress.CountryCode = address.Country;
                    shippingAddress.StateCode = address.StateCode;
                    shippingAddress.StateDescription = address.StateDecsription;
                    shippingAddress.Zip = address.ZipOrPostalCode;
                    shippingAddress.Cnpj = address.Cnpj;
                    shippingAddress.Ie = address.Ie;
                    shippingAddress.ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now);
                }
                else
                {
                    // All stored fields come straight from the address except CompanyName, which
                    // takes the separately passed compantName.
                    UnitOfWork.Repository<Entities.ShippingDetails>().Create(
                    new Entities.ShippingDetails
                    {
                        Address1 = address.AddressLine1,
                        Address2 = address.AddressLine2,
                        Address3 = address.AddressLine3,
                        City = address.City,
                        CompanyName = compantName,
                        CountryCode = address.Country,
                        StateCode = address.StateCode,
                        StateDescription = address.StateDecsription,
                        Zip = address.ZipOrPostalCode,
                        Cnpj = address.Cnpj,
                        Ie = address.Ie,
                        ModifiedTimeUnixFormat = Extension.ToUnixTimeStamp(DateTime.Now)
                    });
                }
                 UnitOfWork.CommitTransaction();
                 return true;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("An exception has been encountered while saving address details: {0}", ex.Message));
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }
        /// <summary>
        /// This method will delete contact
        /// </summary>
        public bool DeleteContact()
        {
            try
            {
                // Deletes both primary and secondary contact rows together; the result is true
                // when nothing was stored.
                UnitOfWork.BeginTransaction();
                var contacts = UnitOfWork.Repository<Entities.ContactDetails>().Read();
                if (contacts != null)
                {
                    // Reuses the result when Read already returned an array; otherwise it builds
                    // one once, so the sequence is not enumerated twice for the length check and
                    // the delete.
                    var contactRows = contacts as Entities.ContactDetails[] ?? contacts.ToArray();
                    if (contactRows.Length != 0)
                        UnitOfWork.Repository<Entities.ContactDetails>().Delete(contactRows);
                }

                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured While Deleting contact : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }
        /// <summary>
        /// This method will Delete Registration Details.
        /// </summary>
        public bool DeleteRegistrationDetails()
        {
            try
            {
                // Removes every registration row only when at least one exists, and returns true
                // either way.
                UnitOfWork.BeginTransaction();
                var oldRegistration = UnitOfWork.Repository<Entities.RegistrationDetails>().Read();
                if (oldRegistration != null && oldRegistration.Any())
                {
                    UnitOfWork.Repository<Entities.RegistrationDetails>().Delete(oldRegistration);
                }
                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occured While removing the batch details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Update the connection string of the registration details
        /// </summary>
        /// <param name="connectionString">connection string</param>
        /// <returns>true, if connection string is updated; false, otherwise</returns>
        public bool UpdateConnectionString(string connectionString)
        {
            try
            {
                UnitOfWork.BeginTransaction();
                // Only the first registration row is updated; when none exists, nothing changes
                // but the method still returns true.
                var oldRegistration = UnitOfWork.Repository<Entities.RegistrationDetails>().Read().FirstOrDefault();
                if (oldRegistration != null)
                {
                    // The connection string is encrypted before it is stored, and a null or empty
                    // value is passed to EncryptSaString as given.
                    oldRegistration.ConnectionString = EncryptSaString(connectionString);
                }

                UnitOfWork.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"An exception occured while updating connectionstring : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose Key matches the enum name, compared case-insensitively, or inserts
        /// a new row when no key matches; the result is false only when an exception was caught.
        /// </summary>
        public bool SaveAppSettingValue(EAppSetting appSetting, string value, bool needsEncryption = false)
        {
            bool result = false;
            try
            {
                UnitOfWork.BeginTransaction();
                var appSettingData = UnitOfWork.Repository<Entities.AppSettings>().Read()?.FirstOrDefault(x => x.Key.Equals(appSetting.ToString(), StringComparison.InvariantCultureIgnoreCase));
                if (appSettingData != null)
                {
                    // The language event fires before the new value is written and before the
                    // commit, with the stored value as it sits in the row, possibly encrypted, and
                    // the new plain value; inserting the first SALanguage value raises no event.
                    if (appSetting == EAppSetting.SALanguage)
                    {
                        RaiseSAlanguageChangeEvent(appSettingData.Value, value);
                    }
                    // IsEncrypted is rewritten on every save, so one key can switch between
                    // encrypted and plain storage from call to call.
                    appSettingData.Value = needsEncryption ? EncryptSaString(value) : value;
                    appSettingData.IsEncrypted = needsEncryption;
                    appSettingData.ModifiedTime = Extension.ToUnixTimeStamp(DateTime.Now);
                    // Encrypted values are logged as *** so the plain text does not reach the log;
                    // plain values are logged as given.
                    _logger.Debug($"Updating AppSetting value of {appSetting} value as {(needsEncryption ? "***" : value)}");
                }
                else
                {
                    UnitOfWork.Repository<Entities.AppSettings>().Create(
                        new Entities.AppSettings
                        {
                            Key = appSetting.ToString(),
                            Value = needsEncryption ? EncryptSaString(value) : value,
                            IsEncrypted = needsEncryption,
                            ModifiedTime = Extension.ToUnixTimeStamp(DateTime.Now)
                        });
                    _logger.Debug($"Inserting AppSetting value of {appSetting} value as {(needsEncryption ? "***" : value)}");
                }
                UnitOfWork.CommitTransaction();
                result = true;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception occurred while saving the AppSetting value: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                result = false;
            }
            return result;
        }
        #endregion
    }
}
