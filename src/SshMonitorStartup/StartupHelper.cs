using ViewModels;
using Xamarin.Forms;

namespace SshMonitorStartup
{
	internal class StartupHelper
	{
	}
}
