/*
 * Shows menu items that a view model loads at construction, and on each appearance clears the list
 * selection and labels the login line as a wallet address or user, based on the app-wide login
 * state.
 */
using MainMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        MainMenuViewModel viewModel;

        /// <summary>
        /// The as-cast yields null when the main page is not a MainPage.
        /// </summary>
        MainPage RootPage { get => Application.Current.MainPage as MainPage; }

        public MenuPage()
        {
            InitializeComponent();

            viewModel = new MainMenuViewModel();
            viewModel.LoadMenuItems();
            BindingContext = viewModel;
            LstMenuItem.ItemsSource = viewModel.MenuItems;

            NavigationPage.SetBackButtonTitle(this, "Back");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LstMenuItem.IsVisible = true;
            LstMenuItem.SelectedItem = null;

            if(App.loginViewModel.isWMI)
            {
                lblLogin.Text = "Wallet Address: ";
            }
            else
            {
                lblLogin.Text = "User: ";
            }

            // Appending is safe because Text was reassigned just above, so repeated appearances
            // never stack names.
            lblLogin.Text += App.loginViewModel.displayUserName;
            
        }
    }
}
