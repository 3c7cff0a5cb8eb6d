/*
 * Wraps one synchronous sqlite-net connection behind Task-returning methods. Each call runs its
 * SQL at once and returns an already-completed task, so awaiting it or reading .Result gives the
 * same value without blocking. The constructor creates both tables if they are absent, and
 * NotificationDetail rows pair scheduled notification ids with an alarm's AlarmId.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace AlarmClock
{
    /// <summary>
    /// The app's database. Its calls run on one connection as they are made, so a read always
    /// sees every change asked for before it, awaited or not.
    /// </summary>
    public class DataAccess
    {
        readonly SQLiteConnection database;

        public DataAccess(string dbPath)
        {
            database = new SQLiteConnection(dbPath);
            // CreateTable keeps an existing table and its rows, so reopening the same file keeps
            // the stored alarms.
            database.CreateTable<AlarmDetails>();
            database.CreateTable<NotificationDetail>();
        }

        public Task<List<AlarmDetails>> GetAlarmAsync()
        {
            return Task.FromResult(database.Table<AlarmDetails>().ToList());
        }

        public Task<int> SaveAlarmAsync(AlarmDetails alarm)
        {
            // Insert writes the AutoIncrement AlarmId back into the alarm object, so the caller
            // can read it afterwards.
            return Task.FromResult(database.Insert(alarm));
        }

        public Task<int> UpdateAlarmAsync(long alarmId, bool status)
        {
            return Task.FromResult(database.Execute("UPDATE AlarmDetails SET Status = ? WHERE AlarmId = ?", status, alarmId));
        }

        public Task<int> DeleteAlarmAsync(long alarmId)
        {
            // Deletes by primary key only; that alarm's NotificationDetail rows stay until
            // DeleteNotiAsync removes them.
            return Task.FromResult(database.Delete<AlarmDetails>(alarmId));
        }

        public Task<long> GetMaxAlarmID()
        {
            // Because AlarmId autoincrements, this is the id of the alarm inserted last.
            return Task.FromResult(database.ExecuteScalar<long>("SELECT MAX(AlarmId) FROM AlarmDetails"));
        }

        public Task<int> SaveNotificationAsync(NotificationDetail notification)
        {
            return Task.FromResult(database.Insert(notification));
        }

        public Task<List<NotificationDetail>> GetNotificationsAsync(long alarmId)
        {
            return Task.FromResult(database.Table<NotificationDetail>().Where(n => n.AlarmId == alarmId).ToList());
        }

        public Task<int> DeleteNotiAsync(long alarmId)
        {
            return Task.FromResult(database.Execute("DELETE FROM NotificationDetail WHERE AlarmId = ?", alarmId));
        }
    }
}
