// Stand-in for the Windows management gateway: the two probes of the target page (TargetPage), a
// WinRM test (Test-WSMan) and a WMI query (Win32_ComputerSystem), answered from the target's "winrm"
// and "wmi" flags; an unknown target answers neither.
using System.Text.RegularExpressions;

namespace Gateway.Commands
{
    public class Targets : ICommandSet
    {
        public Reply Answer(string command, Fleet fleet)
        {
            var m = Regex.Match(command, "^Test-WSMan -ComputerName '(.*)'$");
            if (m.Success)
            {
                return fleet.Target(m.Groups[1].Value, "winrm") != null
                    ? new Reply("wsmid           : http://schemas.dmtf.org/wbem/wsman/identity/1/wsmanidentity.xsd\r\nProtocolVersion : http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd\r\nProductVendor   : Microsoft Corporation\r\n")
                    : new Reply($"Test-WSMan : The WinRM client cannot complete the operation within the time specified. Check if the machine name {m.Groups[1].Value} is valid.\r\n", 1);
            }

            m = Regex.Match(command, "^Get-WmiObject -Class Win32_ComputerSystem -ComputerName '(.*)'$");
            if (m.Success)
            {
                var target = fleet.Target(m.Groups[1].Value, "wmi");
                return target != null
                    ? new Reply($"Name : {target["name"]}\r\n")
                    : new Reply("Get-WmiObject : The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)\r\n", 1);
            }

            return null;
        }
    }
}
