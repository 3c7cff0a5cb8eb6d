namespace AlarmClock
{
    /// <summary>
    /// Implemented by each platform: where the app's database file lives.
    /// </summary>
    public interface ISqlite
    {
        string GetLocalFilePath(string fileName);
    }
}
