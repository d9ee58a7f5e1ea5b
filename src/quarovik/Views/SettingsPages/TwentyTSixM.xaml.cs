/*
 * Settings page whose constructor builds the XAML tree, fills the visible texts and the purchase
 * button's colour and font from numbered StringTable entries, then darkens the table background
 * for one platform in dark theme. Tapping the purchase button passes two further table strings to
 * InAppPurchase.PurchaseItem.
 */
namespace quarovik.Views.SettingsPages
{
    using System;
    using Localization;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TwentyTSixM : ContentPage
    {
        public TwentyTSixM()
        {
            InitializeComponent();
            // ApplyTexts must run after InitializeComponent, since the named controls it writes to
            // are only assigned once the XAML is loaded.
            ApplyTexts();
            // Both conditions are required: the runtime platform name must equal table entry 23922
            // and the system theme must be dark; otherwise the XAML background stays.
            if (Device.RuntimePlatform == StringTable.GetString(23922) && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                settingsTable.BackgroundColor = Color.Black;
            }
        }

        private void ApplyTexts()
        {
            purchaseButton.Text = StringTable.GetString(33160);
            // The resource key itself comes from the table, and the cast assumes the stored
            // resource is a Color.
            purchaseButton.BackgroundColor = (Color)Application.Current.Resources[StringTable.GetString(174)];
            // The converter parses text, so this entry must hold a value it accepts, such as Bold
            // or Italic.
            purchaseButton.FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(StringTable.GetString(7000));

            firstSection.Title = StringTable.GetString(33178);
            firstSectionLabel1.Text = StringTable.GetString(35806);
            firstSectionLabel2.Text = StringTable.GetString(26308);
            firstSectionLabel3.Text = StringTable.GetString(33302);
            firstSectionLabel4.Text = StringTable.GetString(35874);
            firstSectionLabel5.Text = StringTable.GetString(35930);

            secondSection.Title = StringTable.GetString(33522);
            secondSectionLabel1.Text = StringTable.GetString(33536);
            secondSectionLabel2.Text = StringTable.GetString(33678);
            secondSectionLabel3.Text = StringTable.GetString(33922);
            secondSectionLabel4.Text = StringTable.GetString(34182);
            secondSectionLabel5.Text = StringTable.GetString(34446);
        }

        private void OnPurchaseClicked(object sender, System.EventArgs e)
        {
            // Both arguments are looked up on each tap rather than cached.
            quarovik.Helper.InAppPurchase.PurchaseItem(StringTable.GetString(23932), StringTable.GetString(32992));
        }
    }
}
