/*
 * Compiled XAML page titled with the login view model's Target.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportAppHangPage : ContentPage
    {
        public ReportAppHangPage()
        {
            InitializeComponent();

            // Read once here, so later changes to Target leave the title unchanged.
            this.Title = App.loginViewModel.Target;
        }
    }
}
