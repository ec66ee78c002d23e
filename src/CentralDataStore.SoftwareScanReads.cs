/*
 * Reads scan and repair records through the UnitOfWork repositories and hands them back, mostly as
 * domain-model objects. Each read method follows the same pattern: begin a transaction, read,
 * commit, and on any exception log the message, roll back and return whatever its result variable
 * holds at that point. That result can be an empty list, null, a partly built list or a fixed
 * minute estimate. The three estimate methods filter completed records newest first and pass them
 * to a matching calculator. The calculator averages the positive durations of at most five entries
 * into whole minutes and falls back to the caller's default whenever it can't produce a nonzero
 * result. GetProxyOption separately turns stored proxy strings into an EProxyOption value.
 */
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.AutoObjectMapper;
using Torritix.DordeTor.Client.DataStore;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities;
using Torritix.DordeTor.Client.DomainModel;
using System.Runtime.Versioning;
using HardwareDiagResults = Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities.HardwareDiagResults;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore
{
    public partial class CentralDataStore : IAgentPlugin, ICentralDataStore, IDordeTorPluginType
    {
        /// <summary>
        /// GetHardwareScanEstimatedTime
        /// </summary>
        /// <returns></returns>
        public long GetHardwareScanEstimatedTime()
        {
            // Five minutes is both the fallback passed to the calculator and the value returned
            // when the read itself fails.
            long estimateTimeInMinutes = 5;
            List<HardwareDiagResults>? diagnosticResults = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // Only rows whose SourceType equals the enum member name of QuickScan are kept.
                // Sorting by ModifiedTime, newest first, makes the calculator's Take(5) pick the
                // most recent runs. If Read returns null, the null-conditional leaves
                // diagnosticResults null, and the calculator then returns the default.
                diagnosticResults = UnitOfWork.Repository<HardwareDiagResults>().Read()?
                                .Where(x => x.SourceType == EDiagnosticFlowType.QuickScan.ToString())
                                .OrderByDescending(x => x.ModifiedTime)
                                .ToList();
                UnitOfWork.CommitTransaction();
                // The calculator catches its own exceptions and returns the default, so a failure
                // while averaging never reaches the rollback path below.
                return CalculateHwScanEstimatedTime(estimateTimeInMinutes, diagnosticResults);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during fetching Scan Time for Hardware Scan : " + ex.Message);
                // Rollback follows the log call. The caller still gets the five-minute default
                // instead of an exception.
                UnitOfWork.RollbackTransaction();
                return estimateTimeInMinutes;
            }
        }

        /// <summary>
        /// Calculate the given scan's estimated time
        /// </summary>
        /// <param name="defaultEstimateTime"></param>
        /// <param name="entries"></param>
        /// <returns></returns>
        private long CalculateHwScanEstimatedTime(long defaultEstimateTime, List<HardwareDiagResults>? entries)
        {
            try
            {
                // A null list comes from a repository Read that returned null.
                if (entries == null)
                {
                    return defaultEstimateTime;
                }

                int take = entries.Count;

                if (take == 0)
                {
                    return defaultEstimateTime;
                }

                // Only the first five entries count. The callers sort newest first, so these are
                // the five most recent runs.
                if (take > 5)
                {
                    take = 5;
                }

                var selected = entries.Take(take);
                long sumSeconds = 0;
                int count = 0;

                foreach (var s in selected)
                {
                    // ScriptDuration is a string. Entries that don't parse as a long, or that
                    // parse to zero or less, are skipped and don't add to the divisor. For
                    // example, "300", "abc", "0", "240" and "360" give a sum of 900 over a count
                    // of 3.
                    if (long.TryParse(s.ScriptDuration, out long secs) && secs > 0)
                    {
                        sumSeconds += secs;
                        count++;
                    }
                }

                // Every selected entry was unparseable or nonpositive, so there is nothing to
                // average.
                if (count == 0)
                {
                    return defaultEstimateTime;
                }

                // Integer division turns the summed seconds into the average in whole minutes,
                // rounding down. For example, 900 / (3 * 60) = 5. Count is at most 5, so count *
                // 60 stays small.
                sumSeconds = sumSeconds / (count * 60);
                // A nonzero sum under one minute per run, for example a single 50-second run (50 /
                // 60 = 0), rounds to zero. It then reports the default rather than 0.
                return sumSeconds == 0 ? defaultEstimateTime : sumSeconds;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during calulating estimated time for Hardware scan: " + ex.Message);
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// GetOptimizeNetwork
        /// </summary>
        /// <returns></returns>
        public List<DomainModel.OptimizeNetwork> GetOptimizeNetwork()
        {
            // The list starts empty, so a failed read returns an empty list rather than null.
            var optimizeNetworkList = new List<DomainModel.OptimizeNetwork>();
            try
            {
                UnitOfWork.BeginTransaction();
                // The rows read here are already DomainModel.OptimizeNetwork objects.
                var optimizeNetworkEntities = UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Read();
                UnitOfWork.CommitTransaction();
                // Iteration happens after the commit. If Read returned null, the foreach throws,
                // the catch logs it, and the empty list is returned.
                foreach (var optimizeNetworkEntity in optimizeNetworkEntities)
                {
                    var optimizeNetwork = new DomainModel.OptimizeNetwork();
                    // Each stored row goes through CopyTo into a newly created instance, and only
                    // those new instances are added to the returned list.
                    optimizeNetworkEntity.CopyTo(optimizeNetwork);
                    optimizeNetworkList.Add(optimizeNetwork);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the OptimizeNetwork details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return optimizeNetworkList;
        }

        /// <summary>
        /// GetOptimizeNetworkEstimatedTime
        /// </summary>
        /// <returns></returns>
        public long GetOptimizeNetworkEstimatedTime()
        {
            // Three minutes is the fallback for this estimate.
            long estimateTimeInMinutes = 3;
            List<DomainModel.OptimizeNetwork>? optimizeNetworkResults = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // Only runs whose Status is exactly "CompleteWithScan" or "CompleteWithFix" count,
                // and the comparison is case-sensitive. Ordering is by StartTime, not
                // ModifiedTime, so "most recent" here means most recently started.
                optimizeNetworkResults = UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Read()?
                                .Where(x => x.Status == "CompleteWithScan" || x.Status == "CompleteWithFix")
                                .OrderByDescending(x => x.StartTime)
                                .ToList();
                UnitOfWork.CommitTransaction();
                return CalculateOptimizeNetworkEstimatedTime(estimateTimeInMinutes, optimizeNetworkResults);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during fetching Scan Time for Optimize Network : " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return estimateTimeInMinutes;
            }
        }

        /// <summary>
        /// Same averaging as the hardware calculator, except that each duration comes from EndTime
        /// minus StartTime instead of a parsed string. The code divides that difference by 60 as if
        /// it were seconds.
        /// </summary>
        private long CalculateOptimizeNetworkEstimatedTime(long defaultEstimateTime, List<DomainModel.OptimizeNetwork>? entries)
        {
            try
            {
                if (entries == null)
                {
                    return defaultEstimateTime;
                }

                int take = entries.Count;

                if (take == 0)
                {
                    return defaultEstimateTime;
                }

                if (take > 5)
                {
                    take = 5;
                }

                var selected = entries.Take(take);
                long sumSeconds = 0;
                int count = 0;

                foreach (var s in selected)
                {
                    // An EndTime of zero or earlier than StartTime gives a zero or negative
                    // duration, which is excluded from both the sum and the count. For example,
                    // starts and ends of (100, 400), (500, 0) and (600, 900) give 600 / (2 * 60) =
                    // 5.
                    long duration = s.EndTime - s.StartTime;
                    if (duration > 0)
                    {
                        sumSeconds += duration;
                        count++;
                    }
                }

                if (count == 0)
                {
                    return defaultEstimateTime;
                }

                // Whole minutes, rounded down. For example, 600 seconds over 2 runs gives 5, while
                // a single 90-second run gives 1.
                sumSeconds = sumSeconds / (count * 60);
                return sumSeconds == 0 ? defaultEstimateTime : sumSeconds;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during calculating  estimated time for OptimizeNetwork scan: " + ex.Message);
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// Function returns the proxy option.
        /// </summary>
        /// <param name="proxyType">Proxy type string value of the EProxyOption enum</param>
        /// <param name="connectionType">Proxy connection type. Possible values: Default | Direct | Manual | Pac | Bits</param>
        /// <returns>Proxy option.</returns>
        private static EProxyOption GetProxyOption(string proxyType, string connectionType, string address)
        {
            // A non-empty proxyType wins over the other two arguments. It must be the exact name
            // of an EProxyOption member, or Enum.Parse throws, and this method doesn't catch that.
            if (!string.IsNullOrEmpty(proxyType))
            {
                return (EProxyOption)Enum.Parse(typeof(EProxyOption), proxyType);
            }
            // Connection type could be Manual or Pac; an address with no connection type is a
            // manual proxy.
            else if(!string.IsNullOrEmpty(connectionType) || !string.IsNullOrEmpty(address))
            {
                // When connectionType is non-empty it is parsed by name and must match a member,
                // even if an address is also given. Only an empty connectionType with a non-empty
                // address yields Manual.
                return !string.IsNullOrEmpty(connectionType) ? (EProxyOption)Enum.Parse(typeof(EProxyOption), connectionType) : EProxyOption.Manual;
            }
            // All three strings empty or null means Default.
            return EProxyOption.Default;
        }

        public List<ScheduleScan> GetScheduledScanDetails()
        {
            List<ScheduleScan> scheduledScan = new List<ScheduleScan>();
            try
            {
                UnitOfWork.BeginTransaction();
                // There is no null-conditional here, so a null Read throws inside the try. The
                // exception is logged and an empty list is returned.
                List<ScheduleScanDetails> schedulescandetails = UnitOfWork.Repository<ScheduleScanDetails>().Read().ToList();
                UnitOfWork.CommitTransaction();
                foreach (var scheduleScanDetail in schedulescandetails)
                {
                    var scan = new ScheduleScan();
                    // Each ScheduleScanDetails entity is copied into a new ScheduleScan, so
                    // callers get domain objects, not repository entities.
                    scheduleScanDetail.CopyTo(scan);
                    scheduledScan.Add(scan);
                }
                // This info line is written only after a successful read and conversion.
                _logger.Info("Get Schedule Scan details");
            }
            catch (Exception ex)
            {
                _logger.Error("GetScheduledScanDetails : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }
            return scheduledScan;
        }

        /// <summary>
        /// get CleanFile details.
        /// </summary>
        /// <returns>returns the CleanFile details.</returns>
        public CleanFile GetCleanFileDetails(long cleanfileId)
        {
            // Stays null when no row has the given Id, when Read returns null, or when the read
            // throws.
            CleanFile cleanFile = null;
            try
            {
                UnitOfWork.BeginTransaction();
                IEnumerable<CleanFile> cleanFiles = this.UnitOfWork.Repository<CleanFile>().Read();
                // FirstOrDefault returns the first CleanFile with a matching Id. The repository
                // object itself is returned, with no conversion step.
                cleanFile = cleanFiles?.FirstOrDefault(x => x.Id == cleanfileId);
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                this._logger.Error("An exception occured while retrieving the cleanfiles details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return cleanFile;
        }

        /// <summary>
        /// get CleanFile fix details.
        /// </summary>
        /// <returns>returns the CleanFile fix details.</returns>
        public List<CleanFileDetails> GetCleanFileFixDetails(long cleanfileId)
        {
            // Null is returned if Read returns null or an exception occurs. An empty list means
            // the read worked but no rows matched.
            List<CleanFileDetails> CleanFileFixDetailsInfo = null;
            try
            {
                UnitOfWork.BeginTransaction();
                IEnumerable<CleanFileDetails> CleanFileFixDetails = this.UnitOfWork.Repository<CleanFileDetails>().Read();
                // Each row's CleanFile navigation is dereferenced. A row with a null CleanFile
                // throws, which sends the method to the catch, and the result stays null.
                CleanFileFixDetailsInfo = CleanFileFixDetails?.Where(x => x.CleanFile.Id == cleanfileId).ToList();
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                this._logger.Error("An exception occured while retrieving the cleanfiles fix details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return CleanFileFixDetailsInfo;
        }

        /// <summary>
        /// Get OptimizeNetworkDetails
        /// </summary>
        /// <param name="optimizeNetworkId"></param>
        /// <returns></returns>
        public DomainModel.OptimizeNetwork GetOptimizeNetworkDetails(long optimizeNetworkId)
        {
            // Null when no record has the Id or the read fails. The returned object is the
            // repository's own DomainModel instance.
            DomainModel.OptimizeNetwork? optimizeNetworkDetailsInfo = null;
            try
            {
                UnitOfWork.BeginTransaction();
                IEnumerable<DomainModel.OptimizeNetwork> optimizeNetworkDetails = UnitOfWork.Repository<DomainModel.OptimizeNetwork>().Read();
                optimizeNetworkDetailsInfo = optimizeNetworkDetails?.FirstOrDefault(x => x.Id == optimizeNetworkId);
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured while retrieving the OptimizeNetwork details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return optimizeNetworkDetailsInfo;
        }

        /// <summary>
        /// Get OptimizeNetwork Fix Details
        /// </summary>
        /// <param name="optimizeNetworkId"></param>
        /// <returns></returns>
        public List<DomainModel.OptimizeNetworkDetails> GetOptimizeNetworkFixDetails(long optimizeNetworkId)
        {
            List<DomainModel.OptimizeNetworkDetails>? optimizeNetworkFixDetailsInfo = null;
            try
            {
                UnitOfWork.BeginTransaction();
                IEnumerable<DomainModel.OptimizeNetworkDetails> optimizeNetworkFixDetails = UnitOfWork.Repository<DomainModel.OptimizeNetworkDetails>().Read();
                // Filters on the parent OptimizeNetwork's Id, so a detail row with a null parent
                // throws and the method returns null. No matching rows gives an empty list.
                optimizeNetworkFixDetailsInfo = optimizeNetworkFixDetails?.Where(x => x.OptimizeNetwork.Id == optimizeNetworkId).ToList();
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured while retrieving the OptimizeNetwork fix details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return optimizeNetworkFixDetailsInfo;
        }

        /// <summary>
        /// Get DIY Network Details
        /// </summary>
        /// <returns></returns>
        public List<DomainModel.DIYNetwork> GetDIYNetworkDetails()
        {
            // Starts empty, so a failed read or a null Read result returns an empty list.
            var diyNetworkList = new List<DomainModel.DIYNetwork>();
            try
            {
                UnitOfWork.BeginTransaction();
                // The rows are Entities.DIYNetwork, converted below through CopyTo into new
                // DomainModel.DIYNetwork objects. This differs from the OptimizeNetwork methods,
                // which read domain objects directly.
                var diyNetworkEntities = UnitOfWork.Repository<Entities.DIYNetwork>().Read();
                UnitOfWork.CommitTransaction();
                foreach (var diyNetworkEntity in diyNetworkEntities)
                {
                    var diyNetwork = new DomainModel.DIYNetwork();
                    diyNetworkEntity.CopyTo(diyNetwork);
                    diyNetworkList.Add(diyNetwork);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during retrieving the OptimizeNetwork details : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            return diyNetworkList;
        }
        public DomainModel.DIYNetwork? GetDIYNetworkScanResult(long id)
        {
            DomainModel.DIYNetwork? diyNetwork = null;
            try
            {
                UnitOfWork.BeginTransaction();
                // The match is taken and copied before the commit, so the conversion runs inside
                // the transaction. Its exceptions therefore reach the rollback path.
                var diyNetworkEntity = UnitOfWork.Repository<Entities.DIYNetwork>().Read()?.FirstOrDefault(x => x.Id == id);
                if (diyNetworkEntity != null)
                {
                    diyNetwork = new DomainModel.DIYNetwork();
                    diyNetworkEntity.CopyTo(diyNetwork);
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured while retrieving the OptimizeNetwork DIY scan result : " + ex.Message);
                UnitOfWork.RollbackTransaction();
            }

            // Null when no row has this Id or when the read or copy failed.
            return diyNetwork;
        }

        /// <summary>
        /// Null when no TunePerformance has the Id or the read throws. The repository's own object
        /// is returned unchanged.
        /// </summary>
        public DomainModel.TunePerformance GetTunePerformanceDetails(long tunePerformanceId)
        {
            DomainModel.TunePerformance? tunePerformanceDetailsInfo = null;
            try
            {
                UnitOfWork.BeginTransaction();
                IEnumerable<DomainModel.TunePerformance> tunePerformanceDetails = UnitOfWork.Repository<DomainModel.TunePerformance>().Read();
                tunePerformanceDetailsInfo = tunePerformanceDetails?.FirstOrDefault(x => x.Id == tunePerformanceId);
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured while retrieving the TunePerformance details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return tunePerformanceDetailsInfo;
        }

        public List<DomainModel.TunePerformanceDetails> GetTunePerformanceFixDetails(long tunePerformanceId)
        {
            List<DomainModel.TunePerformanceDetails>? tunePerformanceDetailsInfo = null;
            try
            {
                UnitOfWork.BeginTransaction();
                IEnumerable<DomainModel.TunePerformanceDetails> tunePerformanceDetails = UnitOfWork.Repository<DomainModel.TunePerformanceDetails>().Read();
                // A detail row whose TunePerformance is null throws on the Id access, so the
                // method returns null instead of a partial list.
                tunePerformanceDetailsInfo = tunePerformanceDetails?.Where(x => x.TunePerformance.Id == tunePerformanceId).ToList();
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                _logger.Error("An exception occured while retrieving the TunePerformance fix details : " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return tunePerformanceDetailsInfo;
        }

        public long GetTunePerformanceEstimatedTime()
        {
            // Two minutes is the fallback for Tune Performance.
            long estimateTimeInMinutes = 2;
            List<DomainModel.TunePerformance>? tunePerformanceResults = null;

            try
            {
                UnitOfWork.BeginTransaction();

                // Same completed-status filter as Optimize Network, but ordered by ModifiedTime,
                // so the five most recently modified runs feed the average.
                tunePerformanceResults = UnitOfWork.Repository<DomainModel.TunePerformance>().Read()?
                    .Where(x => x.Status == "CompleteWithScan" || x.Status == "CompleteWithFix")
                    .OrderByDescending(x => x.ModifiedTime)
                    .ToList();

                UnitOfWork.CommitTransaction();

                return CalculateTunePerformanceEstimatedTime(estimateTimeInMinutes, tunePerformanceResults);
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during fetching Scan Time for Tune Performance: " + ex.Message);
                UnitOfWork.RollbackTransaction();
                return estimateTimeInMinutes;
            }
        }

        /// <summary>
        /// Same steps as the Optimize Network calculator: at most five entries, positive EndTime
        /// minus StartTime only, integer minutes, and the default whenever the result would be
        /// zero.
        /// </summary>
        private long CalculateTunePerformanceEstimatedTime(long defaultEstimateTime, List<DomainModel.TunePerformance>? entries)
        {
            try
            {
                if (entries == null) return defaultEstimateTime;

                int take = entries.Count;
                if (take == 0) return defaultEstimateTime;
                if (take > 5) take = 5;

                var selected = entries.Take(take);
                long sumSeconds = 0;
                int count = 0;

                foreach (var s in selected)
                {
                    long duration = s.EndTime - s.StartTime;
                    if (duration > 0)
                    {
                        sumSeconds += duration;
                        count++;
                    }
                }

                if (count == 0) return defaultEstimateTime;

                // For example, durations of 120, 0 and 180 give (120 + 180) / (2 * 60) = 2
                // minutes.
                sumSeconds = sumSeconds / (count * 60);
                return sumSeconds == 0 ? defaultEstimateTime : sumSeconds;
            }
            catch (Exception ex)
            {
                _logger.Error("An exception occured during calculating estimated time TunePerformance scan: " + ex.Message);
                return defaultEstimateTime;
            }
        }

        /// <summary>
        /// get the antivirus details.
        /// </summary>
        /// <param name="antiVirusId">anti virus identifier.</param>
        /// <returns>returns the antivirus details.</returns>
        public DomainModel.AntiVirus GetAntiVirusDetails(long antiVirusId)
        {
            // Null when no entity has this Id or when reading or copying throws.
            DomainModel.AntiVirus? antiVirusDetailsInfo = null;
            try
            {
                UnitOfWork.BeginTransaction();
                var antiVirusDetails = UnitOfWork.Repository<Entities.AntiVirus>().Read();
                // The entity is copied into a new DomainModel.AntiVirus only when found, and
                // before the commit, so copy failures are rolled back and logged.
                var antiVirusDetail = antiVirusDetails?.FirstOrDefault(x => x.Id == antiVirusId);
                if (antiVirusDetail != null)
                {
                    antiVirusDetailsInfo = new DomainModel.AntiVirus();
                    antiVirusDetail.CopyTo(antiVirusDetailsInfo);
                }
                UnitOfWork.CommitTransaction();
            }
            catch (Exception exception)
            {
                this._logger.Error("An exception occured while retrieving the antivirus details: " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return antiVirusDetailsInfo;
        }

        /// <summary>
        /// get the antivirus fix details.
        /// </summary>
        /// <param name="antiVirusId">anti virus identifier.</param>
        /// <returns>returns the antivirus fix details.</returns>
        public List<DomainModel.AntiVirusDetails> GetAntiVirusFixDetails(long antiVirusId)
        {
            // Stays null if Read returns null or the filter throws. An empty list means no fix
            // rows belong to this antivirus record.
            List<DomainModel.AntiVirusDetails>? antiVirusFixDetails = null;
            try
            {
                UnitOfWork.BeginTransaction();
                var antiVirusFixes = this.UnitOfWork.Repository<Entities.AntiVirusDetails>().Read();
                // ToList forces the filter to run here, inside the try. A row with a null
                // AntiVirus parent then throws before any conversion starts.
                var antiVirusFixDetailsInfo = antiVirusFixes?.Where(x => x.AntiVirus.Id == antiVirusId).ToList();

                //Converting Entity to DataStructure
                if (antiVirusFixDetailsInfo != null)
                {
                    // The list is assigned before the conversion loop. If a later item fails, the
                    // catch logs it, and the items converted so far are what gets returned.
                    antiVirusFixDetails = new List<DomainModel.AntiVirusDetails>();
                    // One variable is reused across iterations, but each iteration assigns a new
                    // object before adding it, so every list entry is a distinct instance.
                    DomainModel.AntiVirusDetails? antiVirusDetailsInfo = null;

                    antiVirusFixDetailsInfo.ForEach(item =>
                    {
                        // Fields are mapped by hand. The entity's AvGroup becomes Group, and the
                        // nested AntiVirus starts as an empty object filled on the next step.
                        antiVirusDetailsInfo = new DomainModel.AntiVirusDetails()
                        {
                            RecordId = item.RecordId,
                            ID = item.ID,
                            Description = item.Description,
                            Group = item.AvGroup,
                            Path = item.Path,
                            IsFix = item.IsFix,
                            IsIgnore = item.IsIgnore,
                            ModifiedTime = item.ModifiedTime,
                            AntiVirus = new DomainModel.AntiVirus()
                        };

                        // The parent entity is copied into the fresh nested object rather than
                        // assigned, so each detail gets its own domain-model AntiVirus.
                        item.AntiVirus.CopyTo(antiVirusDetailsInfo.AntiVirus);

                        antiVirusFixDetails.Add(antiVirusDetailsInfo);
                    });
                }

                // Commit happens only after every row is converted, so a conversion exception
                // triggers the rollback path.
                UnitOfWork.CommitTransaction();

            }
            catch (Exception exception)
            {
                this._logger.Error("An exception occured while retrieving the antivirus fix details: " + exception.Message);
                UnitOfWork.RollbackTransaction();
            }
            return antiVirusFixDetails;
        }
    }
}
