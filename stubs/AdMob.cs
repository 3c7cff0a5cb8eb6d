// Stand-in for Xamarinos.AdMob.Forms: a plain stand-in for the ad service. The banner is a blank view
// that holds its ad unit id; the interstitial completes at once. No ad is fetched.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarinos.AdMob.Forms
{
    public class AdBanner : View
    {
        public string AdID { get; set; }
    }

    public class AdmobManager
    {
        public Task Show(string adUnitId = null) => Task.CompletedTask;
    }

    public static class CrossAdmobManager
    {
        public static AdmobManager Current { get; } = new AdmobManager();
    }
}
