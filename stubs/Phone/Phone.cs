// Stand-in for the phone: the host that starts the real quarovik.App and shows it as text.
//
//   var phone = Phone.Start(dataDir);         // fresh app start with its data folder; returns when settled
//   string screen = phone.Do("tap Login");    // one command as a user gives it; returns the screen after it
//   phone.Screen                              // the screen printed last
//   phone.Lines                               // every printed line: "loading: ...", "toast: ...", "alert ...",
//                                             // "opened web page ...", "store listing ...", "mail to ..."
//   phone.Quit();                             // the app's process ends (its connections close)
//
// Commands: tap X | type X text | check X | pick X choice | search X text | date X yyyy-MM-dd |
// time X HH:mm | back | menu | answer text | sleep | resume | quit. X names an element of the screen
// by its number, its x:Name or its text on the screen as it is then (quote a name with spaces:
// type "Enter the server" 127.0.0.1).
// A pending alert, action sheet or prompt is shown under the page until `answer` (a button's text, or
// the prompt's text) resolves it. Each command waits until the app settles: its UI queue idle, no async
// handler or loading dialog left (an open dialog waits for the user), at most SettleTimeout.
// A wrong command throws PhoneCommandException; an exception that escapes the app throws AppCrashedException.
// One phone at a time: Xamarin.Forms keeps its platform in static state. Start is a new process for the
// app: its static fields (and the package stand-ins') go back to their start values first.
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Reflection;
using Acr.UserDialogs;
using Plugin.StoreReview;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public class PhoneCommandException : Exception
    {
        public PhoneCommandException(string message) : base(message)
        {
        }
    }

    public class AppCrashedException : Exception
    {
        public AppCrashedException(Exception crash) : base("The app crashed: " + crash, crash)
        {
        }
    }

    public sealed class Phone : IDisposable
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(200);
        private static readonly TimeSpan LongQuiet = TimeSpan.FromSeconds(3);
        private static Phone current;

        private readonly UiThread ui;
        private readonly PhoneDialogs dialogs;
        private readonly TextWriter echo;
        private readonly List<string> lines = new List<string>();
        private readonly List<(string Line, Func<string, bool> Answer)> pending = new List<(string, Func<string, bool>)>();
        private List<Page> shown = new List<Page>();
        private Application app;
        private Screen screen;
        private bool off;

        private Phone(string dataDir, TextWriter echo)
        {
            this.echo = echo;
            Directory.CreateDirectory(dataDir);
            FileSystem.AppDataDirectory = dataDir;
            dialogs = new PhoneDialogs(Print);
            UserDialogs.Instance = dialogs;
            CrossStoreReview.Current = new PhoneStore(Print);
            Email.Composer = mail => Print($"mail to {string.Join(", ", mail.To ?? new List<string>())}: {mail.Subject}{Environment.NewLine}{mail.Body}");

            ui = new UiThread(UpdateShownPages);
            Device.PlatformServices = new PhonePlatform(ui, Print);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => Show(
                $"alert \"{a.Title}\": {a.Message} {Buttons(a.Accept, a.Cancel)}",
                answer => Resolve(answer, a.Accept, () => a.SetResult(true)) || Resolve(answer, a.Cancel, () => a.SetResult(false))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => Show(
                $"action sheet \"{a.Title}\": {Buttons(a.Buttons.Append(a.Destruction).Append(a.Cancel).ToArray())}",
                answer => a.Buttons.Append(a.Destruction).Append(a.Cancel).Any(b => Resolve(answer, b, () => a.SetResult(b)))));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, a) => Show(
                $"prompt \"{a.Title}\": {a.Message} {Buttons(a.Accept, a.Cancel)}",
                answer => Resolve(answer, a.Cancel, () => a.SetResult(null)) || Resolve(answer, answer, () => a.SetResult(answer))));
        }

        public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(60);

        public string Screen => screen?.Text;

        public IReadOnlyList<string> Lines
        {
            get
            {
                lock (lines)
                {
                    return lines.ToList();
                }
            }
        }

        public Exception Crash => ui.Crash;

        // Starts the app as a phone does: platform first, then `new App()`, OnStart; returns when settled.
        // beforeApp runs after the reset of static state, right before the app is created.
        public static Phone Start(string dataDir, Action beforeApp = null, TextWriter echo = null)
        {
            current?.Quit();
            ResetStatics();
            var phone = current = new Phone(dataDir, echo);
            beforeApp?.Invoke();
            phone.ui.Post(() =>
            {
                phone.app = new quarovik.App();
                phone.app.SendStart();
            });
            phone.Settle();
            phone.Draw();
            return phone;
        }

        public string Do(string command)
        {
            ThrowIfCrashed();
            var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.FirstOrDefault()?.ToLowerInvariant();
            var rest = words.Length > 1 ? words[1].Trim() : "";
            if (verb == "quit")
            {
                Quit();
                return "";
            }

            // The command names what is on the screen now, which timers or other threads may have changed.
            var action = ui.Invoke(() =>
            {
                Draw();
                return Command(verb, rest);
            });
            if (action != null)
            {
                ui.Post(action);
            }

            Settle();
            return Draw();
        }

        public void Quit()
        {
            if (off)
            {
                return;
            }

            off = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            ui.Stop();
            foreach (var field in StaticFields(typeof(quarovik.App).Assembly))
            {
                try
                {
                    (field.GetValue(null) as IDisposable)?.Dispose();
                }
                catch (Exception)
                {
                    // A connection that is already gone.
                }
            }

            if (current == this)
            {
                current = null;
            }
        }

        public void Dispose() => Quit();

        // The action a command stands for (run as the app's work), after the checks a user would see.
        private Action Command(string verb, string rest)
        {
            switch (verb)
            {
                case "tap":
                    var tapped = Find(rest, i => i.Tap != null, "to tap");
                    return tapped.Tap;
                case "type":
                    return With<InputView>(rest, "to type in", (view, text) => view.Text = text);
                case "check":
                    var box = Find(rest, i => i.Element is CheckBox || i.Element is Switch, "to check");
                    return box.Element is CheckBox check ? () => check.IsChecked = !check.IsChecked : () => ((Switch)box.Element).IsToggled ^= true;
                case "pick":
                    return With<Picker>(rest, "to pick from", (picker, text) =>
                    {
                        var index = picker.Items.ToList().FindIndex(c => string.Equals(c, text, StringComparison.OrdinalIgnoreCase));
                        return index < 0 ? throw new PhoneCommandException($"no choice \"{text}\": {string.Join(", ", picker.Items)}") : () => picker.SelectedIndex = index;
                    });
                case "search":
                    return With<SearchBar>(rest, "to search in", (bar, text) => () =>
                    {
                        bar.Text = text;
                        bar.OnSearchButtonPressed();
                    });
                case "date":
                    return With<DatePicker>(rest, "to set a date", (picker, text) => DateTime.TryParseExact(text, "yyyy-MM-dd", null, default, out var date)
                        ? () => picker.Date = date : throw new PhoneCommandException($"not a date yyyy-MM-dd: \"{text}\""));
                case "time":
                    return With<TimePicker>(rest, "to set a time", (picker, text) => TimeSpan.TryParseExact(text, @"hh\:mm", null, out var time)
                        ? () => picker.Time = time : throw new PhoneCommandException($"not a time HH:mm: \"{text}\""));
                case "back":
                    return Back;
                case "menu":
                    var flyout = Visible().Chain.OfType<FlyoutPage>().LastOrDefault() ?? throw new PhoneCommandException("no menu on this screen");
                    return () => flyout.IsPresented = true;
                case "answer":
                    lock (pending)
                    {
                        if (pending.Count == 0)
                        {
                            throw new PhoneCommandException("no alert to answer");
                        }

                        var dialog = pending[0];
                        if (!dialog.Answer(rest))
                        {
                            throw new PhoneCommandException("answer with a button of: " + dialog.Line);
                        }

                        pending.RemoveAt(0);
                        return null;
                    }

                case "sleep":
                    return app.SendSleep;
                case "resume":
                    return app.SendResume;
                default:
                    throw new PhoneCommandException($"unknown command \"{verb}\": tap, type, check, pick, search, date, time, back, menu, answer, sleep, resume, quit");
            }
        }

        private Action With<T>(string rest, string what, Action<T, string> set) => With<T>(rest, what, (view, text) => () => set(view, text));

        private Action With<T>(string rest, string what, Func<T, string, Action> act)
        {
            var quoted = rest.StartsWith('"') && rest.IndexOf('"', 1) > 0;
            var name = quoted ? rest.Substring(1, rest.IndexOf('"', 1) - 1) : rest.Split(' ')[0];
            var text = rest.Substring(quoted ? name.Length + 2 : name.Length).Trim();
            return act((T)(object)Find(name, i => i.Element is T, what).Element, text);
        }

        private Item Find(string name, Func<Item, bool> fits, string what)
        {
            name = name.Trim().Trim('"');
            var item = screen?.Items.Where(fits).Where(i => i.Rank(name) < 3).OrderBy(i => i.Rank(name)).FirstOrDefault()
                ?? throw new PhoneCommandException($"no element \"{name}\" {what} on this screen");
            return item.Enabled ? item : throw new PhoneCommandException($"\"{name}\" is disabled");
        }

        // Android's back button: the top modal page or the main page handles it, else the app leaves the screen.
        private void Back()
        {
            var modals = app.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                {
                    app.NavigationProxy.PopModalAsync();
                }
            }
            else if (!app.MainPage.SendBackButtonPressed())
            {
                Print("back: the app leaves the screen");
            }
        }

        private void Show(string line, Func<string, bool> answer)
        {
            lock (pending)
            {
                pending.Add((line, answer));
            }

            Print(line);
        }

        // Resolves the dialog when the answer is this button; the result reaches the app on its UI thread.
        private bool Resolve(string answer, string button, Action setResult)
        {
            if (button == null || !string.Equals(answer.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            ui.Post(setResult);
            return true;
        }

        private static string Buttons(params string[] buttons) => string.Join(" ", buttons.Where(b => b != null).Select(b => "[" + b + "]"));

        private void Print(string line)
        {
            lock (lines)
            {
                lines.Add(line);
            }

            echo?.WriteLine(line);
        }

        private void Settle()
        {
            var waited = Stopwatch.StartNew();
            while (ui.Crash == null && waited.Elapsed < SettleTimeout && !ui.IdleFor(LongQuiet))
            {
                bool waitingForUser;
                lock (pending)
                {
                    waitingForUser = pending.Count > 0;
                }

                if (ui.IdleFor(Quiet) && (waitingForUser || (!dialogs.LoadingShown && ui.PendingAsyncVoids == 0)))
                {
                    break;
                }

                Thread.Sleep(10);
            }

            ThrowIfCrashed();
        }

        private void ThrowIfCrashed()
        {
            if (off)
            {
                throw new PhoneCommandException("the phone is off");
            }

            if (ui.Crash != null)
            {
                throw new AppCrashedException(ui.Crash);
            }
        }

        private string Draw() => ui.Invoke(() =>
        {
            var (chain, page, menu) = Visible();
            List<string> open;
            lock (pending)
            {
                open = pending.Select(p => p.Line).ToList();
            }

            screen = PhoneHost.Screen.Draw(page, chain.Where(p => p == page || p is IPageContainer<Page> || p is FlyoutPage), menu, open);
            return screen.Text;
        });

        // The pages on screen, root first (a flyout page's menu and detail both), and the one shown on top.
        private (List<Page> Chain, Page Page, bool Menu) Visible()
        {
            var chain = new List<Page>();
            var menu = false;
            Page Add(Page page)
            {
                if (page == null)
                {
                    return null;
                }

                chain.Add(page);
                switch (page)
                {
                    case FlyoutPage flyoutPage:
                        chain.Add(flyoutPage.Flyout);
                        var detail = Add(flyoutPage.Detail);
                        menu = flyoutPage.IsPresented;
                        return menu ? flyoutPage.Flyout : detail ?? page;
                    case IPageContainer<Page> container:
                        return Add(container.CurrentPage) ?? page;
                    default:
                        return page;
                }
            }

            var modals = app?.NavigationProxy.ModalStack;
            var top = Add(modals?.Count > 0 ? modals[modals.Count - 1] : app?.MainPage);
            return (chain, top, menu);
        }

        // After each piece of work on the UI thread: pages that left the screen disappear, new ones appear.
        private void UpdateShownPages()
        {
            for (var round = 0; round < 10 && app != null; round++)
            {
                var chain = Visible().Chain;
                var gone = shown.Where(p => !chain.Contains(p)).Reverse().ToList();
                var come = chain.Where(p => !shown.Contains(p)).ToList();
                if (gone.Count == 0 && come.Count == 0)
                {
                    return;
                }

                shown = chain;
                gone.ForEach(p => p.SendDisappearing());
                foreach (var page in come)
                {
                    if (page is FlyoutPage flyoutPage)
                    {
                        flyoutPage.BackButtonPressed -= CloseMenu;
                        flyoutPage.BackButtonPressed += CloseMenu;
                    }

                    page.IsPlatformEnabled = true;
                    page.SendAppearing();
                }
            }
        }

        // Android's back button closes an open menu first.
        private static void CloseMenu(object sender, BackButtonPressedEventArgs e)
        {
            var flyoutPage = (FlyoutPage)sender;
            if (flyoutPage.IsPresented)
            {
                flyoutPage.IsPresented = false;
                e.Handled = true;
            }
        }

        private static IEnumerable<FieldInfo> StaticFields(Assembly assembly) => assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);

        // A new process: the app's and the package stand-ins' static fields get their start values again.
        private static void ResetStatics()
        {
            var assemblies = new[] { typeof(quarovik.App), typeof(UserDialogs), typeof(CrossStoreReview), typeof(Plugin.InAppBilling.CrossInAppBilling), typeof(Email) }
                .Select(t => t.Assembly).Distinct();
            foreach (var assembly in assemblies)
            {
                foreach (var field in StaticFields(assembly))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }

                // Reflection runs a type initializer only once; called through its pointer it runs again.
                foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t.TypeInitializer != null))
                {
                    unsafe
                    {
                        ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
                    }
                }
            }
        }
    }
}
