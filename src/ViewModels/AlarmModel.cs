/*
 * Plain data for one alarm-list row: formatted strings, the alarm's id, its on/off flag and a
 * Color. Nothing here raises change notifications.
 */
using Xamarin.Forms;

namespace AlarmClock.ViewModels
{
    /// <summary>
    /// One row of the alarm list.
    /// </summary>
    public class AlarmModel
    {
        public string Time { get; set; }
        public string Labels { get; set; }
        public string repeation { get; set; }
        public long AlarmId { get; set; }
        public bool Status { get; set; }
        public string status { get; set; }
        public Color color1 { get; set; }
    }
}
