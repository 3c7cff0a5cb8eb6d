/*
 * Settings page code-behind that adds an ad banner when it is built and handles three buttons.
 * Each button picks a link by Device.RuntimePlatform. The share button passes the link to
 * CrossShare, and the other two open it with Device.OpenUri.
 */
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarinos.AdMob.Forms;

namespace AlarmClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            // InitializeComponent must run first so that banView, declared in XAML, exists before
            // the banner is added to it.
            InitializeComponent();
            var banner = new AdBanner()
            {
                AdID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"
            };

            banView.Children.Add(banner);
        }

        private async void shareHandle_Clicked(object sender, EventArgs e)
        {
            // The message starts empty, and only its Url is filled per platform before it is
            // passed to CrossShare.
            var msg = new ShareMessage();

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    msg.Url = "https://ios app store link";
                    break;
                case Device.Android:
                    msg.Url = "https://play.google.com/store/apps/details?id=com.BraveLio.AlarmClock.Alarm_Clock";
                    break;
                case Device.UWP:
                    break;
            }
            // Runs on every platform, including UWP, where no Url was set.
            await CrossShare.Current.Share(msg);
        }

        private void rateHandle_Clicked(object sender, EventArgs e)
        {
            // Uses the same platform switch as sharing; UWP and unlisted platforms open nothing.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    Device.OpenUri(new Uri("http://example.com"));
                    break;
                case Device.Android:
                    Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.BraveLio.AlarmClock.Alarm_Clock"));
                    break;
                case Device.UWP:
                    break;
            }
        }

        private void moreHandle_Clicked(object sender, EventArgs e)
        {
            // Opens a developer listing page rather than this app's own page; any other platform
            // does nothing.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    Device.OpenUri(new Uri("https://itunes.apple.com/pk/app/privatephotolocker/id1319248803?mt=8"));
                    break;
                case Device.Android:
                    Device.OpenUri(new Uri("https://play.google.com/store/apps/developer?id=Zalnovel%20Free%20Mobile%20Apps&hl=en"));
                    break;
                case Device.UWP:
                    break;
            }
        }
    }
}
