/*
 * Reads and writes key=value settings grouped under bracketed section headers in a UTF-8 text
 * file. Every call rereads the whole file from disk, so nothing is cached between calls.
 * WriteValue replaces the first matching key in place; otherwise it inserts the key after the
 * section's last non-blank line, or creates the section at the end when absent. It then rewrites
 * the entire file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// INI配置文件读写（[节] 键=值）；文件、节或键不存在时读出空串
    /// </summary>
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string ReadValue(string section, string key)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            // Lines before the first header belong to no section, so they never match a named
            // section.
            string current = null;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Header names are trimmed, so "[ Main ]" is section "Main"; a later header
                    // with the same name continues matching.
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (current == section && line.Contains("="))
                {
                    int pos = line.IndexOf('=');
                    // Splits at the first '=', so "url=a=b" gives key "url" and value "a=b"; key
                    // matching is case-sensitive.
                    if (line.Substring(0, pos).Trim() == key)
                    {
                        return line.Substring(pos + 1).Trim();
                    }
                }
            }
            return "";
        }

        public void WriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            string current = null;
            // Index just after the target section's last non-blank line; stays -1 if the section
            // never appears.
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    // Points just after the header, so an empty section gets its first key
                    // directly below it.
                    if (current == section) sectionEnd = i + 1;
                }
                else if (current == section)
                {
                    int pos = line.IndexOf('=');
                    // pos > 0 skips lines with no '=' or starting with '=', since those name no
                    // key.
                    if (pos > 0 && line.Substring(0, pos).Trim() == key)
                    {
                        lines[i] = key + "=" + value;
                        Save(lines);
                        return;
                    }
                    // Blank lines don't advance the insert point, so a new key lands before the
                    // gap that separates the next section.
                    if (line != "") sectionEnd = i + 1;
                }
            }
            if (sectionEnd < 0)
            {
                // The section is missing, so its header is appended at file end and the key goes
                // right after it.
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            Save(lines);
        }

        private void Save(List<string> lines)
        {
            string folder = Path.GetDirectoryName(path);
            // GetDirectoryName gives "" for a bare file name, which means the working directory,
            // so no folder is created then.
            if (folder != "" && !Directory.Exists(folder)) Directory.CreateDirectory(folder);
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }
    }
}
