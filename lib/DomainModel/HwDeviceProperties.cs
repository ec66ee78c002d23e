namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One property of a changed hardware device.
    /// </summary>
    public class HwDeviceProperties
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Key { get; set; }
    }
}
