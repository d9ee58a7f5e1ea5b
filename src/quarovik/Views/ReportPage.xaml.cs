/*
 * Shows a menu of three report types and opens the matching report page when one is picked. The
 * handler takes the optional message from entMessage or, if it is blank, a default text for that
 * type, then shows a loading dialog while it pushes the page. OnAppearing clears the selection so
 * the same item can be picked again after returning.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage()
        {
            InitializeComponent();

            // Name Setting
            Title = App.loginViewModel.Target;

            // Menus
            List<ListMenuItem> items = new List<ListMenuItem>() {
                new ListMenuItem
                {
                    // These titles must match the strings compared in listView_ItemSelected
                    // exactly, or selecting the item does nothing.
                    Title = "Remote Desktop Issue",
                    Icon = "MenuAppRDP"
                },
                new ListMenuItem
                {
                    Title = "Windows Login Issue",
                    Icon = "AppShellReportLogin"
                },
                new ListMenuItem
                {
                    Title = "Force Windows Reboot",
                    Icon = "MenuReboot"
                }
            };

            listView.ItemsSource = items;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the selection raises ItemSelected with a null item, which the handler
            // skips, and lets a repeat tap on the same row fire the event again.
            listView.SelectedItem = null;
        }

        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            string msg;

            // Text that is only whitespace counts as empty and gets the default message, while
            // other text is kept as typed, untrimmed.
            if (entMessage.Text == null || entMessage.Text.Trim() == "")
                msg = "";
            else
                msg = entMessage.Text;

            if (e.SelectedItem != null)
            {
                var listitem = (ListMenuItem)e.SelectedItem;
                string menu = listitem.Title;

                if (menu == "Remote Desktop Issue")
                {
                    if (msg == "")
                        msg = "Remote Desktop Issue Report";

                    using (var loading = UserDialogs.Instance.Loading("sending report", null, null, true))
                    {
                        // Waits 100 ms so the loading dialog can appear before navigation starts.
                        await Task.Delay(100);

                        // The push is not awaited, so the dialog is disposed as soon as navigation
                        // begins rather than when the page has been shown.
                        _ = Application.Current.MainPage.Navigation.PushAsync(new ReportRDPPage(menu, msg));
                    }
                }
                else if (menu == "Windows Login Issue")
                {
                    if (msg == "")
                        msg = "Windows Interactive Login Issue Report";

                    using (var loading = UserDialogs.Instance.Loading("sending report", null, null, true))
                    {
                        await Task.Delay(100);

                        _ = Application.Current.MainPage.Navigation.PushAsync(new ReportInteractiveLoginPage(menu, msg));
                    }
                }
                else if (menu == "Force Windows Reboot")
                {
                    // As in the other branches, a blank message becomes the menu title's default
                    // text.
                    if (msg == "")
                        msg = "Force Windows Reboot";

                    using (var loading = UserDialogs.Instance.Loading("sending report", null, null, true))
                    {
                        await Task.Delay(100);

                        _ = Application.Current.MainPage.Navigation.PushAsync(new ReportServerRebootPage(menu, msg));
                    }
                }
                else if (menu == "App is hanging")
                {
                    using (var loading = UserDialogs.Instance.Loading("sending report", null, null, true))
                    {
                        await Task.Delay(100);

                        _ = Application.Current.MainPage.Navigation.PushAsync(new ReportAppHangPage());
                    }
                }
            }
        }
    }
}
