namespace AlarmClock
{
    /// <summary>
    /// Which scheduled notification belongs to which alarm.
    /// </summary>
    public class NotificationDetail
    {
        public int NotificationId { get; set; }
        public long AlarmId { get; set; }
    }
}
