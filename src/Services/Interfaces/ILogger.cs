/*
 * Logging contract; LogError takes an optional exception, null by default.
 */
namespace Installer.Services.Interfaces;

public interface ILogger
{
    void LogInfo(string message);
    void LogError(string message, Exception exception = null);
}
