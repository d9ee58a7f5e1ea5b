namespace quarovik.ViewModels
{
    /// <summary>
    /// Names what the event log queries run against: the current target, empty when there is none.
    /// </summary>
    public class ProductsViewModel
    {
        public string productNumberPro
        {
            get { return App.loginViewModel?.Target ?? ""; }
        }
    }
}
