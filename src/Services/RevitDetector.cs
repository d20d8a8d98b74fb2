/*
 * Lists installed Revit versions by checking, for each year in the SupportedRevitVersions
 * configuration section, the 64-bit HKLM key SOFTWARE\Autodesk\Revit\<year>\RCL. A non-empty
 * RVT_S_CONTENTPATH value there becomes InstallPath.
 */
using System;
using System.Collections.Generic;
using Installer.Models;
using Installer.Services.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace Installer.Services
{
    internal class RevitDetector : IRevitDetector
    {
        private readonly List<int> _supportedYears;

        public RevitDetector(IConfiguration configuration)
        {
            // A missing or unbindable section gives null and throws here, so the detector cannot
            // be built without a year list.
            _supportedYears = configuration
                .GetSection("SupportedRevitVersions")
                .Get<List<int>>() ?? throw new InvalidOperationException("Не задан список поддерживаемых версий Revit в конфигурации");
        }

        public List<RevitVersionInfo> DetectInstalledVersions()
        {
            var result = new List<RevitVersionInfo>();

            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            foreach (var year in _supportedYears)
            {
                string subKeyPath = $"SOFTWARE\\Autodesk\\Revit\\{year}\\RCL";
                using var subKey = baseKey.OpenSubKey(subKeyPath);
                // Years without the key or with an empty value are skipped without error; no
                // fallback lookup is tried.
                if (subKey is null)
                    continue;

                var installPath = subKey.GetValue("RVT_S_CONTENTPATH") as string;
                if (string.IsNullOrEmpty(installPath))
                    continue;
                result.Add(new RevitVersionInfo { Year = year, InstallPath = installPath});

            }
            return result;
        }
    }
}
