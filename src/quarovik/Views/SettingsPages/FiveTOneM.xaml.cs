/*
 * Settings page that turns its table black under iOS dark theme and starts an in-app purchase when
 * its button is clicked.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiveTOneM : ContentPage
    {
        public FiveTOneM()
        {
            InitializeComponent();

            // Runs once at construction; other platforms and themes keep the table colour from the
            // XAML.
            if (Device.RuntimePlatform == Device.iOS && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                SettingsTable.BackgroundColor = Color.Black;
            }
        }
        // Purchase
        void PurchaseItem_Clicked(object sender, EventArgs e)
        {
            // Passes a fixed item identifier and a label to the shared purchase helper.
            quarovik.Helper.InAppPurchase.PurchaseItem("opsigner", "Purchase unlock");
        }
    }
}
