/*
 * Sets up the Xamarin.Forms app with MainPage as its root and gives callers one shared DataAccess,
 * created on first use.
 */
using Xamarin.Forms;

namespace AlarmClock
{
    public partial class App : Application
    {
        private static DataAccess dbUtils;

        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }

        public static DataAccess Database
        {
            get
            {
                // Creation waits for the first read of Database, so callers need no setup step
                // before using it.
                if (dbUtils == null)
                {

                    // The platform's ISqlite implementation supplies the local path for
                    // AlarmClockdb.db3.
                    dbUtils = new DataAccess(DependencyService.Get<ISqlite>().GetLocalFilePath("AlarmClockdb.db3"));

                }
                return dbUtils;
            }


        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
