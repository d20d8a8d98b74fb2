/*
 * Reads the installed plugin version for each detected Revit year from the file version of a DLL
 * in the plugin folder under the per-user Addins directory. The result goes into
 * UserCurrentPluginVersion, or null when the file is missing or anything fails. Which DLL decides
 * depends on the configured folder name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Installer.Models;
using Installer.Services.Interfaces;

namespace Installer.Services
{
    internal class PluginsVersionsDetector : IPluginsVersionsDetector
    {
        Config _config;

        internal PluginsVersionsDetector(Config config)
        {
            _config = config;
        }

        public void DetectPluginsVersions(List<RevitVersionInfo> installedRevit)
        {
            if (installedRevit == null || installedRevit.Count == 0)
                return;

            foreach (var revit in installedRevit)
            {
                try
                {
                    string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    string pluginFolder = Path.Combine(
                        appDataFolder,
                        "Autodesk",
                        "Revit",
                        "Addins",
                        revit.Year.ToString(),
                        _config.FolderName
                    );

                    // ExportBimit.dll is read first for every folder name; for the folder names
                    // ExportBimit and ExportMSI the check below overwrites the result, so only
                    // other folder names keep this value.
                    string pluginFilePath = Path.Combine(pluginFolder, "ExportBimit.dll");
                    if (File.Exists(pluginFilePath))
                    {
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(pluginFilePath);
                        // FileVersion is the version string from the file's version resource and
                        // can itself be null.
                        revit.UserCurrentPluginVersion = versionInfo.FileVersion;
                    }
                    else
                    {
                        revit.UserCurrentPluginVersion = null;
                    }

                    // For folder ExportBimit the version comes from StarterRevit.dll, and for
                    // ExportMSI from StarterRevitMSI.dll; e.g. with FolderName ExportMSI and only
                    // ExportBimit.dll present, the value ends up null.
                    if (_config.FolderName == "ExportBimit")
                    {
                        pluginFilePath = Path.Combine(pluginFolder, "StarterRevit.dll");
                        if (File.Exists(pluginFilePath))
                        {
                            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(pluginFilePath);
                            revit.UserCurrentPluginVersion = versionInfo.FileVersion;
                        }
                        else
                        {
                            revit.UserCurrentPluginVersion = null;
                        }
                    }

                    else if (_config.FolderName == "ExportMSI")
                    {
                        pluginFilePath = Path.Combine(pluginFolder, "StarterRevitMSI.dll");
                        if (File.Exists(pluginFilePath))
                        {
                            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(pluginFilePath);
                            revit.UserCurrentPluginVersion = versionInfo.FileVersion;
                        }
                        else
                        {
                            revit.UserCurrentPluginVersion = null;
                        }
                    }
                }
                catch
                {
                    // Any exception for one year clears its version and moves on to the next year.
                    revit.UserCurrentPluginVersion = null;
                }
            }
        }
    }
}
