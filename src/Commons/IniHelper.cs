using System;
using System.IO;

namespace SeldaTec.Commons
{
    /// <summary>
    /// Reads key=value lines of SeldaTec.MapBasic.ini beside the program; section headers and
    /// comments are passed over. A missing file or key gives the default.
    /// </summary>
    public static class IniHelper
    {
        public const string KEY_ConfigsNpgsql_PATH = "ConfigsNpgsql";
        public const string KEY_WorkspaceMapIndex_PATH = "WorkspaceMapIndex";
        public const string KEY_WorkspaceDatasourceIndex_PATH = "WorkspaceDatasourceIndex";

        public static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SeldaTec.MapBasic.ini");

        public static string Read(string key, string defaultValue)
        {
            if (!File.Exists(IniPath)) return defaultValue;
            foreach (string line in File.ReadAllLines(IniPath))
            {
                int pos = line.IndexOf('=');
                if (pos > 0 && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(pos + 1).Trim();
                }
            }
            return defaultValue;
        }
    }
}
