/*
 * Drives the alarm tab end to end through AppDriver. Each test starts the app on a database seeded
 * with the given alarms, then taps cells, rows, toolbar items and context actions, running the
 * main loop after each tap. The checks compare what the list rows show with the stored
 * AlarmDetails and NotificationDetail rows and with the notification scheduler's pending list.
 * RingsLeft works out the dates a repeating alarm should still ring, and Rings matches stored
 * notification ids to pending notifications and checks each one's title, sound and time of day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static AlarmClock.Tests.AppDriver;

namespace AlarmClock.Tests
{
    public class AlarmTests
    {
        /// <summary>
        /// All seven weekdays, used for an alarm that repeats daily or, with Take(1), for a Never
        /// alarm's single next ring.
        /// </summary>
        static readonly DayOfWeek[] EveryDay = { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };

        /// <summary>
        /// Finds the list by name on the page at the top of the current tab's stack; Top's cast
        /// fails if that page is not AlarmPage.
        /// </summary>
        static ListView List(MainPage main) => Top<AlarmPage>(main).FindByName<ListView>("lstView");

        static TableView Table(CreateAlarm page) => page.Descendants().OfType<TableView>().Single();

        /// <summary>
        /// Selects a row of the table's first section through the controller model, as a tap would.
        /// The following Run then drains the posted work once, so handlers and pushed pages settle.
        /// </summary>
        static void TapCell(CreateAlarm page, int row)
        {
            ((ITableViewController)Table(page)).Model.RowSelected(0, row);
            Run(() => true);
        }

        static void Save(CreateAlarm page)
        {
            // The save button sits in the third cell of the first section, a ViewCell wrapping a
            // ContentView; this cast chain breaks if that layout changes.
            Tap((Button)((ContentView)((ViewCell)Table(page).Root[0][2]).View).Content);
        }

        static void TapRow(MainPage main, int index)
        {
            // Raises ItemTapped for that row as a real tap would; the tests expect each tap to
            // toggle the alarm.
            List(main).NotifyRowTapped(index, List(main).TemplatedItems[index]);
            Run(() => true);
        }

        /// <summary>Taps the cell that opens the action sheet and answers it with the choice.</summary>
        static void Choose(CreateAlarm page, string choice)
        {
            // A fresh subscriber key, so the Unsubscribe below removes only this handler.
            var user = new object();
            // Answers the action sheet by completing its result with the given choice; a null
            // choice acts as a dismissed sheet.
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(user, Page.ActionSheetSignalName, (sheet, args) => args.SetResult(choice));
            try
            {
                TapCell(page, 1);
            }
            finally
            {
                // MessagingCenter is static, so unsubscribing in finally keeps a failed tap from
                // leaving a handler that would answer later sheets.
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(user, Page.ActionSheetSignalName);
            }
        }

        static CreateAlarm OpenAddAlarm(MainPage main)
        {
            // The alarm page must have exactly one toolbar item, and tapping it must put
            // CreateAlarm on top, or the next cast fails.
            Tap(Top<AlarmPage>(main).ToolbarItems.Single());
            return Top<CreateAlarm>(main);
        }

        /// <summary>Opens the day picker, switches on the days at these places, and goes back.</summary>
        static List<string> PickDays(MainPage main, CreateAlarm page, params int[] days)
        {
            // Row 0 of the add page opens the day picker.
            TapCell(page, 0);
            var picker = Top<SelectMultipleBasePage<CheckItem>>(main);
            // One cell per listed day, in list order, so a position here is an index into the week
            // as the picker lists it.
            var cells = ((ListView)picker.Content).TemplatedItems;
            foreach (var day in days)
                ((ViewCell)cells[day]).View.Descendants().OfType<Switch>().Single().IsToggled = true;
            // Each row's single label text is read before the picker is popped.
            var names = cells.Select(cell => Labels(cell).Single().Text).ToList();
            ((NavigationPage)main.CurrentPage).PopAsync();
            // The pop finishes through the loop, so this waits until the add page is on top again.
            Run(() => Top<Page>(main) == page);
            return names;
        }

        /// <summary>
        /// The dates on these weekdays from today to the end of this month, or to a week ahead where that is later
        /// (today only if the time is still ahead).
        /// </summary>
        static List<DateTime> RingsLeft(TimeSpan time, params DayOfWeek[] days)
        {
            // The current time is read once so all dates share one instant. Example: on the 28th
            // of a 30-day month the count is max(30, 35) - 28 + 1 = 8, covering today through a
            // week ahead. On the 3rd of a 31-day month it is 31 - 3 + 1 = 29, covering the rest of
            // the month. Today is kept only if the time is later than now's time of day.
            var now = DateTime.Now;
            return Enumerable.Range(now.Day, Math.Max(DateTime.DaysInMonth(now.Year, now.Month), now.Day + 7) - now.Day + 1)
                .Select(day => now.Date.AddDays(day - now.Day))
                .Where(date => days.Contains(date.DayOfWeek) && (date > now.Date || time > now.TimeOfDay))
                .ToList();
        }

        /// <summary>The pending notifications saved against the alarm, checked to ring at its time.</summary>
        static List<Notification> Rings(long alarmId, TimeSpan time, string label)
        {
            // DataAccess returns completed tasks, so .Result does not block here.
            var ids = App.Database.GetNotificationsAsync(alarmId).Result.Select(n => n.NotificationId).ToList();
            // Cancelled notifications have already left Pending, so only live ones match.
            var rings = CrossNotifications.Current.Pending.Where(n => ids.Contains(n.Id.Value)).ToList();
            // Equal counts mean every stored id still has a pending notification.
            Assert.Equal(ids.Count, rings.Count);
            Assert.All(rings, n =>
            {
                Assert.Equal(label, n.Title);
                Assert.Equal("analogwatchalarm", n.Sound);
                // When is an offset from now, so now + When - today is the ring's time since
                // midnight. Subtracting the alarm time leaves whole days plus drift, and mod 1440
                // minutes must fall in [0, 1]. Example: alarm 23:59, now 10:00, When 13h59m gives
                // 0. The one-minute range absorbs the seconds between scheduling and this check.
                Assert.InRange((DateTime.Now + n.When.Value - DateTime.Today - time).TotalMinutes % 1440, 0, 1);
            });
            // Sorted by offset so the resulting dates line up with RingsLeft's ascending list.
            return rings.OrderBy(n => n.When).ToList();
        }

        static List<DateTime> Dates(IEnumerable<Notification> rings) => rings.Select(n => (DateTime.Now + n.When.Value).Date).ToList();

        /// <summary>
        /// Builds a row for Start to insert; AlarmId is left at 0 so the insert assigns it.
        /// </summary>
        static AlarmDetails Alarm(string label, string days, TimeSpan time, bool on) =>
            new AlarmDetails { AlarmName = label, repeatitionDays = days, AlarmTime = DateTime.Today + time, Status = on };

        /// <summary>A notification pending for the alarm, as Save leaves it.</summary>
        static void Schedule(long alarmId)
        {
            // Only the notification's id matters to the checks, and Send assigns it.
            var notification = new Notification { When = TimeSpan.FromHours(1) };
            CrossNotifications.Current.Send(notification);
            // This pairing row is what lets switch-off and delete find and cancel the
            // notification.
            App.Database.SaveNotificationAsync(new NotificationDetail { NotificationId = notification.Id.Value, AlarmId = alarmId });
        }

        [Fact]
        public void ListShowsEachAlarmAndReloadsWhenAddAlarmCloses()
        {
            var main = Start(Alarm("Get Up", "Repeat    Sat Sun ", new TimeSpan(6, 5, 0), false));
            var row = List(main).TemplatedItems[0];
            // Row labels in order: the time as hh:mm tt, ON or OFF, the name, and the repeat text
            // minus its first seven characters ("Repeat " followed by the rest).
            Assert.Equal(new[] { "06:05 AM", "OFF", "Get Up", "   Sat Sun " }, Row(List(main), 0));
            // The off colour here and the on colour below are the two status colours the tests
            // check.
            Assert.Equal(Color.FromHex("2f4f4f"), Labels(row).ElementAt(1).TextColor);

            var page = OpenAddAlarm(main);
            // Saved straight to the database while the add page is open, so only a reload on
            // closing can show it.
            App.Database.SaveAlarmAsync(Alarm("Office", "Repeat    Never", new TimeSpan(18, 0, 0), true));
            ((NavigationPage)main.CurrentPage).PopAsync();
            // A count of two shows the list re-read the table after the pop.
            Run(() => List(main).TemplatedItems.Count == 2);
            Assert.Equal(new[] { "06:00 PM", "ON", "Office", "   Never" }, Row(List(main), 1));
            Assert.Equal(Color.FromHex("#2199ef"), Labels(List(main).TemplatedItems[1]).ElementAt(1).TextColor);
        }

        [Fact]
        public void AddAlarmStoresItAndSchedulesTheRingsOfEachPickedWeekday()
        {
            var main = Start();
            var page = OpenAddAlarm(main);
            var now = DateTime.Now.TimeOfDay;
            // Example: at 09:41:30 this gives 21:41, twelve hours away, so whether today counts
            // cannot change while the test runs.
            var time = new TimeSpan((now.Hours + 12) % 24, now.Minutes, 0);
            page.FindByName<TimePicker>("timepicker").Time = time;
            // Taps cell 1 of the add page and answers its action sheet with "Office".
            Choose(page, "Office");
            // Places 0 and 3 are Mon and Thu, matching the order the day-picker test checks.
            PickDays(main, page, 0, 3);
            Assert.Equal("Repeat    Mon Thu ", page.FindByName<TextCell>("lbl_repeat").Text);

            Save(page);

            Assert.IsType<AlarmPage>(Top<Page>(main));
            Assert.Equal(new[] { DateTime.Today.Add(time).ToString("hh:mm tt"), "ON", "Office", "   Mon Thu " }, Row(List(main), 0));
            var alarm = App.Database.GetAlarmAsync().Result.Single();
            Assert.True(alarm.Status);
            Assert.Equal(RingsLeft(time, DayOfWeek.Monday, DayOfWeek.Thursday), Dates(Rings(alarm.AlarmId, time, "Office")));
            // Every pending notification is recorded against this one alarm, so nothing extra was
            // scheduled.
            Assert.Equal(CrossNotifications.Current.Pending.Count, App.Database.GetNotificationsAsync(alarm.AlarmId).Result.Count);
        }

        [Fact]
        public void NeverAlarmRingsOnceTodayOrTomorrowWhenItsTimeHasPassed()
        {
            var main = Start();
            // Midnight has always passed today, so its ring falls tomorrow. 23:59 is still ahead
            // unless the test runs within that last minute, and RingsLeft follows either case.
            foreach (var time in new[] { TimeSpan.Zero, new TimeSpan(23, 59, 0) })
            {
                var page = OpenAddAlarm(main);
                page.FindByName<TimePicker>("timepicker").Time = time;
                // No label is chosen, so the default name "Alarm" is expected.
                Save(page);
                var id = App.Database.GetMaxAlarmID().Result;
                // Take(1) because a Never alarm rings once, on the first date still ahead.
                Assert.Equal(RingsLeft(time, EveryDay).Take(1), Dates(Rings(id, time, "Alarm")));
            }
            Assert.Equal(2, List(main).TemplatedItems.Count);
        }

        [Fact]
        public void LabelTakesTheChosenNameAndKeepsItOnCancelOrDismiss()
        {
            var main = Start();
            var page = OpenAddAlarm(main);
            var label = page.FindByName<EntryCell>("lbl_label");
            // "Cancel" leaves the label at its default.
            Choose(page, "Cancel");
            Assert.Equal("Alarm", label.Text);
            Choose(page, "Birthday");
            Assert.Equal("Birthday", label.Text);
            // A dismissed sheet keeps the last chosen name.
            Choose(page, null);
            Assert.Equal("Birthday", label.Text);
        }

        [Fact]
        public void DayPickerListsTheWeekAndGivesThePickedDaysInOrder()
        {
            var main = Start();
            var page = OpenAddAlarm(main);
            var repeat = page.FindByName<TextCell>("lbl_repeat");

            // With no days switched on, the repeat text reads Never.
            var names = PickDays(main, page);
            Assert.Equal(new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" }, names);
            Assert.Equal("Repeat    Never", repeat.Text);

            // Places given out of order still read in week order.
            PickDays(main, page, 6, 1);
            Assert.Equal("Repeat    Tue Sun ", repeat.Text);
        }

        [Fact]
        public void SwitchingOffCancelsTheRingsAndSwitchingOnSchedulesThemAgain()
        {
            // 23:59 is still ahead for nearly all of the day, so today usually counts among the
            // daily rings.
            var time = new TimeSpan(23, 59, 0);
            var main = Start(
                Alarm("Office", "Repeat    Mon Tue Wed Thu Fri Sat Sun ", time, true),
                Alarm("Pray", "Repeat    Never", TimeSpan.Zero, true));
            var alarms = App.Database.GetAlarmAsync().Result;
            // Two pending notifications for one alarm, so switching it off must cancel more than
            // one.
            Schedule(alarms[0].AlarmId);
            Schedule(alarms[0].AlarmId);

            // The first tap switches the alarm off, clearing its stored flag, its pairing rows and
            // every pending notification.
            TapRow(main, 0);
            Assert.Equal("OFF", Row(List(main), 0)[1]);
            Assert.False(App.Database.GetAlarmAsync().Result[0].Status);
            Assert.Empty(App.Database.GetNotificationsAsync(alarms[0].AlarmId).Result);
            Assert.Empty(CrossNotifications.Current.Pending);

            // The second tap switches it back on and schedules every remaining daily ring again.
            TapRow(main, 0);
            Assert.Equal("ON", Row(List(main), 0)[1]);
            Assert.True(App.Database.GetAlarmAsync().Result[0].Status);
            Assert.Equal(RingsLeft(time, EveryDay), Dates(Rings(alarms[0].AlarmId, time, "Office")));

            // Off and then on again for the Never alarm at midnight should leave one ring,
            // tomorrow.
            TapRow(main, 1);
            TapRow(main, 1);
            Assert.Equal("ON", Row(List(main), 1)[1]);
            Assert.Equal(RingsLeft(TimeSpan.Zero, EveryDay).Take(1), Dates(Rings(alarms[1].AlarmId, TimeSpan.Zero, "Pray")));
        }

        [Fact]
        public void DeleteRemovesTheRowTheAlarmAndItsRings()
        {
            var main = Start(
                Alarm("Office", "Repeat    Mon ", new TimeSpan(8, 0, 0), true),
                Alarm("Pray", "Repeat    Never", new TimeSpan(5, 0, 0), true));
            var alarms = App.Database.GetAlarmAsync().Result;
            Schedule(alarms[0].AlarmId);
            Schedule(alarms[1].AlarmId);

            // The row's single context action deletes that alarm.
            Tap(List(main).TemplatedItems[0].ContextActions.Single());

            Assert.Equal(new[] { "Pray" }, List(main).TemplatedItems.Select(cell => Labels(cell).ElementAt(2).Text));
            Assert.Equal(new[] { "Pray" }, App.Database.GetAlarmAsync().Result.Select(alarm => alarm.AlarmName));
            Assert.Empty(App.Database.GetNotificationsAsync(alarms[0].AlarmId).Result);
            // Only the second alarm's notification and its pairing row remain.
            Assert.Single(CrossNotifications.Current.Pending);
            Assert.Single(App.Database.GetNotificationsAsync(alarms[1].AlarmId).Result);
        }
    }
}
