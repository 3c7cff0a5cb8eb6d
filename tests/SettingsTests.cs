/*
 * Drives the Settings tab and checks that the share, rate and more-apps buttons each write one
 * line with a store link, then checks that each of the four tabs carries an ad banner with its
 * expected ad unit ID.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarinos.AdMob.Forms;
using Xunit;
using static AlarmClock.Tests.AppDriver;

namespace AlarmClock.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ShareRateAndMoreAppsGoToTheAndroidStore()
        {
            var page = Tab<Settings>(Start(), 3);

            // Each expected text starts with share or open and ends in a single newline, so each
            // tap must write exactly one line.
            Assert.Equal("share: https://play.google.com/store/apps/details?id=com.BraveLio.AlarmClock.Alarm_Clock\n",
                Output(() => Tap(page.FindByName<Button>("btn_share"))));
            Assert.Equal("open: https://play.google.com/store/apps/details?id=com.BraveLio.AlarmClock.Alarm_Clock\n",
                Output(() => Tap(page.FindByName<Button>("btn_rate"))));
            Assert.Equal("open: https://play.google.com/store/apps/developer?id=Zalnovel%20Free%20Mobile%20Apps&hl=en\n",
                Output(() => Tap(page.FindByName<Button>("btn_more"))));
        }

        [Fact]
        public void BannersSitOnTheAlarmTimerStopWatchAndSettingsPages()
        {
            var main = Start();
            // The alarm page keeps its banner among the grid's children, in row 3, rather than in
            // a banView layout; Single fails if there is no banner or more than one.
            var alarm = Tab<AlarmPage>(main, 0).FindByName<Grid>("grid").Children.OfType<AdBanner>().Single();
            Assert.Equal(3, Grid.GetRow(alarm));
            Assert.Equal("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", alarm.AdID);
            Assert.Equal("YOUR_ADMOB_AD_UNIT_ID", Banner(Tab<TimerPage>(main, 1)).AdID);
            Assert.Equal("ca-app-pub-0000000000000000/0000000000", Banner(Tab<StopWatchPage>(main, 2)).AdID);
            Assert.Equal("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", Banner(Tab<Settings>(main, 3)).AdID);
        }

        /// <summary>
        /// Exactly one child must sit in banView, and it must be an AdBanner, or Single or the cast
        /// throws.
        /// </summary>
        static AdBanner Banner(Page page) => (AdBanner)page.FindByName<StackLayout>("banView").Children.Single();
    }
}
