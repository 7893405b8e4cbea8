/*
 * Holds the calendar options serialized for initFullCalendar. Several values are kept in .NET
 * types and marked JsonIgnore, and read-only properties derive the JSON fields from them: Culture
 * it-IT yields locale it and fullLocale it-IT, FirstDayOfWeek Monday yields firstDay 1, and
 * CalendarView picks initialView.
 */
using System;
using System.Globalization;
using System.Text.Json.Serialization;

namespace LANDELIN.FullCalendar.Blazor.Model;

public class CalendarSetting
{
    /// <summary>
    /// If Culture is set to null, the fallbacks still send it and it-IT.
    /// </summary>
    [JsonPropertyName("locale")]
    public string Locale { get => this.Culture?.TwoLetterISOLanguageName ?? "it"; }

    [JsonIgnore]
    public CultureInfo Culture { get; set; } = new CultureInfo("it-IT");

    [JsonPropertyName("fullLocale")]
    public string FullLocale { get => this.Culture?.Name ?? "it-IT"; }

    [JsonIgnore]
    public DayOfWeek FirstDayOfWeek { get; set; } = DayOfWeek.Monday;

    /// <summary>
    /// DayOfWeek counts from Sunday as 0, so Monday is sent as 1.
    /// </summary>
    [JsonPropertyName("firstDay")]
    public int FirstDay { get => (int)this.FirstDayOfWeek; }

    [JsonPropertyName("selectable")]
    public bool DaySelectable { get; set; } = false;

    [JsonPropertyName("nowIndicator")]
    public bool NowIndicator { get; set; } = true;

    [JsonPropertyName("weekNumbers")]
    public bool ShowWeekNumber { get; set; } = true;

    [JsonPropertyName("weekText")]
    public string WeekNumberText { get; set; } = string.Empty;

    [JsonPropertyName("debug")]
    public bool Debug { get; set; }

    [JsonIgnore]
    public CalendarView CalendarView { get; set; } = CalendarView.DayGridMonth;

    [JsonPropertyName("initialView")]
    public string InitialView { get => CalendarViewTranslate.Translate(this.CalendarView); }

    [JsonPropertyName("editable")]
    public bool Editable { get; set; } = true;

    [JsonPropertyName("dayMaxEvents")]
    public bool DayMaxEvents { get; set; } = true;

    /// <summary>
    /// Emitted as 1 only for MultiMonthYearStack; for any other view it is null and left out of the
    /// JSON. It is the only field that tells the stack view from MultiMonthYear, since both send
    /// the same view name.
    /// </summary>
    [JsonPropertyName("multiMonthMaxColumns")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? MultiMonthMaxColumns
    {
        get
        {
            if (this.CalendarView == CalendarView.MultiMonthYearStack)
            {
                return 1;
            }
            return null;
        }
    }

    [JsonPropertyName("headerToolbar")]
    public CalendarHeaderToolbarSettings HeaderToolbar { get; set; }
}
