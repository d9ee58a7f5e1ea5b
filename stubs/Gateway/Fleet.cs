// Stand-in for the Windows management gateway: the data it answers from (fleet.json), kept in memory,
// so commands that change things show in the next query.
using Newtonsoft.Json.Linq;

namespace Gateway
{
    public class Fleet
    {
        public Fleet(string path)
        {
            Data = JObject.Parse(File.ReadAllText(path));
        }

        public JObject Data { get; }

        public JObject Gateway => (JObject)Data["gateway"];

        public IEnumerable<JObject> Targets => Data["targets"].Cast<JObject>();

        // The target named so (case does not matter), or null.
        public JObject Target(string name) =>
            Targets.FirstOrDefault(t => string.Equals((string)t["name"], name?.Trim(), StringComparison.OrdinalIgnoreCase));

        // The target named so when it answers the command form ("wmi" or "winrm"), else null.
        public JObject Target(string name, string form)
        {
            var target = Target(name);
            return target != null && (bool)target[form] ? target : null;
        }
    }

    // What the gateway answers to one exec request.
    public class Reply
    {
        public Reply(string output, int exitStatus = 0)
        {
            Output = output;
            ExitStatus = exitStatus;
        }

        public string Output { get; }
        public int ExitStatus { get; }

        // The answer for a target that is unknown or does not answer the command's form.
        public static Reply Refused(string target) => new Reply($"Connecting to remote server {target} failed.\r\n", 1);
    }

    // One group of command forms (one screen's); every class implementing it is asked in turn.
    public interface ICommandSet
    {
        // The reply to the command, or null when it is not one of this set's forms.
        Reply Answer(string command, Fleet fleet);
    }
}
