/*
 * Content page with compiled XAML whose title comes from the shared login view model's Target.
 */
using System.Runtime.CompilerServices;
using System.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyPage : ContentPage
    {
        public EmptyPage()
        {
            InitializeComponent();
            // Throws if App.loginViewModel is still null when this page is constructed.
            Title = App.loginViewModel.Target;
        }
    }
}
