using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using HeadlessPlatform;
using Xamarin.Forms;

namespace AlarmClock.Host
{
    /// <summary>
    /// The platform's ISqlite: the database file lives in the data folder.
    /// </summary>
    public class LocalSqlite : ISqlite
    {
        readonly string folder;

        public LocalSqlite(string folder)
        {
            this.folder = folder;
        }

        public string GetLocalFilePath(string fileName)
        {
            return Path.Combine(folder, fileName);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Does what the Android head's activity does: sets the platform up, registers its ISqlite,
        /// and starts and shows the app. The calling thread becomes the main thread (Platform.Loop).
        /// </summary>
        public static App Start(string dataFolder)
        {
            Platform.Init();
            Directory.CreateDirectory(dataFolder);
            DependencyService.RegisterSingleton<ISqlite>(new LocalSqlite(dataFolder));
            var app = new App();
            Platform.Show(app);
            return app;
        }

        /// <summary>
        /// Runs the app until Ctrl-C or the end of standard input. The setting ALARMCLOCK_DATA names the
        /// folder of the database (by default the user's local application data folder).
        /// </summary>
        public static void Main()
        {
            var dataFolder = Environment.GetEnvironmentVariable("ALARMCLOCK_DATA");
            if (string.IsNullOrEmpty(dataFolder))
                dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Start(dataFolder);

            var stopped = false;
            void Stop() => Platform.Loop.Post(_ => stopped = true, null);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                Stop();
            };
            Task.Run(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                Stop();
            });
            Platform.Loop.RunUntil(() => stopped, Timeout.InfiniteTimeSpan);
        }
    }
}
