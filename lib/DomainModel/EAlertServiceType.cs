namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of service an alert recommends.
    /// </summary>
    public enum EAlertServiceType
    {
        None,
        SelfHelp,
        Onsite,
        MailIn
    }
}
