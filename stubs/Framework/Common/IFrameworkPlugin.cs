// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
namespace Torritix.Client.Framework.Common
{
    /// <summary>
    /// Marks a class as a plug-in of the agent framework.
    /// </summary>
    public interface IFrameworkPlugin
    {
    }
}
