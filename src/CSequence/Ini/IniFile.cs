/*
 * Reads and writes the settings file as plain lines, loading the whole file again on every call
 * with nothing cached between calls. FindKey finds the section header, matching
 * case-insensitively, and a Key=Value line inside that section. A write replaces the matching
 * line, or inserts a new key right under its header, or appends a new section at the end. It then
 * rewrites the whole file. A file that cannot be read counts as empty, so reads return the default
 * and the first write creates the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ini
{
    //
    // Reads and writes a Windows settings file ([Section] and Key=Value lines) in managed code
    //
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public string IniReadValue(string Section, string Key)
        {
            return IniReadValue(Section, Key, "");
        }

        public string IniReadValue(string Section, string Key, string Default)
        {
            List<string> lLines = ReadLines();
            int iLine = FindKey(lLines, Section, Key, out int iSection);
            if (iLine < 0)
                return Default;
            // The value is everything after the first '=', trimmed, so "a=b=c" gives "b=c".
            return lLines[iLine].Substring(lLines[iLine].IndexOf('=') + 1).Trim();
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lLines = ReadLines();
            int iLine = FindKey(lLines, Section, Key, out int iSection);
            // A replaced line loses its original spacing, and a new key goes directly below the
            // header, ahead of the section's older keys.
            if (iLine >= 0)
                lLines[iLine] = Key + "=" + Value;
            else if (iSection >= 0)
                lLines.Insert(iSection + 1, Key + "=" + Value);
            else
            {
                lLines.Add("[" + Section + "]");
                lLines.Add(Key + "=" + Value);
            }
            File.WriteAllLines(path, lLines.ToArray());
        }

        private List<string> ReadLines()
        {
            try
            {
                return new List<string>(File.ReadAllLines(path));
            }
            catch (IOException)
            {
                // No file yet (File.Exists does not map a relative Windows path under Mono)
                return new List<string>();
            }
        }

        // Line of the key in the section, else -1; iSection is the line of the section header, else -1
        private static int FindKey(List<string> lLines, string Section, string Key, out int iSection)
        {
            iSection = -1;
            bool bInSection = false;
            // Keys count only while inside a header with the wanted name, so the same key in
            // another section is ignored; lines with no '=' or starting with '=' are skipped.
            for (int i = 0; i < lLines.Count; i++)
            {
                string sLine = lLines[i].Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase);
                    if (bInSection) iSection = i;
                }
                else if (bInSection && sLine.IndexOf('=') > 0 &&
                    string.Equals(sLine.Substring(0, sLine.IndexOf('=')).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
