// Stand-in for the phone: plays Android for the app's head (starts its MainLauncher activity, owns the main thread,
// counts requests in flight) and shows the screen on top as text, acting on it as a user's touch, key or notification.
using System;
using System.Collections;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace Device
{
    /// <summary>
    /// The phone as an API: Launch, Render, the commands, the transcript of [device] lines. Every command acts on the
    /// main thread, waits until the app is idle (no main-thread work, no request in flight, a short quiet spell) and
    /// answers the screen. Numbers refer to the last rendered screen.
    /// </summary>
    public sealed class Phone
    {
        static readonly List<string> deviceLines = new List<string>();
        static int inFlight;

        readonly Looper looper = Looper.MainLooper;
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly ConditionalWeakTable<VisualElement, object> renderers = new ConditionalWeakTable<VisualElement, object>();
        readonly ConditionalWeakTable<object, Dictionary<object, View>> itemViews = new ConditionalWeakTable<object, Dictionary<object, View>>();
        readonly HashSet<Page> rendered = new HashSet<Page>();
        readonly int firstLine;
        Type launcher;
        Thread thread;
        volatile bool busy, stopping;
        Page shownPage;
        PopupPage shownPopup;
        Screen screen;
        int rendererCount;
        volatile int changes;

        static Phone()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpObserver());
            ThreadPool.GetMinThreads(out var workers, out var ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 32), ports);
            Console.SetOut(new Tee(Console.Out));
        }

        public Phone()
        {
            lock (deviceLines)
            {
                firstLine = deviceLines.Count;
            }
        }

        public int SettleMs { get; set; } = 250;

        public int TimeoutMs { get; set; } = 30000;

        /// <summary>The MainLauncher activity the phone starts.</summary>
        public Type Launcher => launcher;

        /// <summary>True once the app closed (its last activity finished) or crashed.</summary>
        public bool Closed { get; private set; }

        /// <summary>Type names of the pages that came on top, in order.</summary>
        public List<string> Pages { get; } = new List<string>();

        /// <summary>Counts the changes of what is on top (page, popup, dialog), also those the app makes by itself.</summary>
        public int Changes => changes;

        /// <summary>Raised on the main thread with a screen the app left before it was ever rendered.</summary>
        public event Action<string> Passed;

        /// <summary>The [device] lines written since this phone started.</summary>
        public IReadOnlyList<string> Transcript
        {
            get
            {
                lock (deviceLines)
                {
                    return deviceLines.Skip(firstLine).ToList();
                }
            }
        }

        /// <summary>Starts the app as the launcher does and answers its first idle screen.</summary>
        public string Launch()
        {
            launcher = FindLauncher();
            using (var ready = new ManualResetEventSlim())
            {
                thread = new Thread(() => MainLoop(ready)) { IsBackground = true, Name = "main" };
                thread.Start();
                ready.Wait();
            }
            Activity.AppFinished += OnAppFinished;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) =>
                Show(new Dialog("alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }.Where(o => o != null).ToList(),
                    o => a.SetResult(o != null && o == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) =>
                Show(new Dialog("action sheet", a.Title, null, (a.Buttons ?? new string[0]).Concat(new[] { a.Destruction, a.Cancel }).Where(o => o != null).ToList(),
                    o => a.SetResult(o ?? a.Cancel))));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) =>
                Show(new Dialog("prompt", a.Title, a.Message + (a.Placeholder != null ? $" [{a.Placeholder}]" : ""), new List<string>(), a.SetResult, a.Cancel)));
            return Act(() => Activity.Launch(launcher, new Intent(Android.App.Application.Context, launcher)));
        }

        public string Render()
        {
            if (Closed)
            {
                return "(app closed)";
            }
            Invoke(() =>
            {
                screen = new Screen(this, true);
                try
                {
                    screen.Build(CurrentPage(), CurrentPopup(), dialogs.FirstOrDefault());
                }
                catch (Exception e)
                {
                    throw new DeviceException($"the device could not show the screen: {e}");
                }
            });
            return screen.Text;
        }

        /// <summary>Waits until the screen shows the text (the app may get there by itself, after a delay or a timer).</summary>
        public string WaitFor(string text)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                WaitIdle();
                var shown = Render();
                if (shown.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || Closed)
                {
                    return shown;
                }
                if (clock.ElapsedMilliseconds > TimeoutMs)
                {
                    throw new DeviceException($"the screen never showed \"{text}\":\n{shown}");
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>The number of the first actionable element whose text is, else contains, the given text.</summary>
        public int Find(string text)
        {
            Render();
            bool Shows(Target t, bool images) => (images ? t.Text : Regex.Replace(t.Text, @"image: \S+", "")).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            var target = screen.Targets.FirstOrDefault(t => string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? screen.Targets.Where(t => Shows(t, false)).OrderBy(t => t.Text.Length).FirstOrDefault()
                ?? screen.Targets.FirstOrDefault(t => Shows(t, true));
            return target?.Number ?? throw new DeviceException($"nothing to act on shows \"{text}\"");
        }

        public string Tap(string text) => Tap(Find(text));

        public string Tap(int number) => Act(() =>
        {
            var target = At(number);
            switch (target.Element)
            {
                case Button button:
                    // A real touch on an Android button also raises Pressed and Released, but here
                    // only Clicked is sent, so handlers or triggers on Pressed and Released never
                    // run from this command.
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    break;
                case RadioButton radio:
                    radio.IsChecked = true;
                    break;
                case PopupPage popup:
                    _ = popup.SendBackgroundClick();
                    break;
                case ListView list:
                    list.NotifyRowTapped(list.TemplatedItems.IndexOf((Cell)target.Item), (Cell)target.Item);
                    break;
                case SelectableItemsView items when target.Kind == "item":
                    if (items.SelectionMode == SelectionMode.Multiple)
                    {
                        if (!items.SelectedItems.Remove(target.Item))
                        {
                            items.SelectedItems.Add(target.Item);
                        }
                    }
                    else
                    {
                        items.SelectedItem = target.Item;
                    }
                    break;
                case View view when target.Kind == "tap":
                    // Each TapGestureRecognizer on the view fires once, whatever its
                    // NumberOfTapsRequired, so a recognizer that waits for a double tap on a
                    // device fires on a single tap here.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        tap.SendTapped(view);
                    }
                    break;
                default:
                    throw new DeviceException($"{number} is the {target.Kind}: use {target.Use} {number}");
            }
        });

        public string Type(int number, string text) => Act(() =>
        {
            switch (At(number).Element)
            {
                case Entry entry:
                    // The text is set in one assignment, so TextChanged is raised once with the
                    // whole text rather than once per keystroke as typing on a device does.
                    // Completed is always raised, as if the user pressed the return key.
                    entry.Text = text;
                    entry.SendCompleted();
                    break;
                case Editor editor:
                    editor.Text = text;
                    editor.SendCompleted();
                    break;
                case SearchBar search:
                    search.Text = text;
                    search.OnSearchButtonPressed();
                    break;
                case TimePicker time:
                    time.Time = TimeSpan.ParseExact(text, "hh\\:mm", CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new DeviceException($"{number} takes no text");
            }
        });

        public string Pick(int number, string item) => Act(() =>
        {
            var picker = At(number).Element as Picker ?? throw new DeviceException($"{number} is not a picker");
            var index = picker.Items.IndexOf(item);
            if (index < 0)
            {
                index = picker.Items.ToList().FindIndex(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase));
            }
            picker.SelectedIndex = index >= 0 ? index : throw new DeviceException($"no item \"{item}\" in {number}: {string.Join(" | ", picker.Items)}");
        });

        public string Date(int number, string date) => Act(() =>
        {
            var picker = At(number).Element as DatePicker ?? throw new DeviceException($"{number} is not a date picker");
            var value = DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            picker.Date = value >= picker.MinimumDate && value <= picker.MaximumDate
                ? value : throw new DeviceException($"{date} is outside {picker.MinimumDate:yyyy-MM-dd}..{picker.MaximumDate:yyyy-MM-dd}");
        });

        /// <summary>A link followed inside a web view: its renderer's WebViewClient decides, else the view loads it.</summary>
        public string Link(int number, string url) => Act(() =>
        {
            var view = At(number).Element as Xamarin.Forms.WebView ?? throw new DeviceException($"{number} is not a web view");
            if (NativeWebView(view) is Android.Webkit.WebView web)
            {
                if (!web.WebViewClient.ShouldOverrideUrlLoading(web, new Request(url)))
                {
                    web.LoadUrl(url);
                }
                return;
            }
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            view.SendNavigating(args);
            if (!args.Cancel)
            {
                view.Source = url;
            }
        });

        /// <summary>Scrolls a list to its end, where its RemainingItemsThreshold asks for more items.</summary>
        public string Scroll(int number) => Act(() =>
        {
            var list = At(number).Element as ItemsView ?? throw new DeviceException($"{number} is not a list");
            if (list.RemainingItemsThreshold >= 0)
            {
                // A device raises this when the user scrolls to within RemainingItemsThreshold
                // items of the end. Here it is raised once per command without moving through the
                // items, so the item count and the threshold value do not matter, as long as the
                // threshold is not negative.
                list.SendRemainingItemsThresholdReached();
            }
        });

        /// <summary>The hardware back key: a dialog is cancelled, else the popup, the page, the modal stack or the activity.</summary>
        public string Back() => Act(() =>
        {
            if (dialogs.Count > 0)
            {
                Answer(dialogs[0], null);
                return;
            }
            if (CurrentPopup() is PopupPage popup)
            {
                if (!popup.SendBackButtonPressed())
                {
                    PopupNavigation.Instance.RemovePageAsync(popup);
                }
                return;
            }
            var page = CurrentPage();
            if (page == null || page.SendBackButtonPressed())
            {
                return;
            }
            var main = Application.Current.MainPage;
            if (main.Navigation.ModalStack.Count > 0)
            {
                main.Navigation.PopModalAsync();
            }
            else if (main is NavigationPage navigation && navigation.Navigation.NavigationStack.Count > 1)
            {
                navigation.PopAsync();
            }
            else
            {
                Activity.Current?.Finish();
            }
        });

        /// <summary>Answers the dialog shown: one of its buttons (or its number), or a prompt's text.</summary>
        public string Answer(string text) => Act(() =>
        {
            var dialog = dialogs.FirstOrDefault() ?? throw new DeviceException("no dialog is shown");
            if (dialog.Kind == "prompt")
            {
                Answer(dialog, string.Equals(text, dialog.Cancel, StringComparison.OrdinalIgnoreCase) ? null : text);
                return;
            }
            var option = dialog.Options.FirstOrDefault(o => string.Equals(o, text, StringComparison.OrdinalIgnoreCase))
                ?? (int.TryParse(text, out var n) && n >= 1 && n <= dialog.Options.Count ? dialog.Options[n - 1] : null);
            Answer(dialog, option ?? throw new DeviceException($"answer one of: {string.Join(" | ", dialog.Options)}"));
        });

        /// <summary>The app goes to the background and comes back.</summary>
        public string Resume() => Act(() =>
        {
            // Only the Forms application events are raised, back to back. A device would pause and
            // stop the activity and later restart it, and the activity's own lifecycle methods are
            // not called here.
            Application.Current.SendSleep();
            Application.Current.SendResume();
        });

        /// <summary>The user taps a push notification: the launcher activity starts with the notification's intent.</summary>
        public string Push(string id) => Act(() =>
            Activity.Launch(launcher, new Intent(Android.App.Application.Context, launcher).PutExtra("google.message_id", id)));

        /// <summary>The user closes the app; the phone lets go of the app's static state so it can start again.</summary>
        public void Quit()
        {
            if (!Closed && thread != null)
            {
                Act(() =>
                {
                    PopupNavigation.Instance.PopAllAsync(false);
                    Activity.Current?.FinishAffinity();
                });
            }
            Stop();
        }

        /// <summary>Runs one console command and answers what to print.</summary>
        public string Execute(string line)
        {
            var parts = (line ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var command = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            var rest = string.Join(" ", parts.Skip(1));
            int Number() => parts.Length > 1 && int.TryParse(parts[1], out var n) ? n : throw new DeviceException($"usage: {command} N ...");
            string Arg() => parts.Length > 2 ? parts[2] : throw new DeviceException($"usage: {command} N <text>");
            try
            {
                switch (command)
                {
                    case "":
                        return Render();
                    case "tap":
                        return int.TryParse(rest, out var n) ? Tap(n) : Tap(rest);
                    case "type":
                        return Type(Number(), Arg());
                    case "pick":
                        return Pick(Number(), Arg());
                    case "date":
                        return Date(Number(), Arg());
                    case "link":
                        return Link(Number(), Arg());
                    case "scroll":
                        return Scroll(Number());
                    case "back":
                        return Back();
                    case "answer":
                        return Answer(rest);
                    case "resume":
                        return Resume();
                    case "push":
                        return Push(rest);
                    case "quit":
                        Quit();
                        return null;
                    default:
                        return "commands: tap N|text, type N text, pick N item, date N yyyy-MM-dd, link N url, scroll N, back, answer text, resume, push id, quit";
                }
            }
            catch (DeviceException e)
            {
                return e.Message;
            }
        }

        string Act(Action action)
        {
            if (Closed)
            {
                throw new DeviceException("the app is closed");
            }
            Invoke(action);
            var idle = WaitIdle();
            var text = Render();
            return idle ? text : "(the app is still busy)\n" + text;
        }

        /// <summary>Waits for the quiet spell; renders (creating renderers of what shows) and waits again while that wakes the app.</summary>
        public bool WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            for (var rounds = 0; rounds < 5; rounds++)
            {
                var quiet = clock.ElapsedMilliseconds;
                while (!Closed && clock.ElapsedMilliseconds - quiet < SettleMs)
                {
                    if (clock.ElapsedMilliseconds > TimeoutMs)
                    {
                        return false;
                    }
                    if (busy || looper.QueueLength > 0 || Volatile.Read(ref inFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                    {
                        quiet = clock.ElapsedMilliseconds;
                    }
                    Thread.Sleep(10);
                }
                var before = rendererCount;
                Render();
                if (Closed || rendererCount == before)
                {
                    return true;
                }
            }
            return true;
        }

        void Invoke(Action action)
        {
            if (looper.IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (DeviceException e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                if (!done.Wait(TimeoutMs))
                {
                    throw new DeviceException("the app is not responding");
                }
            }
            if (error != null)
            {
                throw error;
            }
        }

        void MainLoop(ManualResetEventSlim ready)
        {
            looper.Prepare();
            ready.Set();
            while (!stopping)
            {
                var ran = false;
                busy = true;
                try
                {
                    ran = looper.RunPending();
                    Track();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[device] app crashed: {e}");
                    Closed = true;
                    stopping = true;
                }
                busy = false;
                if (!ran)
                {
                    Thread.Sleep(2);
                }
            }
        }

        /// <summary>What the platform does when the top page changes: the old one disappears, the new one appears.</summary>
        void Track()
        {
            var page = CurrentPage();
            var popup = CurrentPopup();
            if (page == shownPage && popup == shownPopup)
            {
                return;
            }
            if (Passed != null && shownPage != null && !rendered.Contains(shownPopup ?? shownPage))
            {
                var left = new Screen(this, false);
                rendered.Add(shownPopup ?? shownPage);
                try
                {
                    left.Build(shownPage, shownPopup, null);
                    Passed(left.Text);
                }
                catch (Exception e)
                {
                    Passed($"(the device could not show the screen left: {e.Message})");
                }
            }
            changes++;
            if (page != shownPage)
            {
                shownPage?.SendDisappearing();
                shownPage = page;
                if (page != null)
                {
                    Pages.Add(page.GetType().Name);
                    page.IsPlatformEnabled = true;
                    // Appearing and Disappearing go straight to the innermost page. The
                    // NavigationPage, TabbedPage or FlyoutPage above that page gets neither event,
                    // whereas on a device they go to the root page, and each container passes them
                    // on to its current page.
                    page.SendAppearing();
                }
            }
            if (popup != null)
            {
                popup.IsPlatformEnabled = true;
            }
            shownPopup = popup;
        }

        void OnAppFinished(object sender, EventArgs e)
        {
            Console.WriteLine("[device] app closed");
            Closed = true;
            stopping = true;
        }

        void Stop()
        {
            stopping = true;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(TimeoutMs);
            }
            Activity.AppFinished -= OnAppFinished;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            Application.ClearCurrent();
            Closed = true;
        }

        void Show(Dialog dialog)
        {
            dialogs.Add(dialog);
            changes++;
        }

        void Answer(Dialog dialog, string option)
        {
            dialogs.Remove(dialog);
            dialog.Answer(option);
        }

        Target At(int number) =>
            (screen ?? throw new DeviceException("nothing rendered yet")).Targets.FirstOrDefault(t => t.Number == number)
            ?? throw new DeviceException($"no element {number} on the screen");

        static Page CurrentPage()
        {
            var page = Application.Current?.MainPage;
            if (page == null)
            {
                return null;
            }
            page = page.Navigation.ModalStack.LastOrDefault() ?? page;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation when navigation.CurrentPage != null:
                        page = navigation.CurrentPage;
                        break;
                    case TabbedPage tabs when tabs.CurrentPage != null:
                        page = tabs.CurrentPage;
                        break;
                    case FlyoutPage flyout when flyout.Detail != null:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        if (page == flyout.Flyout)
                        {
                            return page;
                        }
                        break;
                    default:
                        return page;
                }
            }
        }

        static PopupPage CurrentPopup() => PopupNavigation.Instance.PopupStack.LastOrDefault();

        static Type FindLauncher()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    var assembly = Assembly.Load(name);
                    if (assembly.GetReferencedAssemblies().Any(r => r.Name == "Xamarin.Forms.Core" || r.Name == "Mono.Android"))
                    {
                        var type = Types(assembly).FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                        if (type != null)
                        {
                            return type;
                        }
                    }
                }
                catch (Exception e) when (e is BadImageFormatException || e is IOException)
                {
                }
            }
            throw new InvalidOperationException("no [Activity(MainLauncher = true)] in the app");
        }

        static IEnumerable<System.Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>The renderer the platform would create for the element, made once and handed the element.</summary>
        object Renderer(VisualElement element, bool create)
        {
            if (renderers.TryGetValue(element, out var renderer) || !create)
            {
                return renderer;
            }
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type) || element is View && element.Effects.Count > 0)
            {
                try
                {
                    renderer = Platform.CreateRendererWithContext(element, (Context)Activity.Current ?? Android.App.Application.Context);
                }
                catch (Exception e)
                {
                    renderer = (e as TargetInvocationException)?.InnerException ?? e;
                }
                rendererCount++;
            }
            renderers.Add(element, renderer);
            return renderer;
        }

        Android.Webkit.WebView NativeWebView(VisualElement element) => NativeView<Android.Webkit.WebView>(element);

        /// <summary>The native control of the element's renderer, where it has one of that type.</summary>
        T NativeView<T>(VisualElement element) where T : Android.Views.View
        {
            var renderer = Renderer(element, false);
            return renderer?.GetType().GetProperty("Control")?.GetValue(renderer) as T;
        }

        /// <summary>The view an items view shows for an item: its template's content with the item as binding context.</summary>
        View ItemView(ItemsView list, object item, DataTemplate template)
        {
            var views = itemViews.GetValue(list, l => Watch((ItemsView)l));
            if (item == null)
            {
                return null;
            }
            if (views.TryGetValue(item, out var view))
            {
                return view;
            }
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, list);
            }
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View ?? item as View;
            if (view != null && view != item)
            {
                view.BindingContext = item;
            }
            if (view != null && view.Parent == null)
            {
                list.AddLogicalChild(view);
            }
            return views[item] = view;
        }

        /// <summary>A list's item views, dropped where a platform list rebinds: a new source or template, items removed from the source.</summary>
        static Dictionary<object, View> Watch(ItemsView list)
        {
            var views = new Dictionary<object, View>();
            System.Collections.Specialized.INotifyCollectionChanged source = null;
            void Drop(IEnumerable<object> items)
            {
                foreach (var item in items.Where(views.ContainsKey).ToList())
                {
                    list.RemoveLogicalChild(views[item]);
                    views.Remove(item);
                }
            }
            void Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
                Drop(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset ? views.Keys : e.OldItems?.Cast<object>() ?? Enumerable.Empty<object>());
            void Hook()
            {
                if (source != null)
                {
                    source.CollectionChanged -= Changed;
                }
                source = list.ItemsSource as System.Collections.Specialized.INotifyCollectionChanged;
                if (source != null)
                {
                    source.CollectionChanged += Changed;
                }
            }
            Hook();
            list.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ItemsView.ItemsSource))
                {
                    Hook();
                }
                if (e.PropertyName == nameof(ItemsView.ItemsSource) || e.PropertyName == nameof(ItemsView.ItemTemplate))
                {
                    Drop(views.Keys);
                }
            };
            return views;
        }

        static string Html(string html) =>
            WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, @"<(br|/p|/div|/li|/h\d)[^>]*>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));

        /// <summary>An image in a text view as the phone shows it: its source and, where it holds a picture, the size it is drawn at.</summary>
        static string Image(Android.Text.Style.ImageSpan span)
        {
            var bounds = span.Drawable?.Bounds;
            return $"[image: {span.Source} " + (span.Drawable?.Current is Android.Graphics.Drawables.BitmapDrawable
                ? $"{bounds.Right - bounds.Left}x{bounds.Bottom - bounds.Top}]" : "(blank)]");
        }

        static string OneLine(string text) => Regex.Replace(text ?? "", @"\s*\n\s*", " / ").Trim();

        static string Source(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return null;
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return $"glyph {font.Glyph}";
                default:
                    return source.GetType().GetProperty("File")?.GetValue(source)?.ToString()
                        ?? source.GetType().GetProperty("Uri")?.GetValue(source)?.ToString() ?? source.GetType().Name;
            }
        }

        static string Describe(object data, int depth)
        {
            if (data == null || data is string || data.GetType().IsPrimitive || data is Color || depth > 4)
            {
                return Convert.ToString(data, CultureInfo.InvariantCulture);
            }
            if (data is IEnumerable list)
            {
                return "[" + string.Join(", ", list.Cast<object>().Select(o => Describe(o, depth + 1))) + "]";
            }
            var parts = data.GetType().GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive
                    || typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && !p.PropertyType.GetInterfaces().Concat(new[] { p.PropertyType }).Any(i => i.IsGenericType && i.GetGenericArguments()[0] == typeof(Color))))
                .Where(p => depth < 3 || !typeof(IEnumerable).IsAssignableFrom(p.PropertyType) || p.PropertyType == typeof(string))
                .Select(p => (p.Name, Value: p.GetValue(data)))
                .Where(p => p.Value != null && !(p.Value is bool) && !(p.Value is string s && s.Length == 0))
                .Select(p => $"{p.Name}={Describe(p.Value, depth + 1)}");
            return "{" + string.Join(" ", parts) + "}";
        }

        /// <summary>The text of one screen and the elements on it the user can act on.</summary>
        sealed class Screen
        {
            readonly Phone phone;
            readonly bool create;
            readonly StringBuilder text = new StringBuilder();

            public Screen(Phone phone, bool create)
            {
                this.phone = phone;
                this.create = create;
            }

            public List<Target> Targets { get; } = new List<Target>();

            public string Text => text.ToString().TrimEnd();

            public void Build(Page page, PopupPage popup, Dialog dialog)
            {
                if (page == null)
                {
                    text.AppendLine("(no page)");
                    return;
                }
                if (create)
                {
                    phone.rendered.Add(popup ?? (Page)page);
                }
                var orientation = Activity.Current?.RequestedOrientation ?? Android.Content.PM.ScreenOrientation.Unspecified;
                text.AppendLine($"== {Title(page)} ==" + (orientation != Android.Content.PM.ScreenOrientation.Unspecified
                    ? $" ({Regex.Replace(orientation.ToString(), "(?<=.)([A-Z])", " $1").ToLowerInvariant()})" : ""));
                if (popup != null)
                {
                    text.AppendLine($"-- popup {Title(popup)} --");
                    Walk(popup, 0);
                    Add(popup, "outside", "tap", 0, "(outside the popup)");
                }
                else
                {
                    Walk(page, 0);
                }
                if (dialog != null)
                {
                    text.AppendLine($"-- {dialog.Kind}: {dialog.Title} --");
                    if (!string.IsNullOrEmpty(dialog.Message))
                    {
                        text.AppendLine(OneLine(dialog.Message));
                    }
                    text.AppendLine(dialog.Kind == "prompt" ? $"(answer text, or {dialog.Cancel})" : $"(answer: {string.Join(" | ", dialog.Options)})");
                }
            }

            static string Title(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : $"{page.GetType().Name}: {page.Title}";

            /// <summary>The text written since start; a single line is joined to the line before it.</summary>
            string Merge(int start)
            {
                var added = text.ToString(start, text.Length - start);
                if (added.Trim().Length > 0 && added.TrimEnd().IndexOf('\n') < 0)
                {
                    text.Length = start - Environment.NewLine.Length;
                    text.Append(' ').AppendLine(added.Trim());
                }
                return OneLine(added.Trim());
            }

            void Line(int depth, string line) => text.Append(' ', depth * 2).AppendLine(line);

            Target Add(Element element, string kind, string use, int depth, string line, object item = null)
            {
                var target = new Target { Number = Targets.Count + 1, Element = element, Kind = kind, Use = use, Item = item, Text = OneLine(line) };
                Targets.Add(target);
                Line(depth, $"[{target.Number}] {line}");
                return target;
            }

            void Walk(Element element, int depth)
            {
                if (element is VisualElement visual)
                {
                    if (!visual.IsVisible)
                    {
                        return;
                    }
                    if (phone.Renderer(visual, create) is Exception failed)
                    {
                        Line(depth, $"(renderer of {element.GetType().Name} failed: {failed.Message})");
                    }
                }
                var view = element as View;
                var enabled = view?.IsEnabled != false;
                var tappable = enabled && view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
                void Leaf(string kind, string use, string line)
                {
                    if (enabled && kind != null)
                    {
                        Add(element, kind, use, depth, line);
                    }
                    else if (tappable)
                    {
                        Add(element, "tap", "tap", depth, line);
                    }
                    else
                    {
                        Line(depth, enabled || kind == null ? line : line + " (disabled)");
                    }
                }
                switch (element)
                {
                    case Label label:
                        var value = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                        if (phone.NativeView<Android.Widget.TextView>(label)?.TextFormatted is Android.Text.SpannableStringBuilder shown)
                        {
                            var images = shown.Images.GetEnumerator();
                            value = Regex.Replace(shown.ToString().Trim(), "\uFFFC", m => images.MoveNext() ? Image(images.Current) : "");
                        }
                        else if (label.TextType == TextType.Html || Regex.IsMatch(value ?? "", @"<(/?[a-z]+[^>]*|br\s*/?)>", RegexOptions.IgnoreCase))
                        {
                            value = Html(value ?? "");
                        }
                        if (!string.IsNullOrWhiteSpace(value) || tappable)
                        {
                            Leaf(null, null, OneLine(value));
                        }
                        return;
                    case Button button:
                        Leaf("button", "tap", $"button \"{button.Text}\"" + (button.ImageSource != null ? $" ({Source(button.ImageSource)})" : ""));
                        return;
                    case ImageButton imageButton:
                        Leaf("button", "tap", $"button ({Source(imageButton.Source)})");
                        return;
                    case Entry entry:
                        Leaf("entry", "type", $"entry \"{entry.Placeholder}\": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text));
                        return;
                    case Editor editor:
                        Leaf("editor", "type", $"editor \"{editor.Placeholder}\": {OneLine(editor.Text)}");
                        return;
                    case SearchBar search:
                        Leaf("search", "type", $"search \"{search.Placeholder}\": {search.Text}");
                        return;
                    case Switch toggle:
                        Leaf("switch", "tap", $"switch {(toggle.IsToggled ? "on" : "off")}");
                        return;
                    case CheckBox check:
                        Leaf("check box", "tap", $"check box [{(check.IsChecked ? "x" : " ")}]");
                        return;
                    case RadioButton radio:
                        Leaf("radio button", "tap", $"radio ({(radio.IsChecked ? "o" : " ")}) {radio.Content}");
                        return;
                    case Picker picker:
                        Leaf("picker", "pick", $"picker \"{picker.Title}\": {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")} (items: {string.Join(" | ", picker.Items)})");
                        return;
                    case DatePicker date:
                        Leaf("date picker", "date", $"date: {date.Date:yyyy-MM-dd}");
                        return;
                    case TimePicker time:
                        Leaf("time picker", "type", $"time: {time.Time:hh\\:mm}");
                        return;
                    case ActivityIndicator indicator:
                        if (indicator.IsRunning)
                        {
                            Line(depth, "(busy...)");
                        }
                        return;
                    case Xamarin.Forms.WebView web:
                        Leaf("web view", "link", "web: " + Web(web));
                        return;
                    case ListView list:
                        Line(depth, $"list ({list.TemplatedItems.Count} items):");
                        foreach (var cell in list.TemplatedItems.ToList())
                        {
                            var item = Add(list, "item", "tap", depth + 1, "item:", cell);
                            var start = text.Length;
                            switch (cell)
                            {
                                case ViewCell viewCell:
                                    Walk(viewCell.View, depth + 2);
                                    break;
                                case TextCell textCell:
                                    Line(depth + 2, OneLine($"{textCell.Text} {textCell.Detail}"));
                                    break;
                            }
                            item.Text = Merge(start);
                        }
                        return;
                    case ItemsView items:
                        WalkPart((items as StructuredItemsView)?.Header, items, depth);
                        WalkItems(items, depth);
                        WalkPart((items as StructuredItemsView)?.Footer, items, depth);
                        return;
                }
                var data = element.GetType().GetProperty("ChartData")?.GetValue(element);
                if (data != null)
                {
                    Leaf(null, null, "chart: " + Describe(data, 0));
                    return;
                }
                var image = element.GetType().GetProperty("Source")?.GetValue(element) as ImageSource;
                if (image != null)
                {
                    Leaf(null, null, $"image: {Source(image)}");
                }
                var children = ((IElementController)element).LogicalChildren;
                if (tappable && image == null)
                {
                    var target = Add(element, "tap", "tap", depth, "tap:");
                    var start = text.Length;
                    foreach (var child in children.ToList())
                    {
                        Walk(child, depth + 1);
                    }
                    target.Text = Merge(start);
                    return;
                }
                foreach (var child in children.ToList())
                {
                    Walk(child, depth);
                }
            }

            void WalkPart(object part, ItemsView list, int depth)
            {
                if (part is View view)
                {
                    if (view.Parent == null)
                    {
                        list.AddLogicalChild(view);
                    }
                    Walk(view, depth + 1);
                }
            }

            void WalkItems(ItemsView list, int depth)
            {
                var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                var selectable = list as SelectableItemsView;
                var mode = selectable?.SelectionMode ?? SelectionMode.None;
                var header = $"list ({items.Count} items)" + (list.RemainingItemsThreshold >= 0 ? ", scroll for more" : "") + ":";
                if (list.RemainingItemsThreshold >= 0 && list.IsEnabled)
                {
                    Add(list, "list", "scroll", depth, header);
                }
                else
                {
                    Line(depth, header);
                }
                if (items.Count == 0)
                {
                    var empty = list.EmptyView as View ?? (list.EmptyView != null && list.EmptyViewTemplate != null ? phone.ItemView(list, list.EmptyView, list.EmptyViewTemplate) : null);
                    if (empty != null)
                    {
                        if (empty.Parent == null)
                        {
                            list.AddLogicalChild(empty);
                        }
                        Walk(empty, depth + 1);
                    }
                    else if (list.EmptyView != null)
                    {
                        Line(depth + 1, list.EmptyView.ToString());
                    }
                    return;
                }
                var views = phone.itemViews.GetValue(list, l => Watch((ItemsView)l));
                foreach (var stale in views.Keys.Where(k => !items.Contains(k) && k != list.EmptyView).ToList())
                {
                    list.RemoveLogicalChild(views[stale]);
                    views.Remove(stale);
                }
                foreach (var item in items)
                {
                    var selected = mode == SelectionMode.Multiple ? selectable.SelectedItems.Contains(item) : Equals(selectable?.SelectedItem, item);
                    var line = "item" + (selected ? " (selected)" : "") + ":";
                    var target = mode != SelectionMode.None && list.IsEnabled ? Add(list, "item", "tap", depth + 1, line, item) : null;
                    if (target == null)
                    {
                        Line(depth + 1, line);
                    }
                    var start = text.Length;
                    var view = phone.ItemView(list, item, list.ItemTemplate);
                    if (view != null)
                    {
                        Walk(view, depth + 2);
                    }
                    else
                    {
                        Line(depth + 2, item?.ToString());
                    }
                    var content = Merge(start);
                    if (target != null)
                    {
                        target.Text = content;
                    }
                }
            }

            string Web(Xamarin.Forms.WebView web)
            {
                var native = phone.NativeWebView(web);
                if (native?.LoadedData != null)
                {
                    return OneLine(Html(native.LoadedData));
                }
                if (native?.Url != null)
                {
                    var headers = native.LoadedHeaders?.Count > 0 ? " (" + string.Join(", ", native.LoadedHeaders.Select(h => $"{h.Key}: {h.Value}")) + ")" : "";
                    return native.Url + headers;
                }
                switch (web.Source)
                {
                    case UrlWebViewSource url:
                        return url.Url;
                    case HtmlWebViewSource html:
                        return OneLine(Html(html.Html ?? ""));
                    default:
                        return "(blank)";
                }
            }
        }

        sealed class Target
        {
            public int Number;
            public Element Element;
            public string Kind;
            public string Use;
            public object Item;
            public string Text;
        }

        sealed class Dialog
        {
            public Dialog(string kind, string title, string message, List<string> options, Action<string> answer, string cancel = null)
            {
                Kind = kind;
                Title = title;
                Message = message;
                Options = options;
                Answer = answer;
                Cancel = cancel;
            }

            public string Kind { get; }
            public string Title { get; }
            public string Message { get; }
            public List<string> Options { get; }
            public Action<string> Answer { get; }
            public string Cancel { get; }
        }

        sealed class Request : Java.Lang.Object, Android.Webkit.IWebResourceRequest
        {
            public Request(string url)
            {
                Url = Android.Net.Uri.Parse(url);
            }

            public Android.Net.Uri Url { get; }
        }

        /// <summary>Counts the requests in flight from System.Net.Http's diagnostic events.</summary>
        sealed class HttpObserver : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this);
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref inFlight);
                }
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref inFlight);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        /// <summary>Console output goes on to the screen; the [device] lines are kept for the transcript.</summary>
        sealed class Tee : TextWriter
        {
            readonly TextWriter inner;
            readonly StringBuilder line = new StringBuilder();

            public Tee(TextWriter inner)
            {
                this.inner = inner;
            }

            public override Encoding Encoding => inner.Encoding;

            public override void Write(char value) => Write(value.ToString());

            public override void Write(string value)
            {
                lock (line)
                {
                    inner.Write(value);
                    foreach (var c in value ?? "")
                    {
                        if (c != '\n')
                        {
                            line.Append(c);
                            continue;
                        }
                        var done = line.ToString().TrimEnd('\r');
                        line.Clear();
                        if (done.StartsWith("[device]"))
                        {
                            lock (deviceLines)
                            {
                                deviceLines.Add(done);
                            }
                        }
                    }
                }
            }

            public override void WriteLine(string value) => Write((value ?? "") + Environment.NewLine);

            public override void Flush() => inner.Flush();
        }
    }

    /// <summary>A command the screen cannot take (no such element, wrong kind, no dialog...).</summary>
    public sealed class DeviceException : Exception
    {
        public DeviceException(string message) : base(message)
        {
        }
    }
}
