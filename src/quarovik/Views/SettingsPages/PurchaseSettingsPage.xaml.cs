/*
 * Builds a purchase settings page whose texts, button colour resource key and font attributes all
 * come from StringTable lookups by number. The constructor initializes the string table and app
 * before InitializeComponent, then SetTexts fills the named XAML elements. The button passes two
 * looked-up strings to InAppPurchase.PurchaseItem.
 */
using System;
using Localization;
using Startup2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using quarovik.Helper;

namespace quarovik.Views.SettingsPages
{
    /// <summary>
    /// A settings page offering an in-app purchase.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseSettingsPage : ContentPage
    {
        static PurchaseSettingsPage()
        {
            // Runs once for the type, before the first constructor call.
            StringTable.InitializeStatics();
        }

        /// <summary>
        /// Constructor. Builds the page and adapts it to the dark theme.
        /// </summary>
        public PurchaseSettingsPage()
        {
            // Both initializers run before InitializeComponent and SetTexts, which read from
            // StringTable.
            StringTable.Initialize();
            AppInitializer.Initialize();
            InitializeComponent();
            SetTexts();
         
            // The table turns black only when the runtime platform equals the looked-up string and
            // the system requests the dark theme; otherwise it keeps its XAML colour.
            if (Device.RuntimePlatform == StringTable.GetString(23922) && Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                this.settingsTable.BackgroundColor = Color.Black;
            }
        }

        /// <summary>
        /// Sets the texts and the button style of the page.
        /// </summary>
        private void SetTexts()
        {
            purchaseButton.Text = StringTable.GetString(33160);
            // The looked-up string is a key into the application resources, and the cast expects
            // that entry to be a Color.
            purchaseButton.BackgroundColor = (Color)Application.Current.Resources[StringTable.GetString(174)];
            // Parses the font attributes from a looked-up string with the invariant-culture
            // converter.
            purchaseButton.FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(StringTable.GetString(7000));

            // Root is indexed by section, so the table must have at least two sections.
            settingsTable.Root[0].Title = StringTable.GetString(33178);
            firstSectionLabel1.Text = StringTable.GetString(35492);
            firstSectionLabel2.Text = StringTable.GetString(35554);
            firstSectionLabel3.Text = StringTable.GetString(33302);
            firstSectionLabel4.Text = StringTable.GetString(35600);
            firstSectionLabel5.Text = StringTable.GetString(34990);

            settingsTable.Root[1].Title = StringTable.GetString(33522);
            secondSectionLabel1.Text = StringTable.GetString(33536);
            secondSectionLabel2.Text = StringTable.GetString(33678);
            secondSectionLabel3.Text = StringTable.GetString(33922);
            secondSectionLabel4.Text = StringTable.GetString(34182);
            secondSectionLabel5.Text = StringTable.GetString(34446);
        }

        /// <summary>
        /// Purchase button.
        /// </summary>
        private void OnPurchaseClicked(object e, EventArgs i)
        {
            // Both arguments come from the string table.
            InAppPurchase.PurchaseItem(StringTable.GetString(24026), StringTable.GetString(32992));
        }
    }
}
