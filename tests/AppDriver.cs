using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlarmClock.Host;
using HeadlessPlatform;
using Plugin.Notifications;
using SQLite;
using Xamarin.Forms;
using Xunit;

// The app holds static state (App.Database, AlarmPage.reloadList, the platform services): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlarmClock.Tests
{
    /// <summary>
    /// Starts the app through the start's own code and taps it as the renderers would.
    /// </summary>
    static class AppDriver
    {
        // App.Database is built once a process, so every test uses this one folder.
        static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "alarmclock-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Starts the app on a database that holds just these alarms, with nothing pending, as a new process would.
        /// </summary>
        public static MainPage Start(params AlarmDetails[] alarms)
        {
            Directory.CreateDirectory(DataFolder);
            using (var db = new SQLiteConnection(Path.Combine(DataFolder, "AlarmClockdb.db3")))
            {
                db.CreateTable<AlarmDetails>();
                db.CreateTable<NotificationDetail>();
                db.DeleteAll<AlarmDetails>();
                db.DeleteAll<NotificationDetail>();
                db.InsertAll(alarms);
            }
            foreach (var notification in CrossNotifications.Current.Pending.ToList())
                CrossNotifications.Current.Cancel(notification.Id.Value);
            AlarmPage.reloadList = true;
            var app = Program.Start(DataFolder);
            Run(() => true);
            return (MainPage)app.MainPage;
        }

        /// <summary>Runs the main loop until the condition holds; fails after a generous bound.</summary>
        public static void Run(Func<bool> done, int seconds = 10)
        {
            Assert.True(Platform.Loop.RunUntil(done, TimeSpan.FromSeconds(seconds)), "the app did not reach the state in time");
        }

        public static T Tab<T>(MainPage main, int tab) where T : Page
        {
            main.CurrentPage = main.Children[tab];
            Run(() => true);
            return (T)((NavigationPage)main.Children[tab]).CurrentPage;
        }

        public static T Top<T>(MainPage main) where T : Page
        {
            return (T)((NavigationPage)main.CurrentPage).CurrentPage;
        }

        public static void Tap(Button button)
        {
            button.SendClicked();
            Run(() => true);
        }

        public static void Tap(MenuItem item)
        {
            ((IMenuItemController)item).Activate();
            Run(() => true);
        }

        /// <summary>The time that the Timer or StopWatch page shows, from its three labels.</summary>
        public static string Shown(Page page)
        {
            return string.Concat(new[] { "lbl_stopwatch1", "lbl_stopwatch2", "lbl_stopwatch3" }.Select(name => page.FindByName<Label>(name).Text));
        }

        /// <summary>The texts of a list row's labels, in the order they stand.</summary>
        public static List<string> Row(ListView list, int index)
        {
            return Labels(list.TemplatedItems[index]).Select(label => label.Text).ToList();
        }

        public static IEnumerable<Label> Labels(Cell cell)
        {
            return ((ViewCell)cell).View.Descendants().OfType<Label>();
        }

        public static string Output(Action action)
        {
            var original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }
    }
}
