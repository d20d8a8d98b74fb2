/*
 * Works on the given list of detected Revit versions and returns nothing.
 */
using Installer.Models;

namespace Installer.Services.Interfaces;

public interface IPluginsVersionsDetector
{
    public void DetectPluginsVersions(List<RevitVersionInfo> installedRevit);
}
