/*
 * Code-behind for a settings page that reads shared static App state once in its constructor,
 * turning App.isPurchasedComplete into a plan label and App.loginViewModel into a fingerprint
 * label, so later changes to that state appear only on a newly built page. Its tap handlers push
 * web topic pages or purchase pages onto the navigation stack, open the store review page or
 * listing through the StoreReview plugin with a per-platform app identifier, or compose a feedback
 * email. The plan-code mapping appears both in the constructor and in OnReportProblemSelected, so
 * a new plan code has to be added in both places to show consistently.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    /// <summary>
    /// Simple settings page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        public Settings()
        {
            InitializeComponent();

            // The theme is checked only once, at construction, and only on iOS; switching to dark
            // mode while the page is open leaves the table background unchanged.
            if ((Device.RuntimePlatform == Device.iOS) && (Application.Current.RequestedTheme == OSAppTheme.Dark))
            {
                tableView.BackgroundColor = Color.Black;
            }

            // When no login view model exists yet, the fingerprint label keeps whatever text the
            // XAML gives it.
            if (App.loginViewModel != null)
                fingerprintLabel.Text = App.loginViewModel.sshFingerPrint;

            // Any plan code not matched here, including null, shows the 200MB / Month default.
            if (App.isPurchasedComplete == "one_g")
                planLabel.Text = "1GB / Month";
            else if (App.isPurchasedComplete == "onet_sixm")
                planLabel.Text = "1GB / 6Months";
            else if (App.isPurchasedComplete == "five_m")
                planLabel.Text = "5GB / Month";
            else if (App.isPurchasedComplete == "fivet_sixm")
                planLabel.Text = "5GB / 6Months";
            else if (App.isPurchasedComplete == "tent_sixm")
                planLabel.Text = "10GB / 6Months";
            else
                planLabel.Text = "200MB / Month";
        }
        #endregion

        #region Views

        /// <summary>
        /// Navigates to the FAQ page.
        /// </summary>
        private void OnFaqClicked(object sender, EventArgs e)
        {
            // PushAsync is not awaited, so the handler returns before the topic page appears; the
            // string is the topic key that WebPages receives.
            Navigation.PushAsync(new SettingsPages.WebPages("topic_faq"));
        }

        /// <summary>
        /// Navigates to the Knowledge page.
        /// </summary>
        private void OnKnowledgeClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.WebPages("topic_knowledge"));
        }

        /// <summary>
        /// Navigates to the Documentation page.
        /// </summary>
        private void OnDocuClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.WebPages("topic_tos"));
        }

        /// <summary>
        /// Search the store
        /// </summary>
        private void OnRateClicked(object sender, EventArgs e)
        {
            try
            {
                string package = "";

                // The identifier is picked per platform because each store addresses the app
                // differently.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    package = "1585919683";
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    package = "com.SymeviaVPN.SymeviaPRo";
                }

                // On platforms the plugin does not support, the tap does nothing, and any
                // exception from the plugin is discarded by the catch below.
                if (Plugin.StoreReview.CrossStoreReview.IsSupported)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(package);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Search the store
        /// </summary>
        private async void OnRateInStoreClicked(object sender, EventArgs e)
        {
            string package = "";

            if (Device.RuntimePlatform == Device.iOS)
            {
                package = "1585919683";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                package = "com.SymeviaVPN.SymeviaPRo";
            }
            // Unlike OnRateClicked, this opens the store listing rather than the review page, and
            // it has no surrounding try/catch.
            if (Plugin.StoreReview.CrossStoreReview.IsSupported)
            {
                Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing(package);
            }
        }

        /// <summary>
        /// Opens the store listing.
        /// </summary>
        private async void OnStoreListingClicked(object sender, EventArgs e)
        {
            string package = "";

            if (Device.RuntimePlatform == Device.iOS)
            {
                package = "1585919683";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                package = "com.SymeviaVPN.SymeviaPRo";
            }
            // Does the same as OnRateInStoreClicked: it opens the store listing for the platform's
            // identifier.
            if (Plugin.StoreReview.CrossStoreReview.IsSupported)
            {
                Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing(package);
            }
        }

        /// <summary>
        /// Submit email with log info.
        /// </summary>
        private async void OnReportProblemSelected(object sender, EventArgs e)
        {
            var recipients = new List<string>();
            recipients.Add("feedback@support.example");

            // For example, with version 2.1 and plan code "five_m" the body becomes "Ver. 2.1
            // (5GB/Month) send feedbacks as below: " followed by a line break; any unmatched code
            // falls back to the 200MB label, as in the constructor.
            string body = "Ver. " + VersionTracking.CurrentVersion;
            if (App.isPurchasedComplete == "one_g")
                body += " (1GB/Month)";
            else if (App.isPurchasedComplete == "onet_sixm")
                body += " (1GB/6Months)";
            else if (App.isPurchasedComplete == "five_m")
                body += " (5GB/Month)";
            else if (App.isPurchasedComplete == "fivet_sixm")
                body += " (5GB/6Months)";
            else if (App.isPurchasedComplete == "tent_sixm")
                body += " (10GB/6Months)";
            else
                body += " (200MB/Month)";

            // The trailing CRLF starts a new line, so the user's own text sits below the version
            // and plan line.
            body += " send feedbacks as below: \r\n";

            await SendEmail("Symevia Feedback", body, recipients);
        }

        /// <summary>
        /// Builds one message and hands it to the platform composer; every exception is caught, so
        /// the method always completes normally and the caller cannot tell whether a composer
        /// opened.
        /// </summary>
        public async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
            }
            catch (Exception ex)
            {
                // Some other exception occurred
            }
        }

        /// <summary>
        /// Navigates to the Topic 1 page.
        /// </summary>
        private void OnTopic1Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.WebPages("topic_1"));
        }

        /// <summary>
        /// Navigates to the Topic 2 page.
        /// </summary>
        private void OnTopic2Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.WebPages("topic_2"));
        }

        /// <summary>
        /// Navigates back to the parent page.
        /// </summary>
        private void OnBackSelected(object sender, EventArgs e)
        {
            // Closes the page through the modal stack, while the other handlers push onto the
            // navigation stack.
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Each purchase handler pushes a distinct page under SettingsPages; the handler names do
        /// not match the page types, so check the XAML bindings before renaming either.
        /// </summary>
        private void OnPurchase5G_1M_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.FiveTOneM());
        }
        private void OnPurchaseS7_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.OneTSixM());
        }

        private void OnPurchaseNote8_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.FiveTSixM());
        }

        private void OnPurchaseGalaxyS9_Clicked(object sender, EventArgs e)
        {
            // This handler pushes the general purchase settings page rather than a single-plan
            // page.
            Navigation.PushAsync(new SettingsPages.PurchaseSettingsPage());
        }

        private void Five20T_6M_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPages.TwentyTSixM());
        }
        #endregion

    }
}
