namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Whether a customer contact is the primary or secondary one.
    /// </summary>
    public enum EContactType
    {
        Primary,
        Secondary
    }
}
