/*
 * Outcome of an install run: an overall flag plus the collected error messages.
 */
using System.Collections.Generic;

namespace Installer.Models
{
    public class InstallationResult
    {
        public bool Success { get; set; }
        public List<string> Errors { get; set; }
    }
}
