/*
 * Walks the stopwatch through start, two laps, stop and reset, checking that the start and reset
 * buttons swap labels with the state and that laps are listed newest first.
 */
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
            var start = page.FindByName<Button>("btn_start");
            var reset = page.FindByName<Button>("btn_reset");
            var laps = page.FindByName<ListView>("lstView");

            Tap(start);
            Run(() => Shown(page) != "00:00:00");
            Assert.Equal("Stop", start.Text);
            Assert.Equal("Lap", reset.Text);

            var first = Shown(page);
            // While running, reset acts as Lap; no loop turn runs between reading the display and
            // this tap, so the lap text equals the time just read.
            Tap(reset);
            Run(() => Shown(page) != first);
            var second = Shown(page);
            Tap(reset);
            // The second lap lands in row 0, above the first.
            Assert.Equal(new[] { second }, Row(laps, 0));
            Assert.Equal(new[] { first }, Row(laps, 1));

            Tap(start);
            Run(() => start.Text == "Start");
            Assert.Equal("Reset", reset.Text);
            // Once stopped, reset clears both the display and the lap list.
            Tap(reset);
            Assert.Equal("00:00:00", Shown(page));
            Assert.Empty(laps.TemplatedItems);
        }
    }
}
