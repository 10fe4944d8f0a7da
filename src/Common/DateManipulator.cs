/*
 * Converts between DateTime values and strings of zero-padded numbers joined by Delimiter, and
 * treats any date in year 3000 (FakeDate) as "no date". The formatters return an empty string for
 * such a date. The parsers return FakeDate for empty input, for a Year argument of 3000, or when
 * the DateTime constructor throws on an out-of-range part. Parsing splits the text with
 * Strings.String2Array and reads each part with Evaluations.GetLogicInteger, which yields 0 for a
 * part that is not an integer. A zero month, day or year is rejected by the constructor, so
 * non-numeric text also ends as FakeDate.
 */
using Zenravo.Common.StringHandle;
using Zenravo.Common.DataTypes;
using System;

namespace Zenravo.Common
{
    public static class DateManipulator
    {
        public const int Days = 31;
        public const int Months = 12;
        public const int FakeDay = 1;
        public const int FakeMonth = 1;
        public const int FakeYear = 3000;

        /// <summary>
        /// A new value is built on every read, and callers compare only its Year, so any moment in
        /// year 3000 counts as no date.
        /// </summary>
        public static DateTime FakeDate
        {
            get
            {
                return new DateTime(FakeYear, FakeMonth, FakeDay);
            }
        }

        /// <summary>
        /// Public and writable, and shared by the formatters and the parsers; strings written
        /// before it changes may not split correctly after the change.
        /// </summary>
        public static char Delimiter = '.';

        public static string GetMonthFromDate(DateTime dateTime)
        {
            string _Result = string.Empty;
            if (dateTime.Year != FakeDate.Year)
            {
                _Result = dateTime.Month.ToString("00");
            }
            return _Result;
        }

        public static string GetMonthAndDayFromDate(DateTime dateTime)
        {
            string _Result = string.Empty;
            if (dateTime.Year != FakeDate.Year)
            {
                // With '.' as Delimiter, month 3 and day 5 give "03.05".
                _Result = dateTime.Month.ToString("00") + Delimiter + dateTime.Day.ToString("00");
            }
            return _Result;
        }

        public static string GetDayAndMonthFromDate(DateTime dateTime)
        {
            string _Result = string.Empty;
            if (dateTime.Year != FakeDate.Year)
            {
                _Result = dateTime.Day.ToString("00") + Delimiter + dateTime.Month.ToString("00");
            }
            return _Result;
        }

        public static string GetYearAndMonthAndDayFromDate(DateTime dateTime)
        {
            string _Result = string.Empty;
            if (dateTime.Year != FakeDate.Year)
            {
                // The year is padded to four digits, so year 800 is written as "0800".
                _Result = dateTime.Year.ToString("0000") + Delimiter + dateTime.Month.ToString("00") + Delimiter + dateTime.Day.ToString("00");
            }
            return _Result;
        }

        public static string GetDayAndMonthAndYearFromDate(DateTime dateTime)
        {
            string _Result = string.Empty;
            if (dateTime.Year != FakeDate.Year)
            {
                _Result = dateTime.Day.ToString("00") + Delimiter + dateTime.Month.ToString("00") + Delimiter + dateTime.Year.ToString("0000");
            }
            return _Result;
        }

        public static DateTime GetDateFromMonth(string Month, int Year, int Day)
        {
            DateTime _Result = FakeDate;
            // The & operator evaluates both operands; if either test fails, no parsing is done and
            // FakeDate is returned.
            if ((Year != FakeDate.Year) & (Month != string.Empty))
            {
                LogicInteger _Month = Evaluations.GetLogicInteger(Month);
                try
                {
                    // A Month of "13", or "abc" (read as 0), or a Day past the end of the month
                    // makes the constructor throw, and the result becomes FakeDate.
                    _Result = new DateTime(Year, _Month.Value, Day);
                }
                catch
                {
                    _Result = FakeDate;
                }
            }
            return _Result;
        }

        public static DateTime GetDateFromMonthAndDay(string MonthAndDay, int Year)
        {
            DateTime _Result = FakeDate;
            if ((Year != FakeDate.Year) & (MonthAndDay != string.Empty))
            {
                // Only the first two parts are read, month first and then day, which matches the
                // order GetMonthAndDayFromDate writes.
                string[] _MonthAndDay = Strings.String2Array(MonthAndDay, Delimiter, 2);
                LogicInteger _Month = Evaluations.GetLogicInteger(_MonthAndDay[0]);
                LogicInteger _Day = Evaluations.GetLogicInteger(_MonthAndDay[1]);
                try
                {
                    _Result = new DateTime(Year, _Month.Value, _Day.Value);
                }
                catch
                {
                    _Result = FakeDate;
                }
            }
            return _Result;
        }

        public static DateTime GetDateFromYearAndMonthAndDay(string YYYYMMDD)
        {
            DateTime _Result = FakeDate;
            // There is no year guard here, so text whose year part is 3000 parses to a date in
            // year 3000 that callers treat as no date.
            if (YYYYMMDD != string.Empty)
            {
                string[] _YYYYMMDD = Strings.String2Array(YYYYMMDD, Delimiter, 3);
                LogicInteger _YYYY = Evaluations.GetLogicInteger(_YYYYMMDD[0]);
                LogicInteger _MM = Evaluations.GetLogicInteger(_YYYYMMDD[1]);
                LogicInteger _DD = Evaluations.GetLogicInteger(_YYYYMMDD[2]);

                try
                {
                    _Result = new DateTime(_YYYY.Value, _MM.Value, _DD.Value);
                }
                catch
                {
                    _Result = FakeDate;
                }
            }
            return _Result;
        }
    }
}
