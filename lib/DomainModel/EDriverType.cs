namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of driver update.
    /// </summary>
    public enum EDriverType
    {
        None,
        Driver,
        Firmware,
        Bios,
        Application
    }
}
