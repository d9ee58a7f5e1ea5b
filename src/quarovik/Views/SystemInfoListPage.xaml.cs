/*
 * Shows a fixed menu of system-information entries for the current login target and opens a
 * matching page when one is tapped. The constructor builds the title/icon items, binds them to
 * MenuList and takes the page title from App.loginViewModel.Target. MenuListSelect reads the
 * tapped item's Title, clears the selection and compares the title against the same literals used
 * to build the list, so a title edited in only one place leaves that entry doing nothing. Each
 * branch keeps a loading dialog up while it waits briefly and pushes a page onto the main page's
 * navigation stack. The local user and group entries show an alert instead when
 * App.loginViewModel.isDC is true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renci.SshNet.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using quarovik.Views.ComputerManagement;
using Acr.UserDialogs;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemInfoListPage : ContentPage
    {
        /// <summary>
        /// Its Title values are also the keys that MenuListSelect matches on.
        /// </summary>
        private List<ListMenuItem> menuItems;
        public SystemInfoListPage()
        {
            InitializeComponent();
            // If App.loginViewModel is null here, construction throws, so the login view model
            // must exist before this page is created.
            this.Title = App.loginViewModel.Target; 

            // The order of this list is the order of the rows in MenuList.
            menuItems = new List<ListMenuItem>
            {
                new ListMenuItem
                {Title = "OS情報",
                    Icon = "\ue325"
                },
                new ListMenuItem
                {Title = "ネットワーク",
                    Icon = "\ue7ee"
                },
                new ListMenuItem
                {Title = "Disk",
                    Icon = "\ue1db"
                },
                new ListMenuItem
                {Title = "ローカルユーザ",
                    Icon = "\ue179"
                },
                new ListMenuItem
                {Title = "ローカルグループ",
                    Icon = "\ue80f"
                },
                new ListMenuItem
                {Title = "アプリケーション",
                    Icon = "\ue5c3"
                },
                new ListMenuItem
                {Title = "HotFix",
                    Icon = "\ue3c9"
                },
                new ListMenuItem
                {Title = "RDPセッション",
                    Icon = "\ue89d"
                },
                new ListMenuItem
                {Title = "GPUpdate",
                    Icon = "\ue5c3"
                }
            };
            
            MenuList.ItemsSource = menuItems;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void MenuListSelect(object sender, SelectedItemChangedEventArgs e)  // マイメニューリストの各項目に割り当てる遷移先を記述
        {

            // Setting MenuList.SelectedItem to null below raises the selection change again with a
            // null item, and this return ends that repeat call.
            if (e.SelectedItem == null) return;

            var menuItem = (ListMenuItem)e.SelectedItem;

            // The selection is cleared before navigating so that the same row can be tapped again
            // after returning; a row that stayed selected would raise no new selection change.
            MenuList.SelectedItem = null;

            string tappedMenu = menuItem.Title;

            if (tappedMenu == "OS情報")
            {
                // The using block keeps the loading dialog open until PushAsync completes. The 100
                // ms delay lets the dialog appear before the new page is constructed.
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    await Application.Current.MainPage.Navigation.PushAsync(new OSDetailPage());
                }
            }
            else if (tappedMenu == "ネットワーク")
            {
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    await Application.Current.MainPage.Navigation.PushAsync(new NetworkPage());
                }
             }
            else if (tappedMenu == "アプリケーション")
            {
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    // AppSysInfPage, HotFixPage, LocalUserPage, LocalGroupPage and RDPSessionPage
                    // are passed the tapped title; the other pages are created without arguments.
                    await Application.Current.MainPage.Navigation.PushAsync(new AppSysInfPage(tappedMenu));
                }
            }
            else if (tappedMenu == "HotFix")
            {
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    await Application.Current.MainPage.Navigation.PushAsync(new HotFixPage(tappedMenu));
                }
            }
            else if (tappedMenu == "Disk")
            {
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    await Application.Current.MainPage.Navigation.PushAsync(new LogicalDiskPage());
                }
            }
            else if (tappedMenu == "ローカルユーザ")
            {
                // When isDC is true, only the alert is shown: no loading dialog appears and no
                // page is pushed.
                if (App.loginViewModel.isDC)
                {
                    await DisplayAlert("注意", "ドメイン名を含むタイトルからの実行はできません", "OK");
                }

                else
                {
                    using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                    {
                        await Task.Delay(100);
                        await Application.Current.MainPage.Navigation.PushAsync(new LocalUserPage(tappedMenu));
                    }
                }
            }
            else if (tappedMenu == "ローカルグループ")
            {
                // This uses the same isDC guard as the local user entry.
                if (App.loginViewModel.isDC)
                {
                    await DisplayAlert("注意", "ドメイン名を含むタイトルからの実行はできません", "OK");
                }

                else
                {
                    using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                    {
                        await Task.Delay(100);
                        await Application.Current.MainPage.Navigation.PushAsync(new LocalGroupPage(tappedMenu));
                    }
                }
            }
            else if (tappedMenu == "RDPセッション")
            {
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    await Application.Current.MainPage.Navigation.PushAsync(new RDPSessionPage(tappedMenu));
                }
            }
            else if (tappedMenu == "GPUpdate")
            {
                using (UserDialogs.Instance.Loading("読み込み中", null, null, true))
                {
                    await Task.Delay(100);
                    // A title that matches none of the literals falls through every branch, so the
                    // tap only clears the selection.
                    await Application.Current.MainPage.Navigation.PushAsync(new Views.ComputerManagement.GPUpdatePage());
                }
            }
        }
    }
}
