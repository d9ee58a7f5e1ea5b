/*
 * Settings page that blackens its table background on iOS in dark mode and passes two product
 * identifiers to InAppPurchase.PurchaseItem when purchase is clicked.
 */
using quarovik.Helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneTSixM : ContentPage
    {
        public OneTSixM()
        {
            InitializeComponent();

            // Runs only once, after InitializeComponent creates settingsTable, so a later theme
            // change leaves the color as set.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.settingsTable.BackgroundColor = Color.Black;
            }
        }

        private void OnPurchaseClicked(object sender, EventArgs args)
        {
            InAppPurchase.PurchaseItem("com.dalnetro.quarovik.onetosixm", "com.dalnetro.quarovik.onetosix");
        }
    }

}
