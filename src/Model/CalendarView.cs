/*
 * Maps the CalendarView enum to the view names the script calendar takes;
 * CalendarSetting.InitialView and FullCalendar.ChangeView both go through Translate. The enum
 * values are grouped by view family in tens, with the resource timelines from 100.
 */
namespace LANDELIN.FullCalendar.Blazor.Model;

public static class CalendarViewTranslate
{
    public static readonly string ListDay = "listDay";
    public static readonly string ListWeek = "listWeek";
    public static readonly string ListMonth = "listMonth";
    public static readonly string ListYear = "listYear";
    public static readonly string DayGridDay = "dayGridDay";
    public static readonly string DayGridWeek = "dayGridWeek";
    public static readonly string DayGridMonth = "dayGridMonth";
    public static readonly string DayGridYear = "dayGridYear";
    public static readonly string TimeGridDay = "timeGridDay";
    public static readonly string TimeGridWeek = "timeGridWeek";
    /// <summary>
    /// The stack and non-stack multi-month views share one name; CalendarSetting sets
    /// multiMonthMaxColumns to 1 for the stack case.
    /// </summary>
    public static readonly string MultiMonthYearStack = "multiMonthYear";
    public static readonly string MultiMonthYear = "multiMonthYear";
    public static readonly string ResourceTimelineDay = "resourceTimelineDay";
    public static readonly string ResourceTimelineWeek = "resourceTimelineWeek";
    public static readonly string ResourceTimelineMonth = "resourceTimelineMonth";

    /// <summary>
    /// A value that is no member, such as (CalendarView)0, hits the default arm and yields
    /// dayGridMonth.
    /// </summary>
    public static string Translate(CalendarView view) => view switch
    {
        CalendarView.ListDay => ListDay,
        CalendarView.ListWeek => ListWeek,
        CalendarView.ListMonth => ListMonth,
        CalendarView.ListYear => ListYear,
        CalendarView.DayGridDay => DayGridDay,
        CalendarView.DayGridWeek => DayGridWeek,
        CalendarView.DayGridMonth => DayGridMonth,
        CalendarView.DayGridYear => DayGridYear,
        CalendarView.TimeGridDay => TimeGridDay,
        CalendarView.TimeGridWeek => TimeGridWeek,
        CalendarView.MultiMonthYearStack => MultiMonthYearStack,
        CalendarView.MultiMonthYear => MultiMonthYear,
        CalendarView.ResourceTimelineDay => ResourceTimelineDay,
        CalendarView.ResourceTimelineWeek => ResourceTimelineWeek,
        CalendarView.ResourceTimelineMonth => ResourceTimelineMonth,
        _ => DayGridMonth,
    };
}

public enum CalendarView
{
    #region LIST
    ListDay = 10,
    ListWeek = 11,
    ListMonth = 12,
    ListYear = 13,
    #endregion

    #region DAY GRID

    DayGridDay = 20,
    DayGridWeek = 21,
    DayGridMonth = 22,
    DayGridYear = 23,

    #endregion

    #region TIME GRID

    TimeGridDay = 30,
    TimeGridWeek = 31,

    #endregion

    #region DAY MULTIMONTH

    MultiMonthYearStack = 40,
    MultiMonthYear = 41,

    #endregion

    #region RESOURCE TIMELINE

    ResourceTimelineDay = 100,
    ResourceTimelineWeek = 101,
    ResourceTimelineMonth = 102,

    #endregion
}
