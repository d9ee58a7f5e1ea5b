// Stand-in for the Plugin.StoreReview package, which no registry here serves.
// Only the members the app calls; the host (the phone stand-in) sets Current and shows the store pages.
namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        void OpenStoreListing(string appId);
        void OpenStoreReviewPage(string appId);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; set; }

        public static bool IsSupported => Current != null;
    }
}
