/*
 * Installs plugins for a request and reports success plus collected errors.
 */
using Installer.Models;

namespace Installer.Services.Interfaces;

public interface IPluginInstaller
{
    public InstallationResult InstallPlugins(InstallationRequest request);
}
