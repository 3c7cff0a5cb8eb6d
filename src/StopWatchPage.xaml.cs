/*
 * Runs a stopwatch that counts hundredths of a second with a repeating device timer and shows them
 * in three labels. The parity of toggle is the shared running state: even means running and odd
 * means stopped. Start flips it, and each timer tick reads it to keep counting or to stop. Reset
 * reads it to either record a lap or clear everything.
 */
using System;
using System.Collections.ObjectModel;
using AlarmClock.ViewModels;
using Xamarin.Forms;
using Xamarinos.AdMob.Forms;

namespace AlarmClock
{
    public partial class StopWatchPage : ContentPage
    {
        public ObservableCollection<LapsModel> Laps { get; set; }

        long min;
        long sec;
        long tim;
        /// <summary>
        /// Starts odd, so the page opens stopped.
        /// </summary>
        int toggle = 1;

        public StopWatchPage()
        {
            InitializeComponent();

            Laps = new ObservableCollection<LapsModel>();
            lstView.ItemsSource = Laps;

            // Clears the selection after a tap so rows do not stay highlighted.
            lstView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                ((ListView)sender).SelectedItem = null;
            };

            var ad = new AdBanner { AdID = "ca-app-pub-0000000000000000/0000000000" };
            banView.Children.Add(ad);
        }

        async private void resetHandle_Clicked(object sender, EventArgs e)
        {
            // While running, this button acts as Lap and puts the newest lap first, for example
            // "01:23:45".
            if (toggle % 2 == 0)
            {
                Laps.Insert(0, new LapsModel { laps = lbl_stopwatch1.Text + lbl_stopwatch2.Text + lbl_stopwatch3.Text });

            }
            else
            {
                min = 0;
                sec = 0;
                tim = 0;
                lbl_stopwatch1.Text = "00";
                lbl_stopwatch2.Text = ":00";
                lbl_stopwatch3.Text = ":00";
                Laps.Clear();
                await CrossAdmobManager.Current.Show();

            }

        }

        void startHandle_Clicked(object sender, EventArgs e)
        {

            // Each tick adds one hundredth; toggle was already incremented before the first tick
            // runs.
            Device.StartTimer(TimeSpan.FromSeconds(0.01), () =>
            {
                if (toggle % 2 == 0)
                {
                    btn_start.Text = "Stop";
                    btn_reset.Text = "Lap";
                    btn_start.BackgroundColor = Color.Red;
                    tim = tim + 1;

                    // 100 ticks make one second, and 60 seconds carry into the minutes.
                    if (tim == 100)
                    {
                        sec = sec + 1;
                        tim = 0;
                        lbl_stopwatch2.Text = ":" + sec.ToString("D2");
                    }

                    if (sec == 60)
                    {
                        sec = 0;
                        min = min + 1;
                        lbl_stopwatch1.Text = min.ToString("D2");
                        lbl_stopwatch2.Text = ":" + sec.ToString("D2");
                    }
                    lbl_stopwatch3.Text = ":" + tim.ToString("D2");
                    // Returning false ends this timer.
                    if (min == 59)
                        return false;

                    return true;
                }
                else
                {
                    btn_start.Text = "Start";
                    btn_reset.Text = "Reset";
                    btn_start.BackgroundColor = Color.FromHex("#2199ef");
                    return false;
                }
            });

            // A second click makes toggle odd, so the running timer's next tick takes the else
            // branch and ends.
            toggle++;

        }

    }

}
