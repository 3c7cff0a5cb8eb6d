/*
 * Runs a countdown timer page. Three pickers store hours, minutes and seconds in hr, min and sec,
 * and one button alternates between starting and stopping a countdown that ticks once a second and
 * updates three labels. The parity of toggle decides what the button does, and timeControl and
 * runs tell the repeating tick callback when to stop. Reset zeroes the time and clears the
 * pickers. Start and reset stay disabled until a picker gets a value and are disabled again when
 * the countdown reaches zero, and an AdBanner is added to banView.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarinos.AdMob.Forms;

namespace AlarmClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimerPage : ContentPage
    {
        /// <summary>
        /// Even values mean the button starts a countdown and odd values mean it stops one. It goes
        /// up once per handled press and once more when a countdown finishes, so after either
        /// ending the next press starts a countdown.
        /// </summary>
        int toggle;
        long min;
        long sec;
        long hr;
        /// <summary>
        /// True while a countdown is live; the tick callback returns it, so setting it false ends
        /// the repeating timer.
        /// </summary>
        bool timeControl;
        /// <summary>
        /// Counts countdowns started; each tick compares its own captured number against this, so
        /// only ticks of the latest countdown take effect.
        /// </summary>
        int runs;

		public TimerPage()
		{
            InitializeComponent();
            if (btn_reset.IsEnabled)
            {
                btn_reset.IsEnabled = false;
            }
            if (btn_start.IsEnabled)
            {
                btn_start.IsEnabled = false;
            }

            // Hours get items 0 to 24, and minutes and seconds get 0 to 60. Each item's text is
            // its own number, so the selected item parses straight back to that value.
            for (int i = 0; i <= 60; i++)
            {
                if (i <= 24)
                {
                    hrpicker.Items.Add(i.ToString());

                }

                mnpicker.Items.Add(i.ToString());
                secpicker.Items.Add(i.ToString());
            }

            hrpicker.SelectedIndexChanged += (sender, args) =>
            {
                // Clearing a picker to index -1, as reset and the end of a countdown do, also
                // raises this event; the guard then leaves the stored value and the buttons
                // unchanged.
                if (hrpicker.SelectedIndex != -1)
                {
                    string selecteditem = hrpicker.Items[hrpicker.SelectedIndex];
                    hr = int.Parse(selecteditem);

                    if (!btn_start.IsEnabled)
                        btn_start.IsEnabled = true;
                    if (!btn_reset.IsEnabled)
                        btn_reset.IsEnabled = true;
                }
            };

            mnpicker.SelectedIndexChanged += (sender, args) =>
            {
                if (mnpicker.SelectedIndex != -1)
                {
                    string selecteditem = mnpicker.Items[mnpicker.SelectedIndex];
                    min = int.Parse(selecteditem);

                    if (!btn_start.IsEnabled)
                        btn_start.IsEnabled = true;
                    if (!btn_reset.IsEnabled)
                        btn_reset.IsEnabled = true;
                }
            };

            secpicker.SelectedIndexChanged += (sender, args) =>
            {
                if (secpicker.SelectedIndex != -1)
                {
                    string selecteditem = secpicker.Items[secpicker.SelectedIndex];
                    sec = int.Parse(selecteditem);

                    if (!btn_start.IsEnabled)
                        btn_start.IsEnabled = true;
                    if (!btn_reset.IsEnabled)
                        btn_reset.IsEnabled = true;
                }
            };
            AdBanner adBanner = new AdBanner();
            adBanner.AdID = "YOUR_ADMOB_AD_UNIT_ID";
            banView.Children.Add(adBanner);
                    
        }

        private async void startHandle_Clicked(object sender, EventArgs e)
        {
            if (toggle % 2 == 0)
            {
                // A time of zero has nothing to count down, so Start does nothing.
                if (hr == 0 && min == 0 && sec == 0)
                    return;

                // The countdown is set up only after the awaited ad call completes.
                await CrossAdmobManager.Current.Show();
                if (btn_reset.IsEnabled)
                    btn_reset.IsEnabled = false;

                timeControl = true;
                btn_start.Text = "Stop";
                btn_start.BackgroundColor = Color.Red;

                lbl_stopwatch1.Text = hr.ToString("D2");
                lbl_stopwatch2.Text = ":" + min.ToString("D2");
                lbl_stopwatch3.Text = ":" + sec.ToString("D2");

                // The callback runs once a second on the UI thread and keeps repeating only while
                // it returns true, so clearing timeControl, here or in the stop branch, ends the
                // countdown on the next tick. A tick of a countdown that Stop has ended, or that a
                // later Start has replaced, ends it without counting.
                int run = ++runs;
                Device.StartTimer(TimeSpan.FromSeconds(1),() =>
                {
                    if (!timeControl || run != runs)
                        return false;

                    // Borrowing cascades. With seconds at 0 a minute is taken, and if minutes are
                    // also 0 an hour first becomes 60 minutes. Example: 01:00:00 sets min to 60
                    // and hr to 0, then sec to 60 and min to 59, and the decrement below shows
                    // 00:59:59.
                    if (sec == 0)
                    {
                        if (min == 0 && hr > 0)
                        {
                            min = 60;
                            hr--;

                            lbl_stopwatch1.Text = hr.ToString("D2");
                            lbl_stopwatch2.Text = ":" + min.ToString("D2");
                        }

                        if (min > 0)
                        {
                            sec = 60;
                            min--;
                            lbl_stopwatch2.Text = ":" + min.ToString("D2");
                        }
                    }

                    sec--;
                    lbl_stopwatch3.Text = ":" + sec.ToString("D2");


                    // On reaching zero the page goes back to its unset state, and toggle is bumped
                    // so the next press starts rather than stops.
                    if (min == 0 && hr == 0 && sec == 0)
                    {
                        timeControl = false;

                        if (btn_reset.IsEnabled)
                            btn_reset.IsEnabled = false;

                        if (btn_start.IsEnabled)
                            btn_start.IsEnabled = false;

                        hrpicker.SelectedIndex = -1;
                        secpicker.SelectedIndex = -1;
                        mnpicker.SelectedIndex = -1;
                        btn_start.IsEnabled = false;

                        toggle++;
                        btn_start.Text = "Start";
                        btn_start.TextColor = Color.White;
                        btn_start.BackgroundColor = Color.FromHex("#2199ef");

                        return timeControl;
                    }


                    return timeControl;

                });
            }
            else 
            {
                // Stopping keeps hr, min and sec, so a later Start resumes from the displayed
                // time; reset is enabled so the time can be cleared instead.
                if (!btn_reset.IsEnabled)
                    btn_reset.IsEnabled = true;

                timeControl = false;
                btn_start.Text = "Start";
                btn_start.TextColor = Color.White;
                btn_start.BackgroundColor = Color.FromHex("#2199ef");
            }
            // Runs after the await in the start branch; the zero-time return skips it, so the
            // parity stays the same.
            toggle++;
        }
        /// <summary>
        /// Zeroes the stored time and the labels and disables both buttons until a picker is chosen
        /// again. The start branch disables reset for the run, and only stopping or picking a value
        /// enables it again.
        /// </summary>
        private void resetHandle_Clicked(object sender, EventArgs e)
        {
            btn_start.Text = "Start";
            btn_start.TextColor = Color.White;

            hr = 0;
            min = 0;
            sec = 0;

            hrpicker.SelectedIndex = -1;
            secpicker.SelectedIndex = -1;
            mnpicker.SelectedIndex = -1;

            lbl_stopwatch1.Text = hr.ToString("D2");
            lbl_stopwatch2.Text = ":" + min.ToString("D2");
            lbl_stopwatch3.Text = ":" + sec.ToString("D2");

            if (btn_start.IsEnabled)
                btn_start.IsEnabled = false;

            if (btn_reset.IsEnabled)
                btn_reset.IsEnabled = false;

        }
    }
}
