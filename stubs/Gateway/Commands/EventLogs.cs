// Stand-in for the Windows management gateway: a target's event logs (EventLogListViewModel.GetElog)
// and a log's entries in a record id window, bounded by dates and filtered by level, id and message
// (DL.GetElogs), each in its WMI and its WinRM form.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class EventLogs : ICommandSet
    {
        const string Quoted = "(?:[^']|'')*";

        static readonly Regex ListLogs = new Regex(
            $"^(?:Get-WmiObject -Computer '(?<t>{Quoted})' -Class Win32_NTEventlogFile |Get-WinEvent -ComputerName '(?<t>{Quoted})' -ListLog \\* )");

        static readonly Regex Entries = new Regex(
            $"^(?:Get-WmiObject -Computer '(?<t>{Quoted})' -Class Win32_NTLogEvent -Filter \"Logfile='(?<log>{Quoted})' AND RecordNumber > (?<from>-?\\d+) AND RecordNumber < (?<to>-?\\d+)\"" +
            $"|Get-WinEvent -ComputerName '(?<t>{Quoted})' -LogName '(?<log>{Quoted})' -FilterXPath \"\\*\\[System\\[EventRecordID > (?<from>-?\\d+) and EventRecordID < (?<to>-?\\d+)\\]\\]\")" +
            " .* \\| Where-Object \\{ (?<where>.*) \\} \\| Sort-Object RecordId ");

        public Reply Answer(string command, Fleet fleet)
        {
            Match m = ListLogs.Match(command);
            if (!m.Success)
                m = Entries.Match(command);
            if (!m.Success)
                return null;

            bool wmi = command.StartsWith("Get-WmiObject");
            JObject target = fleet.Target(Unquote(m.Groups["t"].Value), wmi ? "wmi" : "winrm");
            if (target == null)
                return new Reply((wmi ? "Get-WmiObject" : "Get-WinEvent") + " : The RPC server is unavailable.\r\n", 1);

            var logs = (target["eventLogs"] ?? new JArray()).Cast<JObject>();
            if (!m.Groups["log"].Success)
                return new Reply(string.Concat(logs.Select(l =>
                    $"LogName: {l["name"]} | RecordCount: {Expand(l).Count()} | MaxFileSize: {l["maxFileSize"]} | FileSize: {l["fileSize"]}\r\n")));

            JObject log = logs.FirstOrDefault(l => string.Equals((string)l["name"], Unquote(m.Groups["log"].Value), StringComparison.OrdinalIgnoreCase));
            int from = int.Parse(m.Groups["from"].Value), to = int.Parse(m.Groups["to"].Value);
            string where = m.Groups["where"].Value;
            string start = Find(where, @"\$_\.Time -ge \[datetime\]'(" + Quoted + ")'");
            string end = Find(where, @"\$_\.Time -le \[datetime\]'(" + Quoted + ")'");
            string id = Find(where, @"\$_\.Id -eq '(" + Quoted + ")'");
            // This stub matches the text between the stars literally, unlike PowerShell's -like,
            // where ?, [ and ] inside it still act as wildcards.
            string message = Find(where, @"\$_\.Message -like '\*(" + Quoted + @")\*'");
            var levels = Regex.Matches(where, @"\$_\.Level -eq '(" + Quoted + ")'").Select(l => Unquote(l.Groups[1].Value)).ToList();

            var entries = (log == null ? Enumerable.Empty<JObject>() : Expand(log)).Where(e =>
                (int)e["recordId"] > from && (int)e["recordId"] < to
                && (start == null || (DateTime)e["time"] >= DateTime.Parse(start, CultureInfo.InvariantCulture))
                && (end == null || (DateTime)e["time"] <= DateTime.Parse(end, CultureInfo.InvariantCulture))
                && (levels.Count == 0 || levels.Contains((string)e["level"], StringComparer.OrdinalIgnoreCase))
                && (id == null || (string)e["id"] == id.Trim())
                && (message == null || ((string)e["message"]).Contains(message, StringComparison.OrdinalIgnoreCase)));

            return new Reply(string.Concat(entries.OrderBy(e => (int)e["recordId"]).Select(e =>
                $"recordid: {e["recordId"]} | level: {e["level"]} | id: {e["id"]} | time: {(DateTime)e["time"]:s} | provider: {e["provider"]} | message: {Regex.Replace((string)e["message"], @"\s+", " ")}\r\n")));
        }

        // A log's entries; an entry with a "count" stands for that many, its record id counting up by
        // one and its time by "everyMinutes".
        static IEnumerable<JObject> Expand(JObject log) =>
            (log["entries"] ?? new JArray()).Cast<JObject>().SelectMany(e => Enumerable.Range(0, (int?)e["count"] ?? 1).Select(k =>
            {
                var entry = (JObject)e.DeepClone();
                entry["recordId"] = (int)e["recordId"] + k;
                entry["time"] = ((DateTime)e["time"]).AddMinutes(k * ((int?)e["everyMinutes"] ?? 0));
                return entry;
            }));

        static string Find(string text, string pattern)
        {
            Match m = Regex.Match(text, pattern);
            return m.Success ? Unquote(m.Groups[1].Value) : null;
        }

        static string Unquote(string value) => value.Replace("''", "'");
    }
}
