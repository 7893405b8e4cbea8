/*
 * Drives the Blazor calendar component under bUnit and checks it through the script calls it
 * records: which functions it invokes, with which element id and arguments, and how values coming
 * back from script reach the host's callbacks. Tests that render go through RenderCalendar and
 * share one events collection, so the element id is always "calendar-x". Serialisation checks read
 * the JSON names that script would receive.
 */
using Bunit;
using LANDELIN.FullCalendar.Blazor.Components;
using LANDELIN.FullCalendar.Blazor.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace LANDELIN.FullCalendar.Blazor.Tests;

public class FullCalendarTests : BunitContext
{
    /// <summary>
    /// xUnit builds a new instance for each test, so events added in one test never leak into
    /// another.
    /// </summary>
    private readonly ObservableCollection<Event> events = new();

    public FullCalendarTests()
    {
        // Loose mode makes unplanned script calls return default values instead of failing, so
        // only calls whose result matters, such as calendarGetDate, need a setup, while every call
        // is still recorded.
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    // As IJSRuntime serialises arguments for script.
    private static JsonElement Json(object value) =>
        JsonSerializer.SerializeToElement(value, new JsonSerializerOptions(JsonSerializerDefaults.Web));

    private IRenderedComponent<Components.FullCalendar> RenderCalendar(
        Action<ComponentParameterCollectionBuilder<Components.FullCalendar>> more = null) =>
        Render<Components.FullCalendar>(p =>
        {
            // The fixed suffix gives the element id "calendar-x"; parameters added through more
            // come after these.
            p.Add(c => c.SuffixId, "x").Add(c => c.Events, this.events);
            more?.Invoke(p);
        });

    /// <summary>
    /// Keeps recording order, so skipping an earlier count isolates the calls made after that
    /// point.
    /// </summary>
    private IEnumerable<JSRuntimeInvocation> Calls(string identifier) =>
        JSInterop.Invocations.Where(i => i.Identifier == identifier);

    [Fact]
    public void Show_RendersHeaderAndDivThenInitialisesOnce()
    {
        var settings = new CalendarSetting { DaySelectable = true };
        var cut = RenderCalendar(p => p
            .Add(c => c.Settings, settings)
            .Add(c => c.Debug, true)
            .Add(c => c.Header, "<b id=\"head\">Head</b>"));

        Assert.Equal("Head", cut.Find("#head").TextContent);
        Assert.NotNull(cut.Find("div#calendar-x"));
        // Exactly one initialisation; its first argument is not checked, the second is the element
        // id and the next two are the very instances the host passed.
        var init = Assert.Single(Calls("initFullCalendar"));
        Assert.Equal("calendar-x", init.Arguments[1]);
        Assert.Same(this.events, init.Arguments[2]);
        Assert.Same(settings, init.Arguments[3]);
        // The Debug parameter is written onto the settings object itself before it is sent.
        Assert.True(settings.Debug);
        // DaySelectable crosses to script under the name "selectable".
        Assert.True(Json(settings).GetProperty("selectable").GetBoolean());
    }

    [Fact]
    public void Settings_SerialiseAsScriptExpects()
    {
        var json = Json(new CalendarSetting
        {
            HeaderToolbar = new CalendarHeaderToolbarSettings { Left = "prev", center = "title", Right = "next" },
        });
        // With no culture, first day or view set, the defaults are Italian, Monday as day 1 and
        // the month grid, and no column limit is sent.
        Assert.Equal("it", json.GetProperty("locale").GetString());
        Assert.Equal("it-IT", json.GetProperty("fullLocale").GetString());
        Assert.Equal(1, json.GetProperty("firstDay").GetInt32());
        Assert.Equal("dayGridMonth", json.GetProperty("initialView").GetString());
        Assert.False(json.TryGetProperty("multiMonthMaxColumns", out _));
        var toolbar = json.GetProperty("headerToolbar");
        Assert.Equal("prev|title|next", $"{toolbar.GetProperty("left")}|{toolbar.GetProperty("center")}|{toolbar.GetProperty("right")}");

        json = Json(new CalendarSetting
        {
            Culture = new CultureInfo("en-US"),
            FirstDayOfWeek = DayOfWeek.Sunday,
            CalendarView = CalendarView.MultiMonthYearStack,
        });
        // locale keeps only the language of the culture while fullLocale keeps its whole name;
        // Sunday maps to 0.
        Assert.Equal("en", json.GetProperty("locale").GetString());
        Assert.Equal("en-US", json.GetProperty("fullLocale").GetString());
        Assert.Equal(0, json.GetProperty("firstDay").GetInt32());
        // The stacked variant reuses the multiMonthYear view and forces one column, which the
        // plain MultiMonthYear view does not send.
        Assert.Equal("multiMonthYear", json.GetProperty("initialView").GetString());
        Assert.Equal(1, json.GetProperty("multiMonthMaxColumns").GetInt32());
        Assert.False(Json(new CalendarSetting { CalendarView = CalendarView.MultiMonthYear }).TryGetProperty("multiMonthMaxColumns", out _));
        // default is the enum's zero value, which translates to the month grid.
        Assert.Equal("dayGridMonth", CalendarViewTranslate.Translate(default));
    }

    [Fact]
    public void Events_ChangeRefreshesOnceAlsoAfterHostRenderedAgainOrReplacedIt()
    {
        var cut = RenderCalendar();
        // Rendering again with the same collection must not subscribe twice, or one Add would
        // refresh twice; counting afterwards excludes any refresh caused by rendering.
        cut.Render(p => p.Add(c => c.Events, this.events));
        var before = Calls("refreshEvents").Count();

        this.events.Add(new Event { Id = "1", Title = "A" });

        var refresh = Assert.Single(Calls("refreshEvents").Skip(before));
        Assert.Equal("calendar-x", refresh.Arguments[0]);
        Assert.Same(this.events, refresh.Arguments[1]);

        // A collection handed in its place: only it refreshes from then on.
        var replaced = new ObservableCollection<Event>();
        cut.Render(p => p.Add(c => c.Events, replaced));
        before = Calls("refreshEvents").Count();
        // Clearing the old collection would add a refresh if it were still watched, so the single
        // call proves it was unsubscribed.
        this.events.Clear();
        replaced.Add(new Event { Id = "2" });
        Assert.Same(replaced, Assert.Single(Calls("refreshEvents").Skip(before)).Arguments[1]);
    }

    [Fact]
    public void Event_SerialisesDisplayAndResource()
    {
        var json = Json(new Event { Id = "1", ResourceId = "a" });
        // Display is never set here, so the default Auto is sent as "auto".
        Assert.Equal("auto", json.GetProperty("display").GetString());
        Assert.Equal("a", json.GetProperty("resourceId").GetString());
        Assert.Equal("background", Json(new Event { Display = EventDisplay.Background }).GetProperty("display").GetString());
    }

    [Fact]
    public async Task ChangeViewAndResources_SendTranslatedValues()
    {
        var cut = RenderCalendar();
        var date = new DateTime(2024, 5, 6);
        await cut.InvokeAsync(() => cut.Instance.ChangeView(CalendarView.ResourceTimelineWeek, date));
        await cut.InvokeAsync(() => cut.Instance.SetupResources(new List<CalendarResource>
        {
            new CalendarResource { Id = "a", Title = "Room", Group = "North", Estimate = "12" },
        }));

        // The view goes out as its script name, while the date is passed through unchanged.
        Assert.Equal(new object[] { "calendar-x", "resourceTimelineWeek", date }, Assert.Single(Calls("calendarChangeView")).Arguments);
        // Group travels as "building" and Estimate as "loadKg".
        var resource = Json(Assert.Single(Calls("setupResources")).Arguments[1])[0];
        Assert.Equal("North", resource.GetProperty("building").GetString());
        Assert.Equal("12", resource.GetProperty("loadKg").GetString());
    }

    [Fact]
    public async Task Navigation_ReadsDateBackAndRaisesChangeOnlyWhenMoved()
    {
        var moved = new List<DateTime>();
        var date = new DateTime(2024, 6, 1);
        // Only this call returns a value, and only for "calendar-x"; every read of the date gets
        // the same value.
        JSInterop.Setup<DateTime>("calendarGetDate", "calendar-x").SetResult(date);
        var cut = RenderCalendar(p => p.Add(c => c.CurrentDateChanged, d => moved.Add(d)));

        await cut.InvokeAsync(() => cut.Instance.NavigationNext());
        Assert.Single(Calls("calendarNavNext"));
        // Each navigation is followed by reading the date back from script.
        Assert.Single(Calls("calendarGetDate"));
        await cut.InvokeAsync(() => cut.Instance.NavigationIncrementDate(TimeSpan.FromDays(1), negate: true));
        Assert.Equal(2, Calls("calendarGetDate").Count());

        Assert.Equal(date, cut.Instance.CurrentDate);
        // Both reads return the same date, so CurrentDateChanged fires once: the second read finds
        // CurrentDate already equal to it.
        Assert.Equal(new[] { date }, moved);
        var increment = Json(Assert.Single(Calls("calendarNavIncrementDate")).Arguments[1]);
        // One day is 24 × 60 × 60 × 1000 = 86400000 milliseconds, sent negative because of negate.
        Assert.Equal(-86400000, increment.GetProperty("milliseconds").GetDouble());
        Assert.Equal(date, await cut.InvokeAsync(() => cut.Instance.GetDate()));
    }

    [Fact]
    public void ScriptCallbacks_ReachHostAndIgnoreNull()
    {
        var log = new List<string>();
        var days = new List<DateTime>();
        Tuple<DateTime, DateTime> selection = null;
        var cut = RenderCalendar(p => p
            .Add(c => c.OnEventClick, e => log.Add("click " + e.Title))
            .Add(c => c.OnEventMouseEnter, e => log.Add("enter " + e.Title))
            .Add(c => c.OnEventMouseLeave, e => log.Add("leave " + e.Title))
            .Add(c => c.OnDayClicked, d => days.Add(d))
            .Add(c => c.OnSelectionClicked, s => selection = s));
        // The event as script hands it over.
        var ev = JsonSerializer.Deserialize<Event>("{\"id\":\"1\",\"title\":\"A\",\"start\":\"2024-01-02T10:00:00\"}");

        // Each handler gets null and then the event; only the event's calls may reach the log.
        foreach (var e in new[] { null, ev })
        {
            cut.Instance.JSOnEventClick(e);
            cut.Instance.JSOnEventMouseEnter(e);
            cut.Instance.JSOnEventMouseLeave(e);
        }
        var local = new DateTime(2024, 12, 14, 9, 30, 0, DateTimeKind.Local);
        // The incoming time is Local, yet the host receives the same ticks marked Utc: the kind is
        // relabelled, not the clock time converted.
        cut.Instance.JSOnDayClick(local);
        // Both ends of the selection are relabelled the same way.
        cut.Instance.JSOnSelectionClicked(local, local.AddDays(1));

        Assert.Equal(new[] { "click A", "enter A", "leave A" }, log);
        Assert.Equal(new[] { (local.Ticks, DateTimeKind.Utc) }, days.Select(d => (d.Ticks, d.Kind)));
        Assert.Equal((local.Ticks, DateTimeKind.Utc), (selection.Item1.Ticks, selection.Item1.Kind));
        Assert.Equal((local.AddDays(1).Ticks, DateTimeKind.Utc), (selection.Item2.Ticks, selection.Item2.Kind));
    }

    [Fact]
    public void Drop_ShiftsStartAndEndInOrderAndIgnoresUnknownOrUnstarted()
    {
        var dropped = new List<Event>();
        var ev = new Event { Id = "1", Start = new DateTime(2024, 1, 29, 23, 30, 0), End = new DateTime(2024, 1, 30, 0, 30, 0) };
        var unstarted = new Event { Id = "2", End = new DateTime(2024, 1, 1) };
        this.events.Add(ev);
        this.events.Add(unstarted);
        var cut = RenderCalendar(p => p.Add(c => c.OnEventDropped, e => dropped.Add(e)));

        // An id not in the collection raises nothing.
        cut.Instance.JSOnEventDropped("9", 1, 0, 0, 0);
        // An event without Start is skipped entirely, leaving End as it was.
        cut.Instance.JSOnEventDropped("2", 1, 0, 0, 0);
        Assert.Empty(dropped);
        Assert.Equal(new DateTime(2024, 1, 1), unstarted.End);

        // 30 minutes, then a day, reach 31 January; a month then clamps to 29 February.
        cut.Instance.JSOnEventDropped("1", 1, 1, 1, 1800000);
        Assert.Same(ev, Assert.Single(dropped));
        // The last step, a year, would land on 29 February 2025, which does not exist, so it
        // clamps again to the 28th; the order of the steps decides the date.
        Assert.Equal(new DateTime(2025, 2, 28, 0, 0, 0), ev.Start);
        // End takes the same steps: 00:30 on 30 January plus 30 minutes, a day, a month and a year
        // gives 01:00 on 28 February 2025.
        Assert.Equal(new DateTime(2025, 2, 28, 1, 0, 0), ev.End);
    }
}
