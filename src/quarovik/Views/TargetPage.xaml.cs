using System;
using TargetModels;
using TargetStorage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TargetPage : ContentPage
    {
        TargetStore store = ((App)Application.Current).targets;

        public TargetPage()
        {
            InitializeComponent();
            store.LoadTargets();
            LstTargets.ItemsSource = store.TheTargets;
        }

        /// <summary>
        /// Adds the typed target after probing it once through the gateway for WinRM and for WMI.
        /// </summary>
        private void Add_OnClicked(object sender, EventArgs e)
        {
            var target = new TargetItem();
            target.Name = TargetName.Text;
            target.ColorWINRM = Probe("Test-WSMan -ComputerName '" + target.Name + "'");
            target.ColorWMI = Probe("Get-WmiObject -Class Win32_ComputerSystem -ComputerName '" + target.Name + "'");
            target.SetIsReady(true);
            target.SetTimestamp(DateTime.Now);
            store.TheTargets.Add(target);
            store.SaveTargets();
        }

        // Green when the target answered the command, red when it did not.
        private System.Drawing.Color Probe(string command)
        {
            var cmd = App.sshconnection.RunCommand(command);
            return cmd.ExitStatus == 0 ? System.Drawing.Color.Green : System.Drawing.Color.Red;
        }

        private async void OnTargetSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item.
            if (e.SelectedItem == null)
                return;

            var target = (TargetItem)e.SelectedItem;
            LstTargets.SelectedItem = null;

            App.loginViewModel.Target = target.Name;
            App.WMI = target.ColorWMI == System.Drawing.Color.Green && target.ColorWINRM != System.Drawing.Color.Green;
            App.loginViewModel.isWMI = App.WMI;
            await Navigation.PushAsync(new MainPage());
        }
    }
}
