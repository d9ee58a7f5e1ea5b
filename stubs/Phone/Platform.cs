// Stand-in for the phone: the platform's part that Xamarin.Forms and the package stand-ins ask for
// (platform services, device facts, system resources, loading dialogs and toasts, store pages).
// What a phone would show outside the app's pages becomes a printed line (Phone.Print).
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Acr.UserDialogs;
using Plugin.StoreReview;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    internal sealed class PhonePlatform : IPlatformServices
    {
        private readonly UiThread ui;
        private readonly Action<string> print;

        public PhonePlatform(UiThread ui, Action<string> print)
        {
            this.ui = ui;
            this.print = print;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        /// <summary>
        /// The theme is always Light here, where a real platform follows the phone's system
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("The phone stand-in loads nothing from the network: " + uri);

        /// <summary>
        /// This throws in this stub, while a real platform returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("The phone stand-in has no isolated storage.");

        public void OpenUriAction(Uri uri) => print("opened web page " + uri);

        // The callback runs on the UI thread after each interval for as long as it answers true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Post(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }));
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Quitting only prints a line in this stub; a real Android platform ends the activity.
        /// </summary>
        public void QuitApplication() => print("the app quit");

        /// <summary>
        /// Every view measures as a fixed 100 by 40 in this stub, whatever the view or the
        /// constraints; a real platform measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));
    }

    internal sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    // Animation frames, 60 a second on the UI thread while an animation runs.
    internal sealed class PhoneTicker : Ticker
    {
        private readonly UiThread ui;
        private Timer timer;

        public PhoneTicker(UiThread ui)
        {
            this.ui = ui;
        }

        protected override void EnableTimer() =>
            timer = new Timer(_ => ui.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Acr.UserDialogs' host part: loading dialogs and toasts as printed lines.
    internal sealed class PhoneDialogs : IUserDialogs
    {
        private readonly Action<string> print;
        private int showing;

        public PhoneDialogs(Action<string> print)
        {
            this.print = print;
        }

        public bool LoadingShown => Volatile.Read(ref showing) > 0;

        /// <summary>
        /// onCancel, cancelText and maskType are ignored in this stub; Acr.UserDialogs shows a
        /// cancel button that calls onCancel.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(this) { Title = title };
            if (show)
            {
                dialog.Show();
            }

            return dialog;
        }

        public IDisposable Toast(ToastConfig cfg)
        {
            print("toast: " + cfg.Message);
            return new ProgressDialog(this);
        }

        private sealed class ProgressDialog : IProgressDialog
        {
            private readonly PhoneDialogs owner;

            public ProgressDialog(PhoneDialogs owner)
            {
                this.owner = owner;
            }

            public string Title { get; set; }

            public bool IsShowing { get; private set; }

            public void Show()
            {
                if (!IsShowing)
                {
                    IsShowing = true;
                    Interlocked.Increment(ref owner.showing);
                    owner.print("loading: " + Title);
                }
            }

            public void Hide()
            {
                if (IsShowing)
                {
                    IsShowing = false;
                    Interlocked.Decrement(ref owner.showing);
                }
            }

            public void Dispose() => Hide();
        }
    }

    internal sealed class PhoneStore : IStoreReview
    {
        private readonly Action<string> print;

        public PhoneStore(Action<string> print)
        {
            this.print = print;
        }

        public void OpenStoreListing(string appId) => print("store listing " + appId);

        public void OpenStoreReviewPage(string appId) => print("store review page " + appId);
    }
}
