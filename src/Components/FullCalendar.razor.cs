/*
 * Wraps a script calendar widget as a Blazor component: it renders a container div whose id is
 * CalendarId, and after the first render it hands that id, a .NET object reference, the Events
 * collection and the Settings to the script function initFullCalendar. Every later script call
 * passes the same id, so each instance drives only its own calendar. Changes to Events, whether a
 * new collection or edits to the one held, are pushed again through refreshEvents. Navigation
 * methods move the calendar in script and then read its date back into CurrentDate. The
 * JSInvokable methods carry clicks, hovers, selections and drags back to the host's callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LANDELIN.FullCalendar.Blazor.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace LANDELIN.FullCalendar.Blazor.Components;

public class FullCalendar : ComponentBase, IDisposable
{
    [Parameter]
    public bool Debug { get; set; }

    [Parameter]
    public RenderFragment Header { get; set; }

    /// <summary>
    /// Backing field for Events; OnEventsChanged is attached only to the collection held here, and
    /// Dispose detaches it.
    /// </summary>
    private ObservableCollection<Event> _events;

    [Parameter]
    public ObservableCollection<Event> Events
    {
        get => _events;
        set
        {
            // Blazor assigns every parameter again on each render of the host; the collection
            // already held keeps its one handler and is not refreshed again, and a collection
            // handed in its place takes the handler over.
            if (_events == value)
            {
                return;
            }
            if (_events is not null)
            {
                _events.CollectionChanged -= OnEventsChanged;
            }
            _events = value;
            _events.CollectionChanged += OnEventsChanged;
            JS.InvokeVoidAsync("refreshEvents", CalendarId, Events);
        }
    }

    /// <summary>
    /// Any add, remove, replace, move or reset sends the whole current collection to script, not
    /// just the changed items.
    /// </summary>
    private async void OnEventsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        await JS.InvokeVoidAsync("refreshEvents", CalendarId, Events);
    }

    [Inject]
    private IJSRuntime JS { get; set; }

    /// <summary>
    /// The default is a fresh GUID in "N" format, 32 hex digits without hyphens, so two instances
    /// on one page get distinct element ids unless the host supplies the same suffix.
    /// </summary>
    [Parameter]
    public string SuffixId { get; set; } = Guid.NewGuid().ToString("N");

    /// <summary>
    /// Ties the rendered div to every script call; a suffix of abc gives the element id
    /// calendar-abc.
    /// </summary>
    private string CalendarId => "calendar-" + SuffixId;

    [Parameter]
    [EditorRequired]
    public CalendarSetting Settings { get; set; } = new();

    private DotNetObjectReference<FullCalendar> _dotnetReference;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Handed to script so it can call the JSInvokable methods below; disposed with the
            // component.
            _dotnetReference = DotNetObjectReference.Create(this);
            // Copied into Settings before the first script call so initFullCalendar receives it in
            // the serialized debug field.
            if (Debug)
            {
                Settings.Debug = true;
            }
            // Runs once, after the first render, when the div carrying CalendarId is already in
            // the page; later renders leave the calendar to refreshEvents and the other calls.
            await JS.InvokeVoidAsync("initFullCalendar", _dotnetReference, CalendarId, Events, Settings);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Releases the object reference handed to script and detaches the collection handler, so later
    /// edits to the host's collection no longer call into script.
    /// </summary>
    public void Dispose()
    {
        _dotnetReference?.Dispose();
        if (_events is not null)
        {
            _events.CollectionChanged -= OnEventsChanged;
        }
    }

    /// <summary>
    /// Writes a style block, then a column flex container with the host's Header fragment above an
    /// empty div whose id is CalendarId; the sequence numbers 0 to 6 are fixed per position.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<style>@import url(\'https://fonts.googleapis.com/css2?family=Open+Sans:wght@400;500;700&display=swap\');\n\n    .fc table {\n        font-size: 14px;\n        font-family: \'Open Sans\' !important;\n    }\n\n    .fc-event {\n        cursor: pointer;\n    }\n\n    .fc-timeline-event-harness .fc-event.modified:after {\n        content: \'\';\n        position: absolute;\n        right: -3px;\n        top: -8px;\n        width: 0;\n        height: 0;\n        border-style: solid;\n        border-width: 0 12px 12px 0;\n        border-color: transparent #FFEBB7 transparent transparent;\n    }\n\n    .fc-timeline-event-harness .fc-event.absent .fc-event-main:after {\n        content: \'\';\n        position: absolute;\n        right: -9px;\n        top: 9px;\n        width: 48px;\n        height: 1px;\n        transform: rotate(-47deg);\n        background-color: #FFEBB7;\n    }\n\n    .fc-timeline-event-harness .fc-event.caposala:before {\n        content: \'\';\n        position: absolute;\n        right: 1px;\n        bottom: -5px;\n        width: 8px;\n        height: 8px;\n        border-radius: 12px;\n        border-style: solid;\n        border-width: 0px;\n        border-color: #FFEBB7;\n        background-color: #FFEBB7;\n    }\n\n    .fc-event.fc-event-draggable {\n        cursor: move;\n    }\n\n    .fc-event-title-container{\n        text-align: center;\n    }\n\n    .fc-timeline-slot-cushion{\n        white-space: break-spaces !important;\n        font-size: 10px;\n        font-weight: 500;\n        text-decoration: none;\n        color: revert;\n    }\n\n    .fc .fc-timeline-event-harness, .fc .fc-timeline-more-link {\n        position: absolute;\n        top: 50% !important;\n        margin-top: -10px;\n        font-weight: 500;\n    }\n\n    .fc .fc-scrollgrid-liquid {\n        height: 100%;\n        max-height: 100vh;\n    }\n\n    .fc-datagrid-cell-main{\n        font-weight: 500;\n    }\n</style>\n\n");
        __builder.OpenElement(1, "div");
        __builder.AddAttribute(2, "style", "display:flex;gap:2rem;flex-direction: column;flex-wrap: nowrap;align-content: stretch;justify-content: space-between;align-items: stretch;");
        __builder.AddContent(3, Header);
        __builder.AddMarkupContent(4, "\n    ");
        __builder.OpenElement(5, "div");
        __builder.AddAttribute(6, "id", CalendarId);
        __builder.CloseElement();
        __builder.CloseElement();
    }

    [Parameter]
    public EventCallback<Event> OnEventClick { get; set; }
    [Parameter]
    public EventCallback<Event> OnEventMouseEnter { get; set; }
    [Parameter]
    public EventCallback<Event> OnEventMouseLeave { get; set; }
    [Parameter]
    public EventCallback<Event> OnEventDropped { get; set; }
    [Parameter]
    public EventCallback<DateTime> OnDayClicked { get; set; }
    [Parameter]
    public EventCallback<Tuple<DateTime, DateTime>> OnSelectionClicked { get; set; }

    private DateTime _currentDate;
    [Parameter]
    public DateTime CurrentDate
    {
        get => _currentDate;
        // The changed callback is raised only when a handler exists and the value differs, and it
        // runs before the field is stored; assigning the same date again, as a bound host does
        // when it passes the value back, raises nothing.
        set
        {
            if (CurrentDateChanged.HasDelegate && this._currentDate != value)
                CurrentDateChanged.InvokeAsync(value);
            this._currentDate = value;
        }
    }

    [Parameter]
    public EventCallback<DateTime> CurrentDateChanged { get; set; }

    /// <summary>
    /// The enum is translated to the script's view name; date may be null.
    /// </summary>
    public async Task ChangeView(CalendarView view, DateTime? date = null)
    {
        await JS.InvokeVoidAsync("calendarChangeView", CalendarId, CalendarViewTranslate.Translate(view), date);
    }

    /// <summary>
    /// Each navigation call reads the date back from script afterwards, which updates CurrentDate
    /// and may raise CurrentDateChanged.
    /// </summary>
    public async Task NavigationPrev()
    {
        await JS.InvokeVoidAsync("calendarNavPrev", CalendarId);
        await this.GetDate();
    }

    public async Task NavigationNext()
    {
        await JS.InvokeVoidAsync("calendarNavNext", CalendarId);
        await this.GetDate();
    }

    public async Task NavigationPrevYear()
    {
        await JS.InvokeVoidAsync("calendarNavPrevYear", CalendarId);
        await this.GetDate();
    }

    public async Task NavigationNextYear()
    {
        await JS.InvokeVoidAsync("calendarNavNextYear", CalendarId);
        await this.GetDate();
    }

    public async Task NavigationToday()
    {
        await JS.InvokeVoidAsync("calendarNavToday", CalendarId);
        await this.GetDate();
    }

    public async Task NavigationToDate(DateTime date)
    {
        await JS.InvokeVoidAsync("calendarNavToDate", CalendarId, date);
        await this.GetDate();
    }

    /// <summary>
    /// The span is sent as one signed millisecond count; one day with negate true reaches script as
    /// milliseconds = -86400000.
    /// </summary>
    public async Task NavigationIncrementDate(TimeSpan timeSpan, bool negate = false)
    {
        await JS.InvokeVoidAsync(
            "calendarNavIncrementDate",
            CalendarId,
            new
            {
                milliseconds = (negate ? -1 : 1) * timeSpan.TotalMilliseconds
            });
        await this.GetDate();
    }

    /// <summary>
    /// Reads the calendar's current date from script and stores it through the CurrentDate setter,
    /// so a bound host is notified when it changed.
    /// </summary>
    public async Task<DateTime> GetDate()
    {
        var date = await JS.InvokeAsync<DateTime>("calendarGetDate", CalendarId);
        CurrentDate = date;
        return date;
    }

    /// <summary>
    /// The list is sent to script as given, serialized with the JSON names on CalendarResource.
    /// </summary>
    public async Task SetupResources(List<CalendarResource> resources)
    {
        await JS.InvokeVoidAsync("setupResources", CalendarId, resources);
    }

    #region JS Bridge

    /// <summary>
    /// Script calls these methods by the strings in the JSInvokable attributes, not by the C#
    /// method names, so those strings must match the script side. A null event from script is
    /// ignored and raises no callback.
    /// </summary>
    [JSInvokable("OnEventClick")]
    public async Task JSOnEventClick(Event eventDetail)
    {
        if (eventDetail is null)
        {
            return;
        }
        if (Debug)
        {
            Console.WriteLine("OnEventClick --> " + eventDetail.Title);
        }

        if (OnEventClick.HasDelegate)
        {
            await OnEventClick.InvokeAsync(eventDetail);
        }
    }

    [JSInvokable("OnEventMouseEnter")]
    public async Task JSOnEventMouseEnter(Event eventDetail)
    {
        if (eventDetail is null)
        {
            return;
        }
        if (Debug)
        {
            Console.WriteLine("OnEventMouseEnter --> " + eventDetail.Title);
        }
        if (OnEventMouseEnter.HasDelegate)
        {
            await OnEventMouseEnter.InvokeAsync(eventDetail);
        }
    }

    [JSInvokable("OnEventMouseLeave")]
    public async Task JSOnEventMouseLeave(Event eventDetail)
    {
        if (eventDetail is null)
        {
            return;
        }
        if (Debug)
        {
            Console.WriteLine("OnEventMouseLeave --> " + eventDetail.Title);
        }
        if (OnEventMouseLeave.HasDelegate)
        {
            await OnEventMouseLeave.InvokeAsync(eventDetail);
        }
    }

    [JSInvokable("OnDayClicked")]
    public async Task JSOnDayClick(DateTime clicked)
    {
        if (Debug)
        {
            Console.WriteLine($"OnDayClicked --> {clicked} {clicked.Kind}");
        }
        if (OnDayClicked.HasDelegate)
        {
            // SpecifyKind relabels the date as UTC without shifting its clock value: 10:00 with
            // Kind Unspecified stays 10:00 but becomes Kind Utc.
            await OnDayClicked.InvokeAsync(DateTime.SpecifyKind(clicked, DateTimeKind.Utc));
        }
    }

    [JSInvokable("OnSelectionClicked")]
    public async Task JSOnSelectionClicked(DateTime start, DateTime end)
    {
        if (Debug)
        {
            Console.WriteLine($"OnSelectionClicked --> {start.ToLocalTime()} to {end.ToLocalTime()}");
        }
        if (OnSelectionClicked.HasDelegate)
        {
            // Both ends are relabelled UTC in the same way as in JSOnDayClick and passed together
            // as one tuple of start and end.
            await OnSelectionClicked.InvokeAsync(new Tuple<DateTime, DateTime>(DateTime.SpecifyKind(start, DateTimeKind.Utc), DateTime.SpecifyKind(end, DateTimeKind.Utc)));
        }
    }

    /// <summary>
    /// Called from script after a drag; the shift arrives split into units and is applied to the
    /// matching event's Start and, when it has one, its End.
    /// </summary>
    [JSInvokable("OnEventDropped")]
    public async Task JSOnEventDropped(string eventId, int days, int months, int years, int milliseconds)
    {
        Console.WriteLine($"days: {days}");
        Console.WriteLine($"months: {months}");
        Console.WriteLine($"years: {years}");
        Console.WriteLine($"milliseconds: {milliseconds}");

        // Matches on Id; an unknown id, or an event with no Start, leaves everything unchanged and
        // raises no callback.
        var eventDrop = Events.FirstOrDefault(x => x.Id == eventId);
        if (eventDrop is null)
        {
            return;
        }
        if (eventDrop.Start is null)
        {
            return;
        }

        // The units are applied smallest first, with months before years; AddMonths clamps to the
        // month's last day, so a Start of 31 January moved by months 1 lands on 28 or 29 February.
        eventDrop.Start = eventDrop.Start.Value.AddMilliseconds(milliseconds);
        eventDrop.Start = eventDrop.Start.Value.AddDays(days);
        eventDrop.Start = eventDrop.Start.Value.AddMonths(months);
        eventDrop.Start = eventDrop.Start.Value.AddYears(years);
        if (eventDrop.End.HasValue)
        {
            // End gets the same chain in the same order, so both ends shift alike; the event
            // inside Events is changed in place, which does not raise CollectionChanged.
            eventDrop.End = eventDrop.End.Value.AddMilliseconds(milliseconds).AddDays(days).AddMonths(months).AddYears(years);
        }

        if (OnEventDropped.HasDelegate)
        {
            await OnEventDropped.InvokeAsync(eventDrop);
        }
    }

    #endregion
}
