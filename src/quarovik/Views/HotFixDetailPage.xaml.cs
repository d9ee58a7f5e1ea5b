using quarovik.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotFixDetailPage : ContentPage
    {
        public HotFixDetailPage(HotFixModel infModel)
        {
            InitializeComponent();
            // Page title is the selected target computer's name, read once at construction.
            Title = App.loginViewModel.Target;
            NavigationPage.SetBackButtonTitle(this, "返回");
            
            // Each row binds Key (grey caption) and Value from the template; list items need both
            // properties or rows show blank.
            lv.ItemsSource = infModel.theModelList;
        }
    }
}
