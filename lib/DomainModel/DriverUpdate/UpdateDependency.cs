using System;
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel.DriverUpdate
{
    /// <summary>
    /// How a driver update depends on other updates.
    /// </summary>
    public class UpdateDependency
    {
        public List<Guid> RequiredBy { get; set; }
        public List<Guid> Requires { get; set; }
        public List<Guid> Roots { get; set; }
    }
}
