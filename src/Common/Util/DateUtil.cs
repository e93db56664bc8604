using System;

namespace Common.Util
{
    /// <summary>
    /// Date helpers shared by the client models whose dates are also stored in the server
    /// database.
    /// </summary>
    public static class DateUtil
    {
        /// <summary>Earliest date the database keeps; anything earlier (such as an unset DateTime) becomes this.</summary>
        public static readonly DateTime MinDate = new DateTime(1900, 1, 1, 0, 0, 0);

        /// <summary>
        /// Brings date into the range the database can hold. With bCutMillisecond the fraction of
        /// a second is dropped as well, so a date read back from the database compares equal to
        /// the one written.
        /// </summary>
        public static DateTime CheckDate(this DateTime date, bool bCutMillisecond = true)
        {
            if (date < MinDate)
                return DateTime.SpecifyKind(MinDate, date.Kind);
            if (bCutMillisecond)
                return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerSecond, date.Kind);
            return date;
        }
    }
}
