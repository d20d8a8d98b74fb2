/*
 * Reads an embedded JSON map from Revit year strings to installer plugin versions and writes the
 * matching version into each supplied RevitVersionInfo. Nothing changes when the list is null or
 * empty, the resource is absent, or the JSON is null or fails to parse; entries with no matching
 * key keep their old value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Installer.Models;
using Installer.Services.Interfaces;

namespace Installer.Services.Netinstall
{
    internal class InstallerVersionsProvider_netinstall : IInstallerVersionsProvider
    {
        private const string ResourceName = "Installer.Files.PluginsVersions.installer.json";

        public void GetInstallerPluginVersions(List<RevitVersionInfo> revitVersions)
        {
            if (revitVersions == null || !revitVersions.Any()) return;

            using Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName);
            if (stream == null) return;

            using var reader = new StreamReader(stream);
            var jsonString = reader.ReadToEnd();
            try
            {
                var doc = JsonSerializer.Deserialize<Dictionary<string, string>>(jsonString);
                if (doc == null) return;

                foreach (var revitVersion in revitVersions)
                {
                    // Lookup uses Year.ToString(), so the JSON keys must be plain year text, such
                    // as "2023" for year 2023.
                    if (doc.TryGetValue(revitVersion.Year.ToString(), out var value))
                    {
                        revitVersion.InstallerPluginVersion = value;
                    }
                }
            }
            catch { }
        }
    }
}
