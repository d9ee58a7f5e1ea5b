/*
 * Shows a list of hot fixes held in a view model and pushes a detail page for the tapped item. The
 * selection is cleared each time the page reappears, so the same row can open again.
 */
using quarovik.Models;
using HotFixInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// ReSharper disable RedundantNameQualifier
namespace quarovik.Views
{
    /// <summary>
    /// パッチ一覧
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotFixPage : ContentPage
    {
        private HotFixViewModel _viewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HotFixPage(string category)
        {
            InitializeComponent();
            base.Title = App.loginViewModel.Target;
            _viewModel = new HotFixViewModel();
            // The list is loaded before BindingContext is set, so bindings read the filled list
            // when they attach.
            _viewModel.InfoModels = _viewModel.LoadHotFixes();
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, "戻る");
        }

        /// <summary>
        /// 画面描画時のイベント
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resetting the selection raises ItemSelected with null, which the handler ignores.
            _listViewPatches.SelectedItem = null;
        }

        /// <summary>
        /// リストの項目タップ時のイベント
        /// </summary>
        private void _listViewPatches_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            // The cast requires each list item to be a HotFixModel.
            HotFixModel hotFix = (HotFixModel)e.SelectedItem;
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new HotFixDetailPage(hotFix));
        }
    }
}
