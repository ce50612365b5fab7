// Part of the stand-in portal (stubs/Server): reads and writes the dates and times of data.json
// and of the app's requests, always in the invariant culture.
using System.Globalization;

namespace StandInPortal.Portal;

/// <summary>
/// Date and time helpers. data.json may give a date as "today", "today+3" or "today-20"
/// (optionally followed by " HH:mm"), so the seeded bookings stay in the future; the state turns
/// them into absolute "yyyy-MM-dd" dates when it loads.
/// </summary>
public static class Dates
{
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static readonly string[] DayFormats = { "yyyy-MM-dd", "yyyy-M-d", "MM/dd/yyyy", "M/d/yyyy", "dd MMM yyyy", "MMM dd yyyy", "ddd, dd MMM yyyy" };

    static readonly string[] TimeFormats = { "HH:mm", "H:mm", "HH:mm:ss", "hh:mm tt", "h:mm tt", "hh:mmtt", "h:mmtt" };

    static readonly string[] MomentFormats = { "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "MMM dd yyyy hh:mm tt", "MMM d yyyy hh:mm tt", "MMM dd yyyy h:mm tt", "yyyy-MM-dd hh:mm tt" };

    /// <summary>
    /// "today", "today+N" or "today-N", with or without a time after a space, becomes an
    /// absolute date; any other text comes back unchanged.
    /// </summary>
    public static string Absolute(string text, DateTime today)
    {
        if (string.IsNullOrWhiteSpace(text) || !text.TrimStart().StartsWith("today", StringComparison.OrdinalIgnoreCase))
            return text;
        var trimmed = text.Trim();
        var space = trimmed.IndexOf(' ');
        var datePart = space < 0 ? trimmed : trimmed.Substring(0, space);
        var rest = space < 0 ? "" : trimmed.Substring(space);
        var offset = datePart.Length > 5 ? int.Parse(datePart.Substring(5), Inv) : 0;
        return today.AddDays(offset).ToString("yyyy-MM-dd", Inv) + rest;
    }

    public static bool TryDay(string text, out DateTime day)
    {
        day = default;
        if (string.IsNullOrWhiteSpace(text))
            return false;
        text = text.Trim();
        if (DateTime.TryParseExact(text, DayFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out day))
            return true;
        if (DateTime.TryParse(text, Inv, DateTimeStyles.AllowWhiteSpaces, out day))
        {
            day = day.Date;
            return true;
        }
        return false;
    }

    public static DateTime Day(string text) => TryDay(text, out var day) ? day : DateTime.MinValue;

    public static bool TryTime(string text, out TimeSpan time)
    {
        time = default;
        if (string.IsNullOrWhiteSpace(text))
            return false;
        if (DateTime.TryParseExact(text.Trim().ToUpperInvariant(), TimeFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out var moment))
        {
            time = moment.TimeOfDay;
            return true;
        }
        return false;
    }

    public static TimeSpan Time(string text) => TryTime(text, out var time) ? time : TimeSpan.Zero;

    /// <summary>
    /// A date with a time: "yyyy-MM-dd HH:mm" as data.json has it, or "MMM dd yyyy hh:mm tt" as
    /// the app's cart lines carry it.
    /// </summary>
    public static bool TryMoment(string text, out DateTime moment)
    {
        moment = default;
        if (string.IsNullOrWhiteSpace(text))
            return false;
        text = string.Join(' ', text.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        if (DateTime.TryParseExact(text, MomentFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out moment))
            return true;
        return DateTime.TryParse(text, Inv, DateTimeStyles.AllowWhiteSpaces, out moment);
    }

    public static DateTime Moment(string text) => TryMoment(text, out var moment) ? moment : DateTime.MinValue;

    public static string Iso(DateTime day) => day.ToString("yyyy-MM-dd", Inv);

    public static string IsoMoment(DateTime moment) => moment.ToString("yyyy-MM-dd HH:mm", Inv);

    /// <summary>"09:30".</summary>
    public static string Hhmm(TimeSpan time) => DateTime.MinValue.Add(time).ToString("HH:mm", Inv);

    /// <summary>"09:30 AM".</summary>
    public static string Clock12(TimeSpan time) => DateTime.MinValue.Add(time).ToString("hh:mm tt", Inv);

    /// <summary>"Feb 05 2024 09:30 AM", the form of the app's cart slots.</summary>
    public static string CartSlot(DateTime moment) => moment.ToString("MMM dd yyyy hh:mm tt", Inv);

    /// <summary>"Feb 05, 2024 09:30 AM", as lists show a booked time.</summary>
    public static string Display(DateTime moment) => moment.ToString("MMM dd, yyyy hh:mm tt", Inv);

    public static string DisplayDay(DateTime day) => day.ToString("MM/dd/yyyy", Inv);

    /// <summary>"Mon" .. "Sun", the keys of the opening and working hours.</summary>
    public static string DayKey(DateTime day) => day.ToString("ddd", Inv);

    /// <summary>
    /// "09:00-17:00" into its two times; false for an empty or unreadable window (closed).
    /// </summary>
    public static bool TryWindow(string text, out TimeSpan from, out TimeSpan to)
    {
        from = to = default;
        if (string.IsNullOrWhiteSpace(text))
            return false;
        var parts = text.Split('-', 2);
        return parts.Length == 2 && TryTime(parts[0], out from) && TryTime(parts[1], out to) && to > from;
    }
}
