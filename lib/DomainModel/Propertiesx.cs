using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One property of a changed hardware item, possibly with nested properties.
    /// </summary>
    public class Propertiesx
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public List<Propertiesx> Properties { get; set; }
    }
}
