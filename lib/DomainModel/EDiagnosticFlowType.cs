namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of hardware diagnostic run.
    /// </summary>
    public enum EDiagnosticFlowType
    {
        DeviceTest,
        OfflineDiag,
        QuickScan
    }
}
