namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// Writes log messages for one type. Implementations are safe to call from several threads at
    /// once.
    /// </summary>
    public interface ILogger
    {
        void Info(string message);

        void Error(string message);

        void Debug(string message);

        void Warning(string message);
    }
}
