/*
 * Row of the AlarmDetails table, where sqlite-net maps each public property to a column and fills
 * AlarmId on insert.
 */
using System;
using SQLite;

namespace AlarmClock
{
    /// <summary>
    /// A stored alarm.
    /// </summary>
    public class AlarmDetails
    {
        [PrimaryKey, AutoIncrement]
        public long AlarmId { get; set; }
        public string AlarmName { get; set; }
        /// <summary>
        /// The tests store text such as "Repeat    Mon Thu " or "Repeat    Never" here.
        /// </summary>
        public string repeatitionDays { get; set; }
        public DateTime AlarmTime { get; set; }
        public bool Status { get; set; }
    }
}
