/*
 * Converts between Unix-epoch second counts, .NET ticks and DateTime values, and compares or
 * counts calendar days in UTC or local time. Epoch conversions build a 1970-01-01 DateTime with
 * unspecified Kind and add or subtract whole seconds, and the day helpers pass those results to
 * IsTheSameDay. TimeElapsedSecondsUtcToday is the only member with state: it samples
 * DoodlePlatform.GetSynServerTimeSec once and then extends that reading with the local real-time
 * clock.
 */
using System;
using UnityEngine;

public class TimeHelper
{
    private static int realTimeStart;
    private static int timeSecondsElapsedTodayStamp = -1;

    /// <summary>
    /// The first read fixes the seconds-of-day and the realtimeSinceStartup that go with it. Later
    /// reads add the real seconds since then, so GetSynServerTimeSec is called only once.
    /// </summary>
    public static int TimeElapsedSecondsUtcToday
    {
        get
        {
            if (timeSecondsElapsedTodayStamp == -1)
            {
                timeSecondsElapsedTodayStamp = TimeSecondsElapsedToday(DoodlePlatform.GetSynServerTimeSec());

                realTimeStart = (int)Time.realtimeSinceStartup;
            }

            return (int)(timeSecondsElapsedTodayStamp + (Time.realtimeSinceStartup - realTimeStart));
        }
    }


    /// <summary>
    /// ToLocalTime treats the unspecified-Kind sum as UTC, so the local offset is applied exactly
    /// once.
    /// </summary>
    public static DateTime JavaUtcSecondToLocalDateTime(long second)
    {
        var start = new DateTime(new DateTime(1970, 1, 1).Ticks);
        var dt2 = start.AddSeconds(second);
        return dt2.ToLocalTime();
    }

    public static DateTime JavaUtcSecondToUtcDateTime(long second)
    {
        var start = new DateTime(new DateTime(1970, 1, 1).Ticks);
        return start.AddSeconds(second);
    }

    public static long Ticks2Second(long ticks)
    {
        // Integer division truncates toward zero and drops any sub-second remainder.
        return ticks/TimeSpan.TicksPerSecond;
    }

    public static long DateTimeNow2JavaUtcSecond()
    {
        var start = new DateTime(new DateTime(1970, 1, 1).Ticks);
        // The epoch's ticks divided by TicksPerSecond give 62135596800, the seconds from year 1 to
        // 1970. Removing them leaves seconds since the epoch.
        var dt2 = DateTime.UtcNow.AddSeconds(-Ticks2Second(start.Ticks));
        return Ticks2Second(dt2.Ticks);
    }

    public static int TimeSecondsElapsedToday(long utc)
    {
        var t = JavaUtcSecondToUtcDateTime(utc);
        // Example: 90061 is 1970-01-02 01:01:01 UTC, which gives 3600 + 60 + 1 = 3661.
        return t.Hour*60*60 + t.Minute*60 + t.Second;
    }

    public static long DateTime2JavaUtcSecond(DateTime t)
    {
        var start = new DateTime(new DateTime(1970, 1, 1).Ticks);
        // The Kind of t is never consulted, so a local time yields its wall-clock value rather
        // than true UTC seconds.
        var dt2 = t.AddSeconds(-Ticks2Second(start.Ticks));
        return Ticks2Second(dt2.Ticks);
    }

    public static bool IsTheSameDay(DateTime a, DateTime b)
    {
        return a.Year == b.Year && a.DayOfYear == b.DayOfYear;
    }

    public static bool IsTheSameTickDay(long tick1, long tick2)
    {
        return IsTheSameDay(new DateTime(tick1), new DateTime(tick2));
    }

    /// <summary>
    /// 传入时间的UTC时间是否同一天，输出是Local时间
    /// </summary>
    public static bool IsTheSameLocalDay(long utcSec0, long utcSec1)
    {
        var dt0 = JavaUtcSecondToLocalDateTime(utcSec0);
        var dt1 = JavaUtcSecondToLocalDateTime(utcSec1);
        return IsTheSameDay(dt0, dt1);
    }

    public static bool IsTheSameUtcDay(long utcSec0, long utcSec1)
    {
        var dt0 = JavaUtcSecondToUtcDateTime(utcSec0);
        var dt1 = JavaUtcSecondToUtcDateTime(utcSec1);
        return IsTheSameDay(dt0, dt1);
    }

    /// <summary>
    /// 相差几天（传入的时间UTC，输出结果是本地时间）
    /// </summary>
    public static int GapDay(long utcSec0, long utcSec1)
    {
        if (utcSec0 > utcSec1)
        {
            var tmp = utcSec0;
            utcSec0 = utcSec1;
            utcSec1 = tmp;
        }
        var dt0 = JavaUtcSecondToLocalDateTime(utcSec0);
        var dt1 = JavaUtcSecondToLocalDateTime(utcSec1);
        var gap = 0;
        // Steps the earlier local date forward one day at a time until year and day-of-year match.
        // For example, 23:00 one day to 01:00 the next gives 1, and because of the swap the result
        // is never negative.
        while (dt0.DayOfYear != dt1.DayOfYear || dt0.Year != dt1.Year)
        {
            dt0 = dt0.AddDays(1);
            gap++;
        }
        return gap;
    }
}
