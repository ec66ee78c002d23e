namespace Torritix.DordeTor.Client.AgentContracts
{
    /// <summary>
    /// Names of the events the central data store raises or listens to through the agent.
    /// </summary>
    public enum ECentralDataStoreEvents
    {
        AlertReceived,
        CaseIdUpdated,
        DeviceDeactivated,
        OSVersionChange,
        ProxyDetailsChangedEvent,
        RegistrationDetailsChanged,
        SAlanguageChange,
        ServiceTagChanged,
        TenantRegistrationChanged,
        UpdatedWebRequestProxy,
        WarrantyChanged
    }
}
