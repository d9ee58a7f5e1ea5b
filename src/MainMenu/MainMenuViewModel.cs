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
			LogoutCommand = new Command(Logout);
		}

		public List<HomeModel> MenuItems {
			get { return menus; }
			set {
				menus = value; 
				PropertyChanged (this, new PropertyChangedEventArgs ("MenuItems"));
			}
		}

		public void loadHomedata() {
			this.MenuItems = new List<HomeModel>();
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.REMOVE, Action = "Remove" , Image = "icon_remove.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.COPY, Action = "Copy" , Image = "icon_copy.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.MOVE, Action = "Move" , Image = "icon_move.png"});
			this.MenuItems.Add(new HomeModel() {MenuName =Constants.DOWNLOAD, Action = "Download" , Image = "icon_download.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.UPLOAD, Action = "Upload" , Image = "icon_upload.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTDIRECTORIES, Action = "ListDirectory" , Image = "icon_dir.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTDRIVE, Action = "Listdrive" , Image = "icon_hd.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LISTPROCESSES, Action = "ProcessList" , Image = "icon_ps.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.ABOUT, Action = "About" , Image = "icon_ps.png"});
			this.MenuItems.Add(new HomeModel() {MenuName = Constants.LOGOUT, Action = "Logout" , Image = "icon_logout.png"});
		}

		public void Logout()
        {
            quarovik.App.Logout();
        }
	}
}
