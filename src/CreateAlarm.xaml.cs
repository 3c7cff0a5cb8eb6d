/*
 * Lets the user build an alarm from a name, a time and a set of weekdays, then saves the alarm and
 * schedules local notifications for it. Tapping the repeat row pushes a picker page. When this
 * page shows again, the chosen days are written into lbl_repeat as "Repeat" followed by the day
 * names. OnSaveClicked later splits that same text on spaces to decide what to schedule. Each
 * weekday token goes to SetNotifications, which queues one notification per matching date, while
 * "Never" queues a single notification within the next day. Each notification id is stored with
 * the largest alarm ID after the alarm row has been saved.
 */
using System;
using System.Collections.Generic;
using Plugin.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AlarmClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAlarm : ContentPage
    {
        /// <summary>
        /// A new picker page is built on each repeat tap, and its selection is read back in
        /// OnAppearing once that page has been popped.
        /// </summary>
        private SelectMultipleBasePage<CheckItem> multiPage;
        /// <summary>
        /// Set when the repeat picker is opened, so OnAppearing rebuilds the label only when
        /// returning from that picker, not on the first showing.
        /// </summary>
        bool togle;
        public CreateAlarm()
        {
            InitializeComponent();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs whenever the page leaves view, including when the repeat picker is pushed
            // over it, not only after saving.
            AlarmPage.reloadList = true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
                if (togle)
                {
                    togle = false;
                    lbl_repeat.Text = "Repeat    Never";
                    var items = multiPage.GetSelection();
                    if (items.Count == 0)
                    {

                        lbl_repeat.Text = "Repeat    Never";
                    }
                    else
                    {
                        lbl_repeat.Text = "Repeat    ";
                    }
                    // Each name is followed by a space, so Mon and Wed give "Repeat    Mon Wed ",
                    // which is the format OnSaveClicked splits.
                    foreach (var item in items)
                    {
                        Console.WriteLine(item.Name);
                        lbl_repeat.Text += item.Name + " ";
                    }
                }
        }

        /// <summary>
        /// Schedules one notification for each date from today to the end of the given month, or to
        /// a week ahead where that is later, that falls on dayName. Today counts only if the picked
        /// time is still ahead. Each notification sent is stored against the newest alarm ID.
        /// </summary>
        async void SetNotifications(int year,int month,int date,DayOfWeek dayName)
        {
            // The culture is used only for GetDaysInMonth, so the month length comes from the
            // en-US calendar rather than the device culture.
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
            // Days past the end of the month count on into the next, so the coming week is always
            // covered.
            for (int i = 1; i <= Math.Max(ci.Calendar.GetDaysInMonth(year, month), date + 7); i++)
            {
                // This is day i counted from the 1st of the month, spilling into the next month
                // past its end; with 30 days, i = 32 is the 2nd of the next month.
                if (new DateTime(year, month, 1).AddDays(i - 1).DayOfWeek == dayName)
                {
                        
                        // Dates before today are skipped; later dates are handled here and today
                        // itself in the else branch below.
                        if (i > date)
                        {
                        Console.WriteLine("if chlaaa hh     ");
                        Console.WriteLine("yh date hgi  "+i + " picker asa  "+ timepicker.Time.TotalMinutes + "  remainin day "+ (1440.0 -DateTime.Now.TimeOfDay.TotalMinutes));
                        int daysAhead = i - date;
                        Console.WriteLine("itna din bd    "+daysAhead);
                        // The two 1440 terms cancel, leaving daysAhead*1440 + picked - now
                        // minutes; three days ahead at 07:00 from 22:00 gives 4320 + 420 - 1320 =
                        // 3420.
                        double min=daysAhead*1440+timepicker.Time.TotalMinutes+(1440.0-DateTime.Now.TimeOfDay.TotalMinutes)-1440.0;
                        Notification noti = new Notification();
                        noti.Title = lbl_label.Text;
                        noti.Message = "";
                        // iOS and Android get a platform sound name, while UWP leaves Sound unset.
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                noti.Sound = "Loud.caf";
                                break;
                            case Device.Android:
                                noti.Sound = "analogwatchalarm";
                                break;
                            case Device.UWP:


                                break;
                        }
                        noti.Vibrate = true;
                        if (min>0)
                        {
                            noti.When = TimeSpan.FromMinutes(min);

                            await CrossNotifications.Current.Send(noti);
                            Console.WriteLine("itna min bad bja ga " + min);

                            // The id is read only after Send has been awaited, and the alarm ID is
                            // looked up again for each notification.
                            NotificationDetail notification_details = new NotificationDetail
                            {
                                NotificationId = noti.Id.Value,
                                AlarmId = await App.Database.GetMaxAlarmID()
                            };
                            Console.WriteLine(await App.Database.SaveNotificationAsync(notification_details));
                        }
                    }
                    else if (i == date)
                        {
                            Console.WriteLine("else chlaaa hh  i   ");
                        Notification noti = new Notification();
                        noti.Title = lbl_label.Text;
                            noti.Message = "";
                            switch (Device.RuntimePlatform)
                            {
                                case Device.iOS:
                                    noti.Sound = "Loud.caf";
                                    break;
                                case Device.Android:
                                    noti.Sound = "analogwatchalarm";
                                    break;
                                case Device.UWP:


                                    break;
                            }
                            noti.Vibrate = true;

                        // These are the minutes left until the picked time today; the value is
                        // zero or negative once that time has passed, and then nothing is sent for
                        // today.
                        double min = timepicker.Time.TotalMinutes - (DateTime.Now.TimeOfDay.TotalMinutes);
                        if (min>0)
                        {
                            Console.WriteLine("itna min bad bja ga " + min);

                            noti.When = TimeSpan.FromMinutes(min);

                            await CrossNotifications.Current.Send(noti);
                            NotificationDetail notification_details = new NotificationDetail
                            {
                                NotificationId = noti.Id.Value,
                                AlarmId = await App.Database.GetMaxAlarmID()
                            };
                            Console.WriteLine(await App.Database.SaveNotificationAsync(notification_details));
                        }
                        
                    }
                }
            }
        }
        /// <summary>
        /// Saves the alarm, schedules its notifications from the repeat label, then pops back to
        /// the previous page.
        /// </summary>
        public async void OnSaveClicked(object sender, EventArgs args)
        {
            Console.WriteLine(">>>>  yh date h aj ki   " + DateTime.Now.Day);
            bool result = await CrossNotifications.Current.RequestPermission();
            // The stored alarm time keeps today's date; only the picker's time of day drives the
            // scheduling below.
            DateTime at = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, timepicker.Time.Hours, timepicker.Time.Minutes, timepicker.Time.Seconds);
            Console.WriteLine(at);

            AlarmDetails alarm_detail = new AlarmDetails
            {
                AlarmName = lbl_label.Text,
                repeatitionDays = lbl_repeat.Text,
                AlarmTime = at,
                Status = true
            };
            // The alarm is stored before any notification, so GetMaxAlarmID is read only after
            // this row exists.
            await App.Database.SaveAlarmAsync(alarm_detail);


            // "Repeat    Mon Wed " splits into "Repeat", several empty strings, "Mon", "Wed" and a
            // trailing empty string; tokens that match no branch are ignored.
            var days = lbl_repeat.Text.Split(' ');
            foreach (var day in days)
            {
                Console.WriteLine(day);
                if (day.ToLower() == "mon")
                {
                    // SetNotifications is async void, so each call runs without being awaited and
                    // the loop moves straight on to the next token.
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Monday);
                }
                else if (day.ToLower() == "tue")
                {
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Tuesday);
                }
                else if (day.ToLower() == "wed")
                {
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Wednesday);
                }
                else if (day.ToLower() == "thu")
                {
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Thursday);
                }
                else if (day.ToLower() == "fri")
                {
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Friday);
                }
                else if (day.ToLower() == "sat")
                {
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Saturday);
                }
                else if (day.ToLower() == "sun")
                {
                    SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Sunday);
                }
                else if (day.ToLower() == "never")
                {
                    Notification noti = new Notification();
                    noti.Title = lbl_label.Text;
                    noti.Message = "";
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            noti.Sound = "Loud.caf";
                            break;
                        case Device.Android:
                            noti.Sound = "analogwatchalarm";
                            break;
                        case Device.UWP:


                            break;
                    }
                    noti.Vibrate = true;
                    double min = timepicker.Time.TotalMinutes - (DateTime.Now.TimeOfDay.TotalMinutes);
                    // A time already passed today rings at that time tomorrow.
                    if (min <= 0)
                        min += 1440;
                    // After the adjustment above, min is always positive here; picking 06:30 at
                    // 08:00 gives 390 - 480 = -90, which becomes 1350 minutes.
                    if (min>0)
                    {
                        noti.When = TimeSpan.FromMinutes(min);

                        await CrossNotifications.Current.Send(noti);
                        Console.WriteLine("itna min bad bja ga " + min);

                        NotificationDetail notification_details = new NotificationDetail
                        {
                            NotificationId = noti.Id.Value,
                            AlarmId = await App.Database.GetMaxAlarmID()
                        };
                        Console.WriteLine(await App.Database.SaveNotificationAsync(notification_details));
                    }
                }

            }




            // Returning to the previous page also triggers OnDisappearing, which sets the reload
            // flag.
            await Navigation.PopAsync();
        }




        /// <summary>
        /// Sets togle before pushing so OnAppearing reads the selection once the picker closes;
        /// these names must match the lower-case three-letter tokens that OnSaveClicked compares.
        /// </summary>
        async void repeatHandle_TappedAsync(object sender, EventArgs e)
        {
            togle = true;
            var items = new List<CheckItem>();
            items.Add(new CheckItem { Name = "Mon" });
            items.Add(new CheckItem { Name = "Tue" });
            items.Add(new CheckItem { Name = "Wed" });
            items.Add(new CheckItem { Name = "Thu" });
            items.Add(new CheckItem { Name = "Fri" });
            items.Add(new CheckItem { Name = "Sat" });
            items.Add(new CheckItem { Name = "Sun" });
            multiPage = new SelectMultipleBasePage<CheckItem>(items)
            {
                Title = "Repeatition"
            };
            await Navigation.PushAsync(multiPage);
        }

        async void lableHandle_TappedAsync(object sender, EventArgs e)
        {
            // The label changes only when an option other than Cancel is returned.
            string action = await DisplayActionSheet("Alarm Name", "Cancel", null, "Bed Time", "Get Up", "Office", "Pray","Birthday","Aniversary");
            if (action != null && action != "Cancel")
            {
                lbl_label.Text = action;
            }
        }
    }
}
