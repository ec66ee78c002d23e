/*
 * One troubleshooting tip tied to an AppCrashBsodDetails record, giving a message, a task type and
 * its parameters as strings, plus a long modification time.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AppCrashTroubleshootingSteps
    {
        public virtual long Id { get; protected set; }
        public virtual AppCrashBsodDetails AppCrashBsod { get; set; }
        public virtual string TipMessage { get; set; }
        public virtual string TaskType { get; set; }
        public virtual string Parameters { get; set; }
        public virtual long ModifiedTime { get; set; }
    }
}
