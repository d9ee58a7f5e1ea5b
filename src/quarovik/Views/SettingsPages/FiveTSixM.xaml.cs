/*
 * Settings page offering a six-month subscription: it blacks out its table on iOS in dark mode,
 * and its click handler starts that subscription's in-app purchase.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using SkiaSharp;
using Microcharts;
using quarovik.Helper;
using Xamarin.Essentials;
using quarovik.Views.SettingsPages;

namespace quarovik.Views.SettingsPages
{
    public partial class FiveTSixM : ContentPage
    {
        public FiveTSixM()
        {
            InitializeComponent();

            // The theme is checked only here, so only iOS pages built under the dark system theme
            // get a black table background.
            if ((Device.RuntimePlatform == Device.iOS) && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                table.BackgroundColor = Color.Black;
            }


        }

        void Yearly_Clicked(object sender, EventArgs e)
        {
            InAppPurchase.PurchaseItem("subscription.6month", "subscription");
        }

       
    }
}
