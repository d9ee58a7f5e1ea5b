// Stand-in for the Windows management gateway: a target's drives (DriveViewModel: wmic /node:'T' logicaldisk
// get ... /format:list, df -mh 'T' | awk ...), a folder's files (DiskUsage.FilesystemViewModel:
// wmic /node:'T' logicaldisk where "Caption='PATH' ", ssh 'T' "ls -lh 'PATH' ..."), and the file options of
// FileSystemPage (fs 'T' delete 'PATH', fs 'T' rename 'PATH' 'NAME'), answered from the target's "drives".
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class Drives : ICommandSet
    {
        public Reply Answer(string command, Fleet fleet)
        {
            var m = Regex.Match(command, @"^wmic /node:'(.+)' logicaldisk get size,freespace,name,filesystem,volumeserialnumber,description /format:list$");
            var ls = Regex.Match(command, @"^df -mh '(.+)' \| awk 'NR>0''\{ print \$6 "","" \$2 "","" \$3 "","" \$4 "","" \$5 "","" \$1\}'$");
            if (m.Success || ls.Success)
            {
                var target = fleet.Target((m.Success ? m : ls).Groups[1].Value.Replace("'\\''", "'"), m.Success ? "wmi" : "winrm");
                if (target == null)
                {
                    return Reply.Refused((m.Success ? m : ls).Groups[1].Value);
                }
                // wmic's list: blank lines around each drive, a Name=Value line for each property in
                // alphabetical order, sizes in bytes. df -h through the awk: the header line ("Mounted on"
                // is two words), then mount point, Size, Used, Avail, Use% and Filesystem of each drive.
                var output = new StringBuilder(m.Success ? "\r\n" : "Mounted,Size,Used,Avail,Use%,Filesystem\r\n");
                foreach (var d in target["drives"])
                {
                    long used = Bytes((string)d["used"]), free = Bytes((string)d["free"]);
                    output.Append(m.Success
                        ? $"\r\nDescription={d["description"]}\r\nFileSystem={d["filesystem"]}\r\nFreeSpace={free}\r\nName={d["name"]}\r\nSize={used + free}\r\nVolumeSerialNumber={((string)d["volume"]).Replace("-", "")}\r\n\r\n"
                        : $"{d["name"]},{Human(used + free)},{d["used"]},{d["free"]},{(used * 100 + used + free - 1) / (used + free)}%,{d["name"]}\r\n");
                }
                return new Reply(output.ToString());
            }

            m = Regex.Match(command, @"^wmic /node:'(.+)' logicaldisk where ""Caption='(.*)' "" \| FIND /V ""Microsoft Corporation""$");
            ls = Regex.Match(command, @"^ssh '(.+)' ""ls -lh '(.*)' \| awk 'NR>0\{print \$(\d) "" "" \$(\d) "" ""\$(\d)\}'""$");
            if (m.Success || ls.Success)
            {
                var target = fleet.Target((m.Success ? m : ls).Groups[1].Value.Replace("'\\''", "'"), m.Success ? "wmi" : "winrm");
                // Both forms' paths are escaped for the double quotes; the ssh form's is quoted for the shell first.
                var path = m.Success ? Regex.Replace(m.Groups[2].Value, @"\\([\\$`""])", "$1") : Regex.Replace(ls.Groups[2].Value, @"\\([\\$`""])", "$1").Replace("'\\''", "'").Replace('$', ':');
                var folder = target == null ? null : Folder(target, path.Split('\\', '/').Where(p => p != "").ToList());
                if (folder == null)
                {
                    return target == null ? Reply.Refused((m.Success ? m : ls).Groups[1].Value) : new Reply($"ls: cannot access '{path}': No such file or directory\r\n", 2);
                }
                // wmic: a header line, then a line for each entry. ls -lh: its "total" line, then a long
                // listing line for each entry, of which the awk prints the three fields the command names.
                string Awk(string line) => string.Join(" ", new[] { 3, 4, 5 }.Select(g => line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(int.Parse(ls.Groups[g].Value) - 1))) + "\r\n";
                var output = new StringBuilder(m.Success ? "Mode Length Name\r\n" : Awk("total 0"));
                foreach (var f in folder)
                {
                    output.Append(m.Success ? $"{f["mode"]} {f["length"]} {f["name"]}\r\n" : Awk($"{f["mode"]} 1 admin admin {f["length"]} Jan  1 12:00 {f["name"]}"));
                }
                return new Reply(output.ToString());
            }

            m = Regex.Match(command, @"^fs '((?:[^']|'\\'')+)' (delete|rename) '(.*?)'(?: '(.*)')?$");
            if (m.Success)
            {
                var target = fleet.Target(m.Groups[1].Value.Replace("'\\''", "'"));
                var parts = m.Groups[3].Value.Replace("'\\''", "'").Split('\\').Where(p => p != "").ToList();
                var folder = target == null || parts.Count < 2 ? null : Folder(target, parts.Take(parts.Count - 1).ToList());
                var file = folder?.FirstOrDefault(f => (string)f["name"] == parts.Last());
                if (file == null)
                {
                    return new Reply($"fs: {m.Groups[3].Value}: no such file\r\n", 1);
                }
                if (m.Groups[2].Value == "delete")
                {
                    file.Remove();
                }
                else
                {
                    file["name"] = m.Groups[4].Value.Replace("'\\''", "'");
                }
                return new Reply("");
            }
            return null;
        }

        // "62G" as bytes.
        static long Bytes(string size) =>
            (long)(double.Parse(size.TrimEnd('K', 'M', 'G', 'T'), CultureInfo.InvariantCulture) * Math.Pow(1024, "KMGT".IndexOf(size[size.Length - 1]) + 1));

        // Bytes as df -h shows them: rounded up, one decimal below 10, so "100G" or "9.5G".
        static string Human(long bytes)
        {
            var unit = 0;
            double size = bytes;
            for (; size >= 1024 && unit < 4; unit++)
            {
                size /= 1024;
            }
            return (size < 10 ? (Math.Ceiling(size * 10) / 10).ToString("0.0", CultureInfo.InvariantCulture) : Math.Ceiling(size).ToString(CultureInfo.InvariantCulture)) + new[] { "", "K", "M", "G", "T" }[unit];
        }

        // The entries of the folder at drive\name\name..., or null when there is none.
        static JArray Folder(JObject target, List<string> parts)
        {
            var drive = target["drives"].FirstOrDefault(d => string.Equals(((string)d["name"]).TrimEnd(':'), parts[0].TrimEnd(':'), StringComparison.OrdinalIgnoreCase));
            var files = (JArray)drive?["files"];
            foreach (var name in parts.Skip(1))
            {
                files = (JArray)files?.FirstOrDefault(f => ((string)f["mode"]).StartsWith("d") && (string)f["name"] == name)?["files"];
            }
            return files;
        }
    }
}
