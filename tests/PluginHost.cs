using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.Data.Sqlite;
using Torritix.Client.Framework.Common;
using Torritix.DordeTor.Client.AgentContracts;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Tests
{
    /// <summary>
    /// Starts the plug-in as the example does (stand-in agent, constructor, OnStartPlugin) in a new
    /// working folder, with the given stand-in values, and stops it and removes the folder at the end.
    /// </summary>
    public sealed class PluginHost : IDisposable
    {
        public static readonly string StandInsPath = Path.Combine(AppContext.BaseDirectory, "standins.json");

        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private bool _stopped;

        public Agent Agent { get; } = new Agent();

        public CentralDataStore Plugin { get; private set; }

        public ICentralDataStore Store => Plugin;

        public string Folder { get; }

        /// <summary>Events raised through the agent, by name, for the names given to Record.</summary>
        public ConcurrentQueue<(string Name, EventManagerArgs Args)> Events { get; } = new();

        public PluginHost(object standIns = null, bool start = true, string folder = null)
        {
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "cds-tests", Guid.NewGuid().ToString("N"), "bin");
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
            WriteStandIns(standIns ?? new { IsFirstServiceStart = true, ServiceTag = "TAG0001" });
            Record(Enum.GetNames<ECentralDataStoreEvents>());
            if (start)
            {
                Start();
            }
        }

        public static void WriteStandIns(object values)
        {
            File.WriteAllText(StandInsPath, JsonSerializer.Serialize(values));
        }

        public void Record(params string[] names)
        {
            foreach (string name in names)
            {
                Agent.RegisterForEvent(name, (sender, args) => Events.Enqueue((name, args)));
            }
        }

        public List<EventManagerArgs> Raised(ECentralDataStoreEvents name)
        {
            return Events.Where(e => e.Name == name.ToString()).Select(e => e.Args).ToList();
        }

        /// <summary>Runs the action and returns what the loggers wrote to standard error meanwhile.</summary>
        public static string CaptureLog(Action action)
        {
            var previous = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(previous);
            }
            return log.ToString();
        }

        public void Start()
        {
            Plugin = new CentralDataStore(Agent);
            Plugin.OnStartPlugin();
            _stopped = false;
        }

        /// <summary>Stops this instance and starts a new one on the same folder and agent.</summary>
        public void Restart(object standIns = null)
        {
            Stop();
            if (standIns != null)
            {
                WriteStandIns(standIns);
            }
            Start();
        }

        public void Stop()
        {
            if (!_stopped && Plugin != null)
            {
                Plugin.OnStopPlugin();
            }
            _stopped = true;
        }

        /// <summary>Runs SQL with parameters on this folder's store file, for setting up or checking rows.</summary>
        public object Sql(string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new SqliteConnection($"Data Source={Path.Combine(Folder, "CentralDataStore.db")};Foreign Keys=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            }
            return command.ExecuteScalar();
        }

        public void Dispose()
        {
            Stop();
            Directory.SetCurrentDirectory(_previousDirectory);
            try
            {
                Directory.Delete(Path.GetDirectoryName(Folder), true);
            }
            catch (IOException)
            {
            }
        }
    }
}
