namespace AlarmClock
{
    /// <summary>
    /// An item of the repeat-day picker.
    /// </summary>
    public class CheckItem
    {
        public string Name { get; set; }
    }
}
