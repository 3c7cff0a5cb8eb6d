namespace AlarmClock.ViewModels
{
    /// <summary>
    /// One row of the stopwatch's lap list.
    /// </summary>
    public class LapsModel
    {
        public string laps { get; set; }
    }
}
