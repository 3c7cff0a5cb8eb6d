/*
 * Builds the app's root tabbed page. Four pages (alarm, timer, stopwatch and settings) are each
 * wrapped in a NavigationPage with a tab title, an icon and white bar text. They are then added as
 * tabs. Only on iOS is the bar background colour also set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlarmClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        public MainPage()
        {
            // Wrapping each page in its own NavigationPage gives every tab a separate navigation
            // stack, so pages pushed in one tab stay in that tab.
            NavigationPage AlarmPage = new NavigationPage(new AlarmPage())
            {
                BarTextColor = Color.White,
                Icon = "alarmclock",
                Title = "Alarm",
            };

            NavigationPage TimerPage = new NavigationPage(new TimerPage())
            {
                Title = "Timer",
                Icon = "timer",
                BarTextColor = Color.White,
            };

            NavigationPage StopWatchPage = new NavigationPage(new StopWatchPage())
            {
                Title = "StopWatch",
                Icon = "stopwatch",
                BarTextColor = Color.White,
            };

            NavigationPage SettingsPage = new NavigationPage(new Settings())
            {
                Title = "Settings",
                Icon = "settings",
                BarTextColor = Color.White,
            };

            // The Android and UWP cases change nothing, so those bars keep the platform default
            // background.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    AlarmPage.BarBackgroundColor = Color.FromHex("#2199ef");
                    TimerPage.BarBackgroundColor = Color.FromHex("#2199ef");
                    StopWatchPage.BarBackgroundColor = Color.FromHex("#2199ef");
                    SettingsPage.BarBackgroundColor = Color.FromHex("#2199ef");
                    break;
                case Device.Android:
                    break;
                case Device.UWP:
                    break;
            }

            // Tabs appear in the order they are added here.
            Children.Add(AlarmPage);
            Children.Add(TimerPage);
            Children.Add(StopWatchPage);
            Children.Add(SettingsPage);
        }
    }
}
