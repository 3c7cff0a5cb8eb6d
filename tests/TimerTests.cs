/*
 * Exercises the countdown timer tab: both buttons stay disabled until a nonzero time is picked,
 * start counts down once a second to zero and returns the tab to idle, start also stops and
 * resumes, and reset zeroes the display. xUnit creates a new class instance for each test, so the
 * page field gives every test a freshly started app.
 */
using System;
using System.Diagnostics;
using HeadlessPlatform;
using Xamarin.Forms;
using Xunit;
using static AlarmClock.Tests.AppDriver;

namespace AlarmClock.Tests
{
    public class TimerTests
    {
        readonly TimerPage page = Tab<TimerPage>(Start(), 1);

        T Named<T>(string name) where T : Element => page.FindByName<T>(name);

        string Shown => AppDriver.Shown(page);

        [Fact]
        public void TimerCountsDownFromThePickedTimeToZeroAndReturnsToIdle()
        {
            Assert.False(Named<Button>("btn_start").IsEnabled);
            Assert.False(Named<Button>("btn_reset").IsEnabled);
            // A time of zero has nothing to count down.
            Named<Picker>("secpicker").SelectedIndex = 0;
            Tap(Named<Button>("btn_start"));
            Assert.Equal("Start", Named<Button>("btn_start").Text);
            // With no countdown started, the display must stay at zero for 1.5 seconds, long
            // enough for at least one tick.
            Assert.False(Platform.Loop.RunUntil(() => Shown != "00:00:00", TimeSpan.FromSeconds(1.5)));

            Named<Picker>("secpicker").SelectedIndex = 2;
            Assert.True(Named<Button>("btn_start").IsEnabled);
            Assert.True(Named<Button>("btn_reset").IsEnabled);

            // Read before the loop runs, so that no tick can come first.
            Named<Button>("btn_start").SendClicked();
            Assert.Equal("00:00:02", Shown);
            Assert.Equal("Stop", Named<Button>("btn_start").Text);
            Assert.False(Named<Button>("btn_reset").IsEnabled);
            // Waiting for 01 and then 00 checks that the count passes through every second.
            Run(() => Shown == "00:00:01");
            Run(() => Shown == "00:00:00");

            Assert.Equal("Start", Named<Button>("btn_start").Text);
            Assert.False(Named<Button>("btn_start").IsEnabled);
            Assert.False(Named<Button>("btn_reset").IsEnabled);
            // At zero all three pickers are cleared to -1, matching the disabled buttons seen
            // before any pick.
            Assert.All(new[] { "hrpicker", "mnpicker", "secpicker" }, name => Assert.Equal(-1, Named<Picker>(name).SelectedIndex));
        }

        [Fact]
        public void StopKeepsTheTimeStartResumesAndResetZeroes()
        {
            // Index 1 on the minutes picker gives one minute, so the first tick shows 00:00:59.
            Named<Picker>("mnpicker").SelectedIndex = 1;
            Tap(Named<Button>("btn_start"));
            Run(() => Shown == "00:00:59");

            Tap(Named<Button>("btn_start"));
            Assert.Equal("Start", Named<Button>("btn_start").Text);
            Assert.True(Named<Button>("btn_reset").IsEnabled);
            var stopped = Shown;
            Assert.False(Platform.Loop.RunUntil(() => Shown != stopped, TimeSpan.FromSeconds(1.5)));

            Tap(Named<Button>("btn_start"));
            Run(() => Shown != stopped);
            // Resuming continues from the stopped time and drops exactly one second on the first
            // tick.
            Assert.Equal(TimeSpan.Parse(stopped) - TimeSpan.FromSeconds(1), TimeSpan.Parse(Shown));
            // Stop and Start within the second leave one countdown, a second a tick.
            Tap(Named<Button>("btn_start"));
            Tap(Named<Button>("btn_start"));
            var resumed = TimeSpan.Parse(Shown);
            var clock = Stopwatch.StartNew();
            // Four ticks must take more than three seconds; two countdowns left running by the
            // quick stop and start would tick twice as fast.
            Run(() => TimeSpan.Parse(Shown) == resumed - TimeSpan.FromSeconds(4));
            Assert.True(clock.Elapsed > TimeSpan.FromSeconds(3));
            Tap(Named<Button>("btn_start"));

            Tap(Named<Button>("btn_reset"));
            Assert.Equal("00:00:00", Shown);
            Assert.False(Platform.Loop.RunUntil(() => Shown != "00:00:00", TimeSpan.FromSeconds(1.5)));
            Assert.False(Named<Button>("btn_start").IsEnabled);
            Assert.False(Named<Button>("btn_reset").IsEnabled);
        }

        [Fact]
        public void AnHourIsBorrowedOnTheFirstTick()
        {
            // One hour is picked; the first tick borrows it into 59 minutes and 59 seconds.
            Named<Picker>("hrpicker").SelectedIndex = 1;
            Named<Button>("btn_start").SendClicked();
            Assert.Equal("01:00:00", Shown);
            Run(() => Shown != "01:00:00");
            Assert.Equal("00:59:59", Shown);
            Tap(Named<Button>("btn_start"));
        }
    }
}
