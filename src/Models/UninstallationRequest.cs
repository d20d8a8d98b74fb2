/*
 * Request listing the Revit versions whose plugins should be removed.
 */
namespace Installer.Models;

public class UninstallationRequest
{
    public required List<RevitVersionInfo> Targets { get; set; }
}
