// Stand-in for the Windows management gateway: a target's drives (DriveViewModel: wmic ... logicaldisk
// get ... /format:list, df -mh 'T' | awk ...), a folder's files (DiskUsage.FilesystemViewModel:
// wmic ... logicaldisk where "Caption='PATH' ", ssh 'T' "ls -lh 'PATH' ..."), and the file options of
// FileSystemPage (fs T delete 'PATH', fs T rename 'PATH' 'NAME'), answered from the target's "drives".
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class Drives : ICommandSet
    {
        public Reply Answer(string command, Fleet fleet)
        {
            var m = Regex.Match(command, @"^wmic /node:(\S+) logicaldisk get size,freespace,name,filesystem,volumeserialnumber,description /format:list$");
            var ls = Regex.Match(command, @"^df -mh '(.+)' \| awk 'NR>0''\{ print \$6 "","" \$2 "","" \$3 "","" \$4 "","" \$5 "","" \$1\}'$");
            if (m.Success || ls.Success)
            {
                var target = fleet.Target((m.Success ? m : ls).Groups[1].Value, m.Success ? "wmi" : "winrm");
                if (target == null)
                {
                    return Reply.Refused((m.Success ? m : ls).Groups[1].Value);
                }
                var output = new StringBuilder("Name,FileSystem,FreeSpace,Used,VolumeSerialNumber,Description\r\n----\r\n");
                foreach (var d in target["drives"])
                {
                    output.Append($"{d["name"]},{d["filesystem"]},{d["free"]},{d["used"]},{d["volume"]},{d["description"]}\r\n");
                }
                return new Reply(output.ToString());
            }

            m = Regex.Match(command, @"^wmic /node:(\S+) logicaldisk where ""Caption='(.*)' "" \| FIND /V ""Microsoft Corporation""$");
            ls = Regex.Match(command, @"^ssh '(.+)' ""ls -lh '(.*)' \| awk 'NR>0\{print \$1 "" "" \$8 "" ""\$9\}'""$");
            if (m.Success || ls.Success)
            {
                var target = fleet.Target((m.Success ? m : ls).Groups[1].Value, m.Success ? "wmi" : "winrm");
                // The ssh form's path is quoted for the shell, then escaped for the double quotes.
                var path = m.Success ? m.Groups[2].Value : Regex.Replace(ls.Groups[2].Value, @"\\([\\$`""])", "$1").Replace("'\\''", "'").Replace('$', ':');
                var folder = target == null ? null : Folder(target, path.Split('\\', '/').Where(p => p != "").ToList());
                if (folder == null)
                {
                    return target == null ? Reply.Refused((m.Success ? m : ls).Groups[1].Value) : new Reply($"ls: cannot access '{path}': No such file or directory\r\n", 2);
                }
                var output = new StringBuilder("Mode Length Name\r\n---- ------ ----\r\n");
                foreach (var f in folder)
                {
                    output.Append($"{f["mode"]} {f["length"]} {f["name"]}\r\n");
                }
                return new Reply(output.ToString());
            }

            m = Regex.Match(command, @"^fs (\S+) (delete|rename) '(.*?)'(?: '(.*)')?$");
            if (m.Success)
            {
                var target = fleet.Target(m.Groups[1].Value);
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
