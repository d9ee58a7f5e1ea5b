/*
 * Holds the main menu's ten entries and a logout command for a view to bind to. LoadMenuItems must
 * be called to fill MenuItems, because the constructor only creates the command.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using quarovik;
using quarovik.ViewModels;
using Xamarin.Forms;

namespace MainMenu
{
	class MainMenuViewModel
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		public ICommand LogoutCommand { get; protected set; }
		List<HomeModel>menus;
		public MainMenuViewModel ()
		{
			// Command wraps Logout with no parameter and no can-execute predicate, so the command
			// is always enabled.
			LogoutCommand = new Command(Logout);
		}

		public List<HomeModel> MenuItems {
			get { return menus; }
			set {
				menus = value; 
				PropertyChanged (this, new PropertyChangedEventArgs ("MenuItems"));
			}
		}

		/// <summary>
		/// Listeners are notified once, when the new empty list is assigned. The Add calls that
		/// follow change that same list without raising another event.
		/// </summary>
		public void LoadMenuItems() {
			this.MenuItems = new List<HomeModel>();
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTPROCESSES, Action = "ProcessList" , Image = "icon_ps.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTSERVICES, Action = "ServiceList" , Image = "icon_service.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTDRIVE, Action = "DriveList" , Image = "icon_hd.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTEVENTLOGS, Action = "EventLogList" , Image = "icon_log.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.SYSTEMINFO, Action = "SystemInfoList" , Image = "icon_info.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.PERFMON, Action = "PerfmonList" , Image = "icon_perf.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.NETWORKTOOLS, Action = "TcpipList" , Image = "icon_net.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.REPORTS, Action = "ReportList" , Image = "icon_report.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.TARGET, Action = "Target" , Image = "icon_target.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.SETTINGS, Action = "Settings" , Image = "icon_settings.png"});
		}

		/// <summary>
		/// Called through LogoutCommand. It hands the whole logout to the app's static Logout.
		/// </summary>
		public void Logout()
        {
            quarovik.App.Logout();
        }
	}
}
