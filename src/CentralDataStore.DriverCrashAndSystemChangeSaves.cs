/*
 * Persists driver-scan results, driver-install outcomes, application crash reports and
 * system-change snapshots into the data store through the shared UnitOfWork. Each public or
 * top-level save method opens a transaction, maps the domain objects into entity rows, and links
 * child rows to their parent entity objects. On success it commits and returns true; on any
 * exception it logs the message, rolls back and returns false. The software and hardware helpers
 * open no transaction of their own, so they depend on being called inside the one opened by
 * SaveSystemChangeDetails.
 */
using System.Runtime.Versioning;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DomainModel.DriverUpdate;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
	public partial class CentralDataStore : IAgentPlugin, ICentralDataStore
	{
		#region Driver Management Tools

		/// <summary>
		/// Writes one DriverScan row from the domain scan and stamps EndTime and ModifiedTime with
		/// the current time at save. BatchId comes from GetCurrentScanId, which is read before the
		/// transaction starts.
		/// </summary>
		private bool SaveDriverScan(DomainModel.DriverUpdate.DriverScan driverScanDetails)
		{
			try
			{
				// If this lookup throws, the catch still calls RollbackTransaction even though
				// BeginTransaction was never reached.
				long batchId = GetCurrentScanId();
				UnitOfWork.BeginTransaction();

				Entities.DriverScan driverScanData = new Entities.DriverScan
				{
					ScanType = driverScanDetails.ScanType.ToString(),
					AvailableDriversForUpdate = driverScanDetails.AvailableDriversForUpdate,
					Status = driverScanDetails.Status.ToString(),
					LaunchContext = driverScanDetails.LaunchContext.ToString(),
					SessionId = driverScanDetails.SessionId,
					StartTime = driverScanDetails.StartTime,
					EndTime = DateTime.Now.ToUnixTimeStamp(),
					ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
					BatchId = batchId
				};
				// The scan enums (ScanType, Status, LaunchContext) are stored as their ToString
				// names, not as numbers.
				UnitOfWork.Repository<Entities.DriverScan>().Create(driverScanData);
				UnitOfWork.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				_logger.Error($"An exception occurred While saving DriverScan information : {ex.Message}");
				UnitOfWork.RollbackTransaction();
			}
			// Reached only after the catch block has logged the error and rolled back.
			return false;
		}

		/// <summary>
		/// Saves every scanned driver under the DriverScan row with the highest ID, so the scan
		/// header must already be committed, for example by SaveDriverScan. If no scan row exists,
		/// latestDriverScan is null and the details are created with no parent.
		/// </summary>
		private bool SaveDriverScanDetails(List<DomainModel.DriverUpdate.DriverScanDetails> driverDetails)
		{
			try
			{
				UnitOfWork.BeginTransaction();

				// The parent is found by highest ID rather than by session or batch, so a scan
				// saved later by another path would take over as the parent.
				Entities.DriverScan latestDriverScan = UnitOfWork.Repository<Entities.DriverScan>().Read().OrderByDescending(x => x.ID).FirstOrDefault();
				// An empty list still commits an empty transaction and returns true; a null list
				// throws, is rolled back, and returns false.
				foreach (var details in driverDetails)
				{

					Entities.DriverScanDetails driverScanDetailsData = new Entities.DriverScanDetails
					{
						DriverScan = latestDriverScan,
						DriverTorritixVersion = details.DriverTorritixVersion,
						DriverId = details.DriverId,
						DriverTitle = details.DriverTitle,
						DriverReleaseDate = details.DriverReleaseDate,
						DriverDescription = details.DriverDescription,
						DriverCategory = details.DriverCategory,
						DriverCategoryName = details.DriverCategoryName,
						DriverType = details.DriverType,
						DriverTypeName = details.DriverTypeName,
						CatalogVersion = details.CatalogVersion,
						RebootRequired = details.RebootRequired,
						DriverImportanceLevel = details.DriverImportanceLevel,
						DriverUniqeID = details.DriverUniqeID,
						DriverSize = details.DriverSize,
						FileName = details.FileName,
						DownloadUrl = details.DownloadUrl,
						ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
						ImportantUrl = details.ImportantUrl,
						IsInventoryComponent = details.IsInventoryComponent,
						HashAlgorithm = details.HashAlgorithm,
						HashValue = details.HashValue,
						SortOrder = details.SortOrder,
						ComponentIdMatchingInventory = details.ComponentIdMatchingInventory,
						InventoryVersion = details.InventoryVersion,
						IsDependency = details.IsDependency,
						HasDependency = details.HasDependency,
						IsDockUpdate = details.IsDockUpdate,
						IsIsvLocked = details.IsIsvLocked,
						SharedModules = details.SharedModules,
						PluginId = details.PluginId,
						IsBSodCausing = details.IsBSodCausing,
						BsodRate = details.BsodRate,
						BsodVersion = details.BsodVersion,
						IsPowerAdapterRequired = details.IsPowerAdapterRequired,
						DeviceDescription = details.DeviceDescription,
						IsBiosPasswordSet = details.IsBiosPasswordSet,
						ReclassifiedDriverImportance = string.IsNullOrEmpty(details.ReclassifiedDriverImportance) ? details.DriverImportanceLevel : details.ReclassifiedDriverImportance
					};
					// The detail entity is created before its dependency row so that
					// DriverDependency can point at it.
					UnitOfWork.Repository<Entities.DriverScanDetails>().Create(driverScanDetailsData);

					// A dependency row is written only when all three lists are present; if any
					// one is null, nothing is stored for that driver.
					if (details.Dependencies is not null)
					{
						if (details.Dependencies.RequiredBy is not null &&
							details.Dependencies.Requires is not null && details.Dependencies.Roots is not null)
						{
							// Each list is flattened to comma-separated text, e.g. Requires
							// holding ids A and B becomes "A,B", and an empty list becomes an
							// empty string.
							Entities.DriverDependency DriverDependency = new Entities.DriverDependency
							{
								DriverDetailsID = driverScanDetailsData,
								RequiredBy = string.Join(",", details.Dependencies.RequiredBy.Select(g => g.ToString()).ToArray()),
								Requires = string.Join(",", details.Dependencies.Requires.Select(g => g.ToString()).ToArray()),
								Roots = string.Join(",", details.Dependencies.Roots.Select(g => g.ToString()).ToArray())
							};
							UnitOfWork.Repository<Entities.DriverDependency>().Create(DriverDependency);
						}

					}
				}
				UnitOfWork.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				_logger.Error($"An exception occured While saving driver scan details : {ex.Message}");
				UnitOfWork.RollbackTransaction();
			}
			return false;
		}

		/// <summary>
		/// Records one DriverInstall row per FileProgress entry that matches a scanned driver by
		/// RecordID. If restorePoint is non-zero, a single RestorePoint row is created and shared
		/// by every install row in this call.
		/// </summary>
		private bool SaveDriverInstallDetails(List<FileProgress> fileProgress, uint restorePoint, string sessionId, EScanSource DriverInstallType, Client.DomainModel.ELaunchContext launchContext)
		{
			try
			{
				UnitOfWork.BeginTransaction();
				Entities.RestorePoint restorePointinfo = null;

				// A restorePoint of 0 means no restore point: no row is created and every install
				// row keeps a null RestorePoint.
				if (restorePoint != 0)
				{
					restorePointinfo = new Entities.RestorePoint
					{
						IsUsed = false,
						ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
						SequenceNumber = restorePoint
					};
					// Created with IsUsed false, so a newly recorded restore point starts out
					// unused.
					UnitOfWork.Repository<Entities.RestorePoint>().Create(restorePointinfo);
				}

				foreach (FileProgress progress in fileProgress)
				{
					// Each entry is looked up separately by RecordID; entries with no matching
					// scanned driver are skipped with no log entry.
					var scannedDriver = UnitOfWork.Repository<Entities.DriverScanDetails>().Read().FirstOrDefault(x => x.RecordID == progress.RecordID);
					if (scannedDriver is not null)
					{
						// NotStarted is stored as DownloadFailed, and a null ResultCode is stored
						// as Url_File_Not_Found; for example, an entry with Status NotStarted and
						// no ResultCode is saved as DownloadFailed / Url_File_Not_Found.
						Entities.DriverInstall driverInstall = new Entities.DriverInstall
						{
							DriverScanDetails = scannedDriver,
							InstallationStatus = progress.Status == EDriverInstallationStatus.NotStarted ? EDriverInstallationStatus.DownloadFailed.ToString() : progress.Status.ToString(),
							InstallType = DriverInstallType.ToString(),
							LaunchContext = launchContext.ToString(),
							ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
							SessionId = sessionId,
							InstallationReturnCode = progress.ResultCode is null ? EDriverInstallationErrorCode.Url_File_Not_Found.ToString() : progress.ResultCode.ToString(),
							RestorePoint = restorePointinfo
						};
						UnitOfWork.Repository<Entities.DriverInstall>().Create(driverInstall);
					}
				}
				UnitOfWork.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				_logger.Error($"An exception occurred in SaveDriverInstallDetails details : {ex.Message}");
				UnitOfWork.RollbackTransaction();
			}
			return false;

		}
		#endregion

		#region Reactive System

		/// <summary>
		/// Saves one crash record together with its event rows, BSOD rows, and each BSOD's
		/// troubleshooting steps in a single transaction, so a failure at any level removes the
		/// whole set.
		/// </summary>
		public bool SaveAppCrash(AppCrash appCrashDetails)
		{
			try
			{
				// A null argument returns false before any transaction is opened, so no rollback
				// is needed on this path.
				if (appCrashDetails is null)
				{
					return false;
				}
				UnitOfWork.BeginTransaction();
				AppCrashDetails app = new AppCrashDetails()
				{
					DateTime = appCrashDetails.DateTime,
					Status = appCrashDetails.Status,
					ModifiedTime = DateTime.Now.ToUnixTimeStamp()

				};
				UnitOfWork.Repository<AppCrashDetails>().Create(app);
				// The crash events and BSODs are linked to the row just created by this call.
				if (appCrashDetails.Events is not null)
				{
					// A null Events collection is skipped, and each event becomes its own row
					// linked to the crash row.
					foreach (DomainModel.Event e in appCrashDetails.Events)
					{
						var eventDetails = new AppCrashEventDetails()
						{
							EventDetail = e.EventDetail,
							EventTitle = e.EventTitle,
							AppCrash = app,
							ModifiedTime = DateTime.Now.ToUnixTimeStamp()

						};
						UnitOfWork.Repository<AppCrashEventDetails>().Create(eventDetails);
					}
				}
				if (appCrashDetails.BSODs is not null)
				{
					foreach (Bsod e in appCrashDetails.BSODs)
					{
						// BugCheckParams is joined into comma-separated text; the query's "from
						// string x" casts every element to string.
						var bSODDetails = new AppCrashBsodDetails()
						{
							Key = e.Key,
							Message = e.Message,
							Cause = e.Cause,
							Date = e.Date,
							BugCheckCode = e.BugCheckCode,
							BugCheckParams = string.Join(",", from string x in e.BugCheckParams
																			   select x),
							Driver = e.Driver,
							DriverVersion = e.DriverVersion,
							Device = e.Device,
							ReportID = e.ReportID,
							AppCrash = app,
							ModifiedTime = DateTime.Now.ToUnixTimeStamp()

						};
						// The BSOD entity is created before its steps because each step row refers
						// back to this object.
						UnitOfWork.Repository<AppCrashBsodDetails>().Create(bSODDetails);

						if (e.TroubleshootingSteps is not null)
						{
							foreach (DomainModel.TroubleshootingSteps t in e.TroubleshootingSteps)
							{
								// Troubleshooting steps are linked to their BSOD, not to the crash record.
								var tSteps = new AppCrashTroubleshootingSteps()
								{
									AppCrashBsod = bSODDetails,
									Parameters = string.Join(",", from string x in t.Parameters
																					select x),
									TipMessage = t.TipMessage,
									TaskType = t.TaskType,
									ModifiedTime = DateTime.Now.ToUnixTimeStamp()

								};
								UnitOfWork.Repository<AppCrashTroubleshootingSteps>().Create(tSteps);
							}
						}
					}
				}
				UnitOfWork.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				_logger.Error($"An exception occured While saving SaveAppCrash details : {ex.Message}");
				UnitOfWork.RollbackTransaction();
			}
			return false;
		}

		/// <summary>
		/// Writes a SystemChanges header and then, for each non-null category, its child rows:
		/// startup programs and services in one shared table, then software and hardware through
		/// the helpers. Every child is linked to the header object. A null SystemChange throws on
		/// first access, which is caught, rolled back, and returns false.
		/// </summary>
		public bool SaveSystemChangeDetails(SystemChangeInfo SystemChange)
		{
			try
			{
				UnitOfWork.BeginTransaction();
				SystemChanges sysChanges = new SystemChanges()
				{
					Date = SystemChange.Date,
					Status = SystemChange.Status,
					ModifiedTime = DateTime.Now.ToUnixTimeStamp()

				};
				UnitOfWork.Repository<SystemChanges>().Create(sysChanges);

				if (SystemChange.StartupProgramsChanges is not null)
				{
					// Startup programs and services share the SystemProgramServiceChange table and
					// are told apart by Type, which holds the ESystemChanges name StartupPrograms
					// or Services.
					List<SystemProgramServiceChange> startupProgramChanges =
					(from DomainModel.StartupProgramsChange p in SystemChange.StartupProgramsChanges
					 select new SystemProgramServiceChange()
					 {
						 Name = p.ProgramName,
						 Status = p.ProgramStatus,
						 Type = Client.DomainModel.ESystemChanges.StartupPrograms.ToString(),
						 ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
						 SystemChanges = sysChanges
					 }).ToList();
					// Startup-program and service rows are passed to Create as a whole list in one
					// call rather than row by row.
					UnitOfWork.Repository<SystemProgramServiceChange>().Create(startupProgramChanges);
				}
				if (SystemChange.ServiceChanges is not null)
				{
					List<SystemProgramServiceChange> serviceChanges =
					(from DomainModel.ServiceChange p in SystemChange.ServiceChanges
					 select new SystemProgramServiceChange()
					 {
						 Name = p.ServiceName,
						 Status = p.ServiceStatus,
						 Type = Client.DomainModel.ESystemChanges.Services.ToString(),
						 SystemChanges = sysChanges,
						 ModifiedTime = DateTime.Now.ToUnixTimeStamp()
					 }).ToList();
					UnitOfWork.Repository<SystemProgramServiceChange>().Create(serviceChanges);
				}

				if (SystemChange.SoftwareChanges is not null)
				{
					// Runs inside this method's open transaction, so a failure in the helper rolls
					// back the header as well.
					SaveSoftwareChanges(SystemChange, sysChanges);
				}
				if (SystemChange.HardwareChanges is not null)
				{
					SaveHarwareChanges(SystemChange, sysChanges);
				}

				UnitOfWork.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				_logger.Error($"An exception occured While saving SaveSystemChange details : {ex.Message}");
				UnitOfWork.RollbackTransaction();
			}
			return false;
		}

		/// <summary>
		/// Sends each non-null list of added, removed, or changed programs to AddSoftwareChanges,
		/// tagged with the matching ESystemChanges value; this value is stored as ProgramType.
		/// </summary>
		private void SaveSoftwareChanges(SystemChangeInfo SystemChange, SystemChanges sysChanges)
		{
			if (SystemChange.SoftwareChanges.ProgramsAdded is not null)
			{
				AddSoftwareChanges(SystemChange.SoftwareChanges.ProgramsAdded, sysChanges, DomainModel.ESystemChanges.ProgramsAdded);
			}
			if (SystemChange.SoftwareChanges.ProgramsRemoved is not null)
			{
				AddSoftwareChanges(SystemChange.SoftwareChanges.ProgramsRemoved, sysChanges, DomainModel.ESystemChanges.ProgramsRemoved);
			}

			if (SystemChange.SoftwareChanges.ProgramsChanged is not null)
			{
				AddSoftwareChanges(SystemChange.SoftwareChanges.ProgramsChanged, sysChanges, DomainModel.ESystemChanges.ProgramsChanged);
			}
		}

		/// <summary>
		/// The same element type, ProgramsAdded, carries all three lists. The eSystemChanges
		/// argument alone sets ProgramType, so the caller's tag decides how a row is classified.
		/// </summary>
		private void AddSoftwareChanges(List<ProgramsAdded> programsCHanges, SystemChanges sysChanges, DomainModel.ESystemChanges eSystemChanges)
		{
			foreach (ProgramsAdded p in programsCHanges)
			{
				// Null entries in the list are skipped instead of failing the whole save.
				if (p is not null)
				{
					SystemSoftwareChanges swData = new SystemSoftwareChanges()
					{
						ProgramType = eSystemChanges.ToString(),
						ProgramName = p.ProgramName,
						SystemChanges = sysChanges,
						ModifiedTime = DateTime.Now.ToUnixTimeStamp()
					};
					UnitOfWork.Repository<SystemSoftwareChanges>().Create(swData);

					if (p.Properties is not null)
					{
						// Property rows point at swData, so the software row has to be created
						// first.
						List<SystemSoftwarePropertyChanges> swPrData =
							(from DomainModel.ProgramsProperty property in p.Properties
							 select new SystemSoftwarePropertyChanges()
							 {
								 LocalizedName = property.LocalizedName,
								 Value = property.Value,
								 SoftwareChanges = swData,
								 ModifiedTime = DateTime.Now.ToUnixTimeStamp()
							 }).ToList();
						UnitOfWork.Repository<SystemSoftwarePropertyChanges>().Create(swPrData);
					}
				}
			}
		}

		/// <summary>
		/// Sends the added and removed hardware lists to AddHardwareChanges; the ESystemChanges
		/// value passed here becomes each row's HardwareType.
		/// </summary>
		private void SaveHarwareChanges(SystemChangeInfo SystemChange, SystemChanges sysChanges)
		{
			if (SystemChange.HardwareChanges.HardwareAdded is not null)
			{
				AddHardwareChanges(SystemChange.HardwareChanges.HardwareAdded, sysChanges, DomainModel.ESystemChanges.ProgramsAdded);
			}

			if (SystemChange.HardwareChanges.HardwareRemoved is not null)
			{
				AddHardwareChanges(SystemChange.HardwareChanges.HardwareRemoved, sysChanges, DomainModel.ESystemChanges.ProgramsRemoved);
			}
		}

		/// <summary>
		/// Each hardware entry gets a SystemHardwareChanges row, then its property rows, then one
		/// more SystemHardwareChanges row for each sub-device under it.
		/// </summary>
		private void AddHardwareChanges(List<HardwareAdded> harwareChanges, SystemChanges sysChanges, DomainModel.ESystemChanges eSystemChanges)
		{
			foreach (HardwareAdded h in harwareChanges)
			{
				SystemHardwareChanges hardwareChange = new SystemHardwareChanges()
				{
					Capabilities = string.Join(",", h.Capabilities),
					Description = h.Description,
					DeviceID = h.DeviceID,
					Manufacturer = h.Manufacturer,
					Model = h.Model,
					Name = h.Name,
					Type = h.Type,
					HardwareType = eSystemChanges.ToString(),
					SystemChanges = sysChanges,
					ModifiedTime = DateTime.Now.ToUnixTimeStamp()
				};
				UnitOfWork.Repository<SystemHardwareChanges>().Create(hardwareChange);

				if (h.Properties is not null)
				{
					SaveHardwarechangesProperties(h.Properties, hardwareChange);
				}
				if (h.Devices is not null)
				{
					// The parent entry is passed so that each device row can inherit the parent's
					// Capabilities and record the parent's DeviceID as ParentDeviceId.
					SaveHardwareDevice(h, sysChanges);
				}
			}
		}

		/// <summary>
		/// Top-level properties become rows linked to the hardware change. Nested properties become
		/// rows that carry ParentKey, the parent property's Key, and are not linked to a hardware
		/// row.
		/// </summary>
		private void SaveHardwarechangesProperties(List<DomainModel.Propertiesx> propertiesxes, SystemHardwareChanges hwDevice)
		{
			foreach (var prop in propertiesxes)
			{
				// A property with a null Key gets no row, but its nested properties are still
				// handled below, whether or not this row was written.
				if (prop.Key is not null)
				{
					SystemHardwarePropertyChanges hardwareProperty =
						new SystemHardwarePropertyChanges()
						{
							Name = prop.Name,
							Value = prop.Value,
							Key = prop.Key,
							ModifiedTime = DateTime.Now.ToUnixTimeStamp(),
							SystemHardwareChange = hwDevice
						};
					UnitOfWork.Repository<SystemHardwarePropertyChanges>().Create(hardwareProperty);


				}
				if (prop.Properties is not null)
				{
					// Nested properties are read one level deep only; any properties under these
					// children are not walked.
					List<SystemHardwarePropertyChanges> childProperties =
					(from DomainModel.Propertiesx p in prop.Properties
					 select new SystemHardwarePropertyChanges()
					 {
						 Name = p.Name,
						 Value = p.Value,
						 Key = p.Key,
						 ParentKey = prop.Key,
						 ModifiedTime = DateTime.Now.ToUnixTimeStamp()
					 }).ToList();
					UnitOfWork.Repository<SystemHardwarePropertyChanges>().Create(childProperties);
				}
			}
		}

		/// <summary>
		/// Stores each sub-device of a hardware entry as its own SystemHardwareChanges row.
		/// DeviceID comes from the device's DeviceGUID and ParentDeviceId from the owning entry, so
		/// for example a device under an entry with DeviceID "X" gets ParentDeviceId "X".
		/// </summary>
		private void SaveHardwareDevice(Client.DomainModel.HardwareAdded hwChangeHardwareAdded, SystemChanges sysChanges)
		{
			foreach (var d in hwChangeHardwareAdded.Devices)
			{
				SystemHardwareChanges hwDeviceData = new SystemHardwareChanges()
				{
					Capabilities = string.Join(",", hwChangeHardwareAdded.Capabilities),
					Description = d.Description,
					DeviceID = d.DeviceGUID,
					Name = d.Name,
					Type = d.Type,
					ParentDeviceId = hwChangeHardwareAdded.DeviceID,
					SystemChanges = sysChanges,
					ModifiedTime = DateTime.Now.ToUnixTimeStamp()
				};
				UnitOfWork.Repository<SystemHardwareChanges>().Create(hwDeviceData);

				// Device property rows are linked to the device row just created, not to the
				// parent hardware row.
				if (d.HwDeviceProperties is not null)
				{
					List<SystemHardwarePropertyChanges> deviceProperties =
					(from DomainModel.HwDeviceProperties p in d.HwDeviceProperties
					 select new SystemHardwarePropertyChanges()
					 {
						 Name = p.Name,
						 Value = p.Value,
						 Key = p.Key,
						 SystemHardwareChange = hwDeviceData,
						 ModifiedTime = DateTime.Now.ToUnixTimeStamp()
					 }).ToList();
					UnitOfWork.Repository<SystemHardwarePropertyChanges>().Create(deviceProperties);
				}
			}
		}



		#endregion

	}
}
