/*
 * Lists the Revit versions to act on; Targets must be set when the object is created.
 */
using System.Collections.Generic;

namespace Installer.Models
{
    public class InstallationRequest
    {
        public required List<RevitVersionInfo> Targets { get; set; }
    }
}
