/*
 * Finds installed Revit versions by probing the 64-bit HKLM registry for each year it is given. A
 * year counts as installed when its RCL key holds a non-empty RVT_S_CONTENTPATH. Otherwise a
 * fallback tries keys built with suffix digits 0 to 9 and takes InstallationLocation from the
 * first key that has one.
 */
using System.Collections.Generic;
using Installer.Models;
using Installer.Services.Interfaces;
using Microsoft.Win32;

namespace Installer.Services.Netinstall
{
    internal class RevitDetector_netinstall : IRevitDetector
    {
        private readonly List<int> _supportedYears;

        /// <summary>
        /// The list is kept as given; its order sets the order of the result, and a duplicate year
        /// that is found yields duplicate entries.
        /// </summary>
        public RevitDetector_netinstall(List<int> versions)
        {
           _supportedYears = versions;
        }

        public List<RevitVersionInfo> DetectInstalledVersions()
        {
            var result = new List<RevitVersionInfo>();

            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            foreach (var year in _supportedYears)
            {
                string subKeyPath = $"SOFTWARE\\Autodesk\\Revit\\{year}\\RCL";
                using var subKey = baseKey.OpenSubKey(subKeyPath);
                if (subKey is null)
                {
                    try
                    {
                        // Any exception from the fallback probe skips this year rather than ending
                        // the whole scan.
                        var newVersion = ForOlderVersion(year);
                        if (newVersion != null)
                            result.Add(newVersion);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }

                // A missing or non-string value drops the year; otherwise the value becomes
                // InstallPath exactly as read.
                var installPath = subKey.GetValue("RVT_S_CONTENTPATH") as string;
                if (string.IsNullOrEmpty(installPath))
                    continue;

               result.Add(new RevitVersionInfo { Year = year, InstallPath = installPath});

            }
            return result;
        }
        private RevitVersionInfo ForOlderVersion(int  year)
        {
            // Suffixes are tried in order and the first key with a non-empty InstallationLocation
            // wins; e.g. if only suffix 3 exists, suffixes 0 to 2 return null and the entry from 3
            // is returned.
            for (int i = 0; i < 10; i++)
            {
                var newVersion = ForOlderVersions(year, i);
                if (newVersion != null)
                    return newVersion;
            }
            return null;
        }
        private RevitVersionInfo ForOlderVersions(int year, int suffix)
        {
            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            {
                string subKeyPath = $"SOFTWARE\\Autodesk\\Revit\\{year}\\REVIT-05:04{suffix}9";
                using var subKey = baseKey.OpenSubKey(subKeyPath);
                if (subKey is null)
                    return null;
                var installPath = subKey.GetValue("InstallationLocation") as string;
                if (string.IsNullOrEmpty(installPath))
                    return null;

                return new RevitVersionInfo { Year = year, InstallPath = installPath};
            }
        }
    }
}
