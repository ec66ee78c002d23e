namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Why a driver install failed.
    /// </summary>
    public enum EDriverInstallationErrorCode
    {
        NotAvailable,
        Url_File_Not_Found
    }
}
