/*
 * Manages the alarm list page: it reads the stored alarms from App.Database, turns each into an
 * AlarmModel row and binds the rows to lstView. Tapping a row flips its state. Turning an alarm
 * off cancels every local notification recorded for it and deletes those records. Turning it on
 * schedules one-shot notifications from its time and repeat text, and records each notification id
 * against the alarm id so that a later off-toggle or delete can cancel it. The static reloadList
 * flag decides whether OnAppearing rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using AlarmClock.ViewModels;
using Xamarinos.AdMob.Forms;
using Plugin.Notifications;

namespace AlarmClock
{
    public partial class AlarmPage : ContentPage
    {
        /// <summary>
        /// Shared by every AlarmPage instance. OnAppearing rebuilds the list only while this is
        /// true and then clears it, so setting it to true forces a reload on the next appearance.
        /// </summary>
        public static bool reloadList = true;
        /// <summary>
        /// Replaced by a new collection on every LoadListview call and used as the ListView's
        /// ItemsSource. The delete handler removes rows from this instance directly.
        /// </summary>
        public ObservableCollection<AlarmModel> Alarms { get; set; }

        public AlarmPage()
        {
            InitializeComponent();
            
            var AdView1 = new AdBanner();
            AdView1.AdID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
            // Places the banner in column 0, row 3 of the page grid.
            grid.Children.Add(AdView1, 0, 3);

            // The branch taken depends on the row's display text "ON"/"OFF", not on its bool
            // Status. Those strings come from LoadListview.
            lstView.ItemTapped += async (sender, e) =>
            {
                if (e.Item == null)
                    return;

                Console.WriteLine("alarm toggled...");

                var alarm = e.Item as AlarmModel;

                // IF THE ALARM SWITCH IS ON
                if (alarm.status == "ON")
                {
                    // The new state is stored before any notification is cancelled.
                    await App.Database.UpdateAlarmAsync(alarm.AlarmId, false);

                    Console.WriteLine("OFF");
                    Console.WriteLine("off =   " + alarm.AlarmId);

                    // LoadListview is async void and is not awaited, so the list rebuild runs
                    // alongside the cancellation loop below.
                    LoadListview();
                    // Every notification id saved for this alarm when it was scheduled is looked
                    // up and cancelled. The records are then deleted, so the next off-toggle or
                    // delete finds none.
                    foreach (NotificationDetail Noti in await App.Database.GetNotificationsAsync(alarm.AlarmId))
                    {
                        await CrossNotifications.Current.Cancel(Noti.NotificationId);
                    }
                    App.Database.DeleteNotiAsync(alarm.AlarmId);
                }
                else
                {
                    //IF THE ALARM IS OFF

                    await App.Database.UpdateAlarmAsync(alarm.AlarmId, true);
                    Console.WriteLine("ON");
                    LoadListview();


                    //notification call....
                    DateTime date = DateTime.ParseExact(alarm.Time, "hh:mm tt", System.Globalization.CultureInfo.CurrentCulture);
                    // The repeat text is split on single spaces and matched case-insensitively;
                    // any unmatched token schedules nothing.
                    string[] RepeatDays = alarm.repeation.Split(' ');                   
                    // Each token is handled on its own. A repeated token such as "Mon Mon" calls
                    // SetNotifications twice for the same weekday.
                    foreach (string day in RepeatDays)
                    {
                        Console.WriteLine(day);
                        
                        if (day.ToLower() == "mon")
                        { 
                            // Today's year, month and day are passed as the scan start.
                            // SetNotifications ignores matching days before today.
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Monday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "tue")
                        {
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Tuesday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "wed")
                        {
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Wednesday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "thu")
                        {
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Thursday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "fri")
                        {
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Friday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "sat")
                        {
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Saturday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "sun")
                        {
                            SetNotifications(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DayOfWeek.Sunday, date, alarm.Labels, alarm.AlarmId);
                        }
                        else if (day.ToLower() == "never")
                        {

                            // With "never", only this single notification is sent, so it rings
                            // once.
                            var notification = new Plugin.Notifications.Notification();
                                                      
                            notification.Title = alarm.Labels;
                            notification.Message = "";
                            // Only iOS and Android get a named sound. UWP leaves Sound unset.
                            switch (Device.RuntimePlatform)
                            {
                                case Device.iOS:
                                    notification.Sound = "Loud.caf";
                                        break;
                                case Device.Android:
                                    notification.Sound = "analogwatchalarm";
                                        break;
                                case Device.UWP:
                                        break;
                                }
                                notification.Vibrate = true;
                            // A one-time ring is scheduled for later today, or for tomorrow if the
                            // picked time has already passed.
                            double min = date.TimeOfDay.TotalMinutes - DateTime.Now.TimeOfDay.TotalMinutes;
                            // Example: alarm 07:00 is 420 minutes and now is 22:00, or 1320
                            // minutes, so min is -900. Adding 1440 gives 540 minutes, which is
                            // 07:00 tomorrow. An alarm time equal to now also becomes 1440, a full
                            // day ahead.
                            if (min <= 0)
                                min += 1440;
                            if (min > 0)

                            {
                                // When is a delay measured from now, not a clock time.
                                notification.When = TimeSpan.FromMinutes(min);
                                await CrossNotifications.Current.Send(notification);
                                Console.WriteLine("itna min bad bja ga " + min);
                                // The id is read after Send and saved with the alarm id. This is
                                // what the off branch and delHandle_Clicked use to cancel it.
                                NotificationDetail not = new NotificationDetail
                                {
                                    NotificationId = notification.Id.Value,
                                    AlarmId = alarm.AlarmId
                                };
                                Console.WriteLine(await App.Database.SaveNotificationAsync(not));
                            }

                            
                        }
						
                      }   
						
                }
                // The tapped model is not updated, because LoadListview built new models, so this
                // prints the status from before the tap.
                Console.WriteLine("yh new status =   " + alarm.status);

                ((ListView)sender).SelectedItem = null;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Console.WriteLine("appear");
            if (reloadList)
            {
                // Only the first appearance loads, unless reloadList is set back to true.
                LoadListview();
                reloadList = false;
            }
        }

        /// <summary>
        /// Because it is async void, callers cannot wait for it. The new collection is assigned to
        /// ItemsSource only after the database query finishes.
        /// </summary>
        private async void LoadListview()
        {
            Alarms = new ObservableCollection<AlarmModel>();

            List<AlarmDetails> allAlarms = await App.Database.GetAlarmAsync();

            foreach (AlarmDetails alarm in allAlarms)
            {
                string statusText = "";
                Color statusColor;
                if (alarm.Status)
                {
                    // These exact strings are what the tap handler compares against.
                    statusText = "ON";
                    statusColor = Color.FromHex("#2199ef");
                }
                else
                {
                    statusText = "OFF";
                    statusColor = Color.FromHex("2f4f4f");
                }
                // Time uses the same "hh:mm tt" format and current culture as the ParseExact call
                // in the tap handler. Substring(7) drops the first seven characters of the stored
                // repeat text. It yields "" for text of exactly seven characters and throws
                // ArgumentOutOfRangeException for shorter text.
                Alarms.Add(new AlarmModel
                {
                    Time = alarm.AlarmTime.ToString("hh:mm tt"),
                    Labels = alarm.AlarmName,
                    repeation = alarm.repeatitionDays.Substring(7),
                    AlarmId = alarm.AlarmId,
                    Status = alarm.Status,
                    status = statusText,
                    color1 = statusColor
                });
            }
  
            lstView.ItemsSource = Alarms;
        }

        private async void AddHandle_Clicked(object sender, EventArgs e)
        {
            // The new page is pushed first, and the ad is shown only after the push completes.
            await Navigation.PushAsync(new CreateAlarm());
            await CrossAdmobManager.Current.Show(null);
        }


       
        /// <summary>
        /// Scans day numbers from 1 upward, each counted from the 1st of the given month. For every
        /// day whose weekday equals dayName, it sends a one-shot notification if that day is after
        /// today, or if it is today and the time is still ahead. Days before today are skipped.
        /// Each sent id is saved against alarmid.
        /// </summary>
        private async void SetNotifications(int year, int month, int date, DayOfWeek dayName, DateTime datetime,string lable,long alarmid)
        {
            // Used only for its Gregorian calendar, to get the number of days in the month.
            var ci = new System.Globalization.CultureInfo("en-US");
            // The remaining days of the current month are scanned, or the coming week where it
            // runs into the next month, so each weekday's next occurrence is always covered.
            for (int i = 1; i <= Math.Max(ci.Calendar.GetDaysInMonth(year, month), date + 7); i++)
            {

                // Each matching weekday in the days scanned gets its own one-shot
                // notification; nothing here repeats them weekly.
                if (new DateTime(year, month, 1).AddDays(i - 1).DayOfWeek == dayName)

                {

                    // Example: today is the 10th and the time is now 20:00 (1200 minutes), with
                    // the alarm at 07:00 (420). For a match on the 12th, daysAhead is 2, so min is
                    // 2880 + 420 + 240 - 1440 = 2100 minutes, or 35 hours, which lands on the 12th
                    // at 07:00. The +1440 and -1440 cancel out, leaving daysAhead*1440 plus the
                    // alarm minutes minus the current minutes.
                    if (i > date)
                    {
                        Console.WriteLine("if chlaaa hh     ");
                        Console.WriteLine("yh date hgi  " + i + " picker asa  " + datetime.TimeOfDay.TotalMinutes + "  remainin day " + (1440 - DateTime.Now.TimeOfDay.TotalMinutes));
                        // Day numbers past the end of the month still work here. On the 28th of a
                        // 30-day month, i runs up to 35, and AddDays turns 31 to 35 into the 1st
                        // to 5th of next month.
                        int daysAhead = (i - date);
                        Console.WriteLine("itna din bd    " + daysAhead);
                        double min = (daysAhead * 1440) + (datetime.TimeOfDay.TotalMinutes) + (1440 - DateTime.Now.TimeOfDay.TotalMinutes)-1440;
                        var notification = new Plugin.Notifications.Notification();
                        notification.Title = lable;
                        notification.Message = "";
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                notification.Sound = "Loud.caf";
                                break;
                            case Device.Android:
                                notification.Sound = "analogwatchalarm";
                                break;
                            case Device.UWP:
                                break;
                        }
                        notification.Vibrate = true;
                        if (min > 0)

                        {
                            notification.When = TimeSpan.FromMinutes(min);
                            await CrossNotifications.Current.Send(notification);
                            Console.WriteLine("itna min bad bja ga " + min);
                            NotificationDetail not = new NotificationDetail
                            {
                                NotificationId = notification.Id.Value,
                                AlarmId = alarmid
                            };
                            Console.WriteLine(await App.Database.SaveNotificationAsync(not));
                        }

                    }

                    else if (i == date)
                    {
                        Console.WriteLine("else chlaaa hh  i   ");
                        var notification = new Plugin.Notifications.Notification();
                        notification.Title = lable;
                        notification.Message = "";
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                notification.Sound = "Loud.caf";
                                break;
                            case Device.Android:
                                notification.Sound = "analogwatchalarm";
                                break;
                            case Device.UWP:
                                break;
                        }
                        notification.Vibrate = true;
                        // Example: now 06:30 (390) and alarm 07:00 (420) give 30 minutes. If the
                        // time has already passed, min is zero or less and nothing is sent for
                        // today.
                        double min = datetime.TimeOfDay.TotalMinutes - DateTime.Now.TimeOfDay.TotalMinutes;
                        Console.WriteLine("itna min bad bja ga " + min);
                        notification.When = TimeSpan.FromMinutes(min);
                        if(min > 0)
                        {
                            await CrossNotifications.Current.Send(notification);

                            NotificationDetail not = new NotificationDetail
                            {
                                NotificationId = notification.Id.Value,
                                AlarmId = alarmid
                            };
                            Console.WriteLine(await App.Database.SaveNotificationAsync(not));
                        }
                       
                    }
                }
            }
        }
        
        private async void delHandle_Clicked(object sender, EventArgs e)
        {
            Console.WriteLine("del pressed");
            // The context-menu item's BindingContext is the row's AlarmModel. Anything else
            // becomes null and the handler stops.
            var alarm = (sender as MenuItem).BindingContext as AlarmModel;
            if (alarm == null)
                return;

            Console.WriteLine("id =   " + alarm.AlarmId);
            // The delete is not awaited, so it runs while the notification records are fetched
            // below.
            App.Database.DeleteAlarmAsync(alarm.AlarmId);
            // Removing the row from the bound ObservableCollection updates the list without a
            // reload. This relies on Alarms being the collection LoadListview assigned.
            Alarms.Remove(alarm);
            
            // Same cancel-then-delete sequence as the off branch of the tap handler, using the ids
            // saved when the alarm was scheduled.
            foreach( NotificationDetail not in await App.Database.GetNotificationsAsync(alarm.AlarmId))
            {
                await CrossNotifications.Current.Cancel(not.NotificationId);
                Console.WriteLine("cancelled  !!!");
            }
            App.Database.DeleteNotiAsync(alarm.AlarmId);

        }
    }
}
