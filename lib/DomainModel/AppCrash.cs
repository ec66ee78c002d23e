using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Application crashes and blue screens recorded for one date.
    /// </summary>
    public class AppCrash
    {
        public string DateTime { get; set; }
        public string Status { get; set; }
        public List<Event> Events { get; set; }
        public List<Bsod> BSODs { get; set; }
    }
}
