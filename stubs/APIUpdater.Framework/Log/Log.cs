/*
 * Stand-in for the API updater's log: the levels and the listener that the host hands in.
 */
namespace APIUpdater.Framework.Log
{
    public enum LogLevel
    {
        Debug,
        Info,
        Error
    }

    public interface IUpdaterListener
    {
        void Log(LogLevel level, string format, params object[] args);
    }
}
