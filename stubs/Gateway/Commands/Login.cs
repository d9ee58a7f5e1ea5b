// Stand-in for the Windows management gateway: the login's two checks (LoginViewModel.OnSubmit), the
// gateway's name, display user, version and WMI check, and the non-production check.
namespace Gateway.Commands
{
    public class Login : ICommandSet
    {
        public Reply Answer(string command, Fleet fleet)
        {
            var gateway = fleet.Gateway;
            if (command.StartsWith("oi32; oi64; oi | findstr "))
            {
                return new Reply($"{gateway["name"]}\r\n{gateway["displayUser"]}\r\n{gateway["version"]}\r\n{((bool)gateway["wmiFound"] ? 1 : 2)}\r\n");
            }

            if (command.StartsWith("(get-itemproperty \"HKLM:\\System\\CurrentControlSet\\Control\\Session Manager\\Environment\").ProcessorVendor | Choice "))
            {
                return new Reply((bool)gateway["production"] ? "7\r\n" : "0\r\n");
            }

            return null;
        }
    }
}
