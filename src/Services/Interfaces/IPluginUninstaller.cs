/*
 * Removes plugins for the requested Revit versions, reporting success and errors.
 */
using Installer.Models;

namespace Installer.Services.Interfaces;

public interface IPluginUninstaller
{
    public UninstallationResult UninstallPlugins(UninstallationRequest request);
}
