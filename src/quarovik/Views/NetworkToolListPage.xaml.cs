/*
 * Builds a menu of four network tools for the current login target and routes a tapped entry to
 * the matching tool page. The constructor fills the list and binds it to the ListView. OnSelection
 * reads the tapped item's title, clears the selection, and compares the title with the same
 * resource strings used to build the list. Depending on the tool, it checks the login view model's
 * isWMI flag and the ipaddress and port entry fields, shows an alert when a check fails, and
 * otherwise pushes the tool page behind a loading dialog.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkToolListPage : ContentPage
    {
        /// <summary>
        /// Menu entries whose Title values also serve as the keys OnSelection matches against, so a
        /// resource string change affects both building and dispatch.
        /// </summary>
        List<ListMenuItem> tools;
        
        public NetworkToolListPage()
        {
            
            InitializeComponent();
            // The page title shows the target held by the shared login view model.
            Title = App.loginViewModel.Target;

            tools = new List<ListMenuItem>
            {
                new ListMenuItem { Title = Properties.Resources.PING, Icon="PingTool.png"},
                new ListMenuItem { Title = Properties.Resources.TCPPORTTest, Icon="PortScan.png"},
                new ListMenuItem { Title = Properties.Resources.TRACERT, Icon="Trace.png"},
                new ListMenuItem { Title = Properties.Resources.NETSTAT, Icon="Netstats.png"}
            };

            toolList.ItemsSource = tools;
        }

        /// <summary>
        /// Runs each time the page becomes visible, including after popping back from a tool page;
        /// clearing the selection lets the same entry be tapped again, since the event fires only
        /// when the selected item changes.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unselected ListView item
            toolList.SelectedItem = null;
        }

        private async void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this handler again with a null item, and
            // this check makes that second call do nothing.
            if (e.SelectedItem != null)
            {
                ListMenuItem item = (ListMenuItem) e.SelectedItem;
                string title = item.Title;
                // Cleared before any await, so the highlight is removed even while an alert or
                // navigation is still pending.
                toolList.SelectedItem = null;

                if (title == Properties.Resources.PING)
                {
                    // Ping is refused whenever isWMI is set, before the address is even checked.
                    if(App.loginViewModel.isWMI)
                    {
                        await DisplayAlert(Properties.Resources.NOTE, Properties.Resources.WMI_DISABLEDSSH, Properties.Resources.OK);
                    }
                    else if (!(ipaddress.Text == null || ipaddress.Text == ""))
                    {
                        // The finally block disposes this loading dialog even if building or
                        // pushing the page throws.
                        IProgressDialog prog = UserDialogs.Instance.Loading(Properties.Resources.CMD_CONNECTING, null, null, true, null);

                        try
                        {
                            // Yields for 100 ms so the loading dialog can be drawn before the tool
                            // page is constructed.
                            await Task.Delay(100);
                            await Application.Current.MainPage.Navigation.PushAsync(new NetworkPingPage(title, ipaddress.Text));
                        }
                        finally
                        {
                            prog.Dispose();
                        }
                    }
                    else
                    {
                        await DisplayAlert(Properties.Resources.NOTE, Properties.Resources.CHECK_INPUTREQUIRED, Properties.Resources.OK);
                    }
                }
                else if (title == Properties.Resources.TCPPORTTest)
                {
                    // The port test needs both the address and port fields non-empty; a
                    // whitespace-only value still passes this check.
                    if (App.loginViewModel.isWMI)
                    {
                        await DisplayAlert(Properties.Resources.NOTE, Properties.Resources.WMI_DISABLEDSSH, Properties.Resources.OK);
                    }
                    else if (!(ipaddress.Text == null || ipaddress.Text == "") && !(port.Text == null || port.Text == ""))
                    {
                        IProgressDialog prog = UserDialogs.Instance.Loading(Properties.Resources.CMD_CONNECTING, null, null, true, null);

                        try
                        {
                            await Task.Delay(100);
                            await Application.Current.MainPage.Navigation.PushAsync(new NetworkPortCheckPage(title, ipaddress.Text, port.Text));
                        }
                        finally
                        {
                            prog.Dispose();
                        }
                    }
                    else
                    {
                        await DisplayAlert(Properties.Resources.NOTE, Properties.Resources.CHECK_INPUTREQUIRED, Properties.Resources.OK);
                    }
                }
                else if (title == Properties.Resources.TRACERT)
                {
                    // Tracert has no isWMI check and only needs a non-empty address.
                    if (!(ipaddress.Text == null || ipaddress.Text == ""))
                    {
                        IProgressDialog prog = UserDialogs.Instance.Loading(Properties.Resources.CMD_CONNECTING, null, null, true, null);

                        try
                        {
                            await Task.Delay(100);
                            await Application.Current.MainPage.Navigation.PushAsync(new NetworkTracertPage(title, ipaddress.Text));
                        }
                        finally
                        {
                            prog.Dispose();
                        }
                    }
                    else
                    {
                        await DisplayAlert(Properties.Resources.NOTE, Properties.Resources.CHECK_INPUTREQUIRED, Properties.Resources.OK);
                    }
                }
                else if (title == Properties.Resources.NETSTAT)
                {
                    // Netstat reads no input fields; only the isWMI flag blocks it, with a
                    // different alert text than the other tools.
                    if (App.loginViewModel.isWMI)
                    {
                        await DisplayAlert(Properties.Resources.NOTE, Properties.Resources.NOT_AVAILABLE_SSH, Properties.Resources.OK);
                    }
                    else
                    {
                        IProgressDialog prog = UserDialogs.Instance.Loading(Properties.Resources.CMD_RETRIEVINGDATA, null, null, true, null);

                        try
                        {
                            await Task.Delay(100);
                            // This page receives only the title, with no address or port.
                            await Application.Current.MainPage.Navigation.PushAsync(new NetworkTcpConnPage(title));
                        }
                        finally
                        {
                            prog.Dispose();
                        }
                    }
                }
            }
        }
    }
}
