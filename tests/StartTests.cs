/*
 * Starts the app with two saved alarms and checks the tab titles, that every tab is wrapped in a
 * NavigationPage, and how each alarm renders as a list row.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using static AlarmClock.Tests.AppDriver;

namespace AlarmClock.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsFourTabsAndTheAlarmsOfTheDatabase()
        {
            // The expected rows show repeatitionDays with the leading Repeat removed but its
            // spaces kept, 7.5 hours after midnight as 07:30 AM, and Status true as ON.
            var main = Start(
                new AlarmDetails { AlarmName = "Office", repeatitionDays = "Repeat    Mon Thu ", AlarmTime = DateTime.Today.AddHours(7.5), Status = true },
                new AlarmDetails { AlarmName = "Pray", repeatitionDays = "Repeat    Never", AlarmTime = DateTime.Today.AddHours(21), Status = false });

            Assert.Equal(new[] { "Alarm", "Timer", "StopWatch", "Settings" }, main.Children.Select(tab => tab.Title));
            Assert.All(main.Children, tab => Assert.IsType<NavigationPage>(tab));
            var list = Top<AlarmPage>(main).FindByName<ListView>("lstView");
            Assert.Equal(2, list.TemplatedItems.Count);
            Assert.Equal(new[] { "07:30 AM", "ON", "Office", "   Mon Thu " }, Row(list, 0));
            Assert.Equal(new[] { "09:00 PM", "OFF", "Pray", "   Never" }, Row(list, 1));
        }
    }
}
