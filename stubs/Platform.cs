// Stand-in for the Android platform: the device and the renderers that show Xamarin.Forms pages, with no
// screen. It gives Xamarin.Forms the platform services it asks for, runs one main thread as a loop of posted
// work and due timers, and sends the page events that the renderers would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace HeadlessPlatform
{
    public static class Platform
    {
        /// <summary>The main thread's loop, made by the last Init.</summary>
        public static MainLoop Loop { get; private set; }

        /// <summary>
        /// Makes the calling thread the main thread and gives Xamarin.Forms its platform services.
        /// </summary>
        public static void Init()
        {
            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            Device.PlatformServices = new PlatformServices(Loop);
            Device.Info = new HeadlessDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>
        /// Starts the app and shows its MainPage, as the activity and the renderers do.
        /// </summary>
        public static void Show(Application application)
        {
            application.DescendantAdded += (sender, e) => Attach(e.Element);
            Attach(application.MainPage);
            foreach (var element in application.MainPage.Descendants())
                Attach(element);
            application.SendStart();
            application.MainPage.SendAppearing();
        }

        static void Attach(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    stack[stack.Count - 2].SendDisappearing();
                    e.Page.SendAppearing();
                };
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
            }
            if (element is TabbedPage tabs)
            {
                var shown = tabs.CurrentPage;
                tabs.CurrentPageChanged += (sender, e) =>
                {
                    shown?.SendDisappearing();
                    shown = tabs.CurrentPage;
                    shown?.SendAppearing();
                };
            }
        }
    }

    /// <summary>
    /// The main thread: runs posted work and due timer callbacks, one at a time, on the thread that runs it.
    /// </summary>
    public class MainLoop : SynchronizationContext
    {
        class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        readonly object gate = new object();
        readonly Queue<Action> posted = new Queue<Action>();
        readonly List<Timer> timers = new List<Timer>();
        readonly AutoResetEvent wake = new AutoResetEvent(false);
        readonly Stopwatch clock = Stopwatch.StartNew();

        public Thread Thread { get; } = Thread.CurrentThread;

        public override void Post(SendOrPostCallback callback, object state)
        {
            lock (gate)
                posted.Enqueue(() => callback(state));
            wake.Set();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
                timers.Add(new Timer { Due = clock.Elapsed + interval, Interval = interval, Callback = callback });
            wake.Set();
        }

        /// <summary>
        /// Runs posted work and due timers until done() holds (true) or the timeout passes (false).
        /// </summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var end = timeout == Timeout.InfiniteTimeSpan ? TimeSpan.MaxValue : clock.Elapsed + timeout;
            while (true)
            {
                RunDue();
                if (done())
                    return true;
                var now = clock.Elapsed;
                if (now >= end)
                    return false;
                var next = end;
                lock (gate)
                {
                    if (posted.Count > 0)
                        continue;
                    foreach (var timer in timers)
                        if (timer.Due < next)
                            next = timer.Due;
                }
                // A timer that fell due since RunDue runs at once: a negative wait could block for good.
                if (next > now)
                    wake.WaitOne(next - now > TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : next - now);
            }
        }

        void RunDue()
        {
            while (true)
            {
                Action work;
                lock (gate)
                {
                    if (posted.Count == 0)
                        break;
                    work = posted.Dequeue();
                }
                work();
            }
            List<Timer> due;
            lock (gate)
                due = timers.FindAll(timer => timer.Due <= clock.Elapsed);
            foreach (var timer in due)
            {
                if (timer.Callback())
                    timer.Due += timer.Interval;
                else
                    lock (gate)
                        timers.Remove(timer);
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public string RuntimePlatform => Device.Android;

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Thread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);

        /// <summary>Where the phone would open the browser or the store.</summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri.AbsoluteUri);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Color GetNamedColor(string name) => Color.Default;

        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
