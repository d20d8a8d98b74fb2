/*
 * Outcome of an uninstall; callers throw with Errors when Success is false.
 */
namespace Installer.Models;

public class UninstallationResult
{
    public bool Success { get; set; }
    public List<string> Errors { get; set; }
}
