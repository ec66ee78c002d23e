namespace Torritix.DordeTor.Client.AgentContracts
{
    /// <summary>
    /// Marks a plug-in as one of the client agent's own plug-ins.
    /// </summary>
    public interface IDordeTorPluginType
    {
    }
}
