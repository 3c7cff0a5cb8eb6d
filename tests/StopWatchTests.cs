using Xamarin.Forms;
using Xunit;
using static AlarmClock.Tests.AppDriver;

namespace AlarmClock.Tests
{
    public class StopWatchTests
    {
        [Fact]
        public void StopWatchCountsTakesLapsNewestFirstStopsAndResets()
        {
            var page = Tab<StopWatchPage>(Start(), 2);
            string Shown() => page.FindByName<Label>("lbl_stopwatch1").Text + page.FindByName<Label>("lbl_stopwatch2").Text + page.FindByName<Label>("lbl_stopwatch3").Text;
            var start = page.FindByName<Button>("btn_start");
            var reset = page.FindByName<Button>("btn_reset");
            var laps = page.FindByName<ListView>("lstView");

            Tap(start);
            Run(() => Shown() != "00:00:00");
            Assert.Equal("Stop", start.Text);
            Assert.Equal("Lap", reset.Text);

            var first = Shown();
            Tap(reset);
            Run(() => Shown() != first);
            var second = Shown();
            Tap(reset);
            Assert.Equal(new[] { second }, Row(laps, 0));
            Assert.Equal(new[] { first }, Row(laps, 1));

            Tap(start);
            Run(() => start.Text == "Start");
            Assert.Equal("Reset", reset.Text);
            Tap(reset);
            Assert.Equal("00:00:00", Shown());
            Assert.Empty(laps.TemplatedItems);
        }
    }
}
