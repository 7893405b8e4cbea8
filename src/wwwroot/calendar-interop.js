// The script side of the FullCalendar component: global functions it calls by name, over
// FullCalendar's global bundle. Calendars are kept by the id of their element.
(function () {
    var calendars = {};

    // A date as the calendar's wall-clock value, without an offset, as .NET reads it back.
    function wallClock(date) {
        if (!date) {
            return null;
        }
        return new Date(date.getTime() - date.getTimezoneOffset() * 60000).toISOString().slice(0, 19);
    }

    // An event as a plain object that reads back as an Event.
    function plainEvent(event) {
        return { id: event.id, title: event.title, start: wallClock(event.start), end: wallClock(event.end) };
    }

    window.initFullCalendar = function (dotnetRef, id, events, settings) {
        var options = Object.assign({}, settings);
        var debug = options.debug;
        delete options.debug;
        delete options.fullLocale;

        function call(method) {
            var args = Array.prototype.slice.call(arguments, 1);
            if (debug) {
                console.log('FullCalendar ' + id + ': ' + method, args);
            }
            return dotnetRef.invokeMethodAsync.apply(dotnetRef, [method].concat(args));
        }

        var calendar = new FullCalendar.Calendar(document.getElementById(id), Object.assign(options, {
            events: events,
            eventClick: function (info) { call('OnEventClick', plainEvent(info.event)); },
            eventMouseEnter: function (info) { call('OnEventMouseEnter', plainEvent(info.event)); },
            eventMouseLeave: function (info) { call('OnEventMouseLeave', plainEvent(info.event)); },
            dateClick: function (info) { call('OnDayClicked', wallClock(info.date)); },
            select: function (info) { call('OnSelectionClicked', wallClock(info.start), wallClock(info.end)); },
            eventDrop: function (info) {
                var delta = info.delta;
                call('OnEventDropped', info.event.id, delta.days, delta.months, delta.years, delta.milliseconds);
            }
        }));
        calendar.render();
        calendars[id] = calendar;
    };

    window.refreshEvents = function (id, events) {
        var calendar = calendars[id];
        if (!calendar) {
            return;
        }
        calendar.removeAllEventSources();
        calendar.addEventSource(events);
    };

    window.calendarChangeView = function (id, view, date) {
        calendars[id].changeView(view, date);
    };

    window.calendarNavPrev = function (id) { calendars[id].prev(); };
    window.calendarNavNext = function (id) { calendars[id].next(); };
    window.calendarNavPrevYear = function (id) { calendars[id].prevYear(); };
    window.calendarNavNextYear = function (id) { calendars[id].nextYear(); };
    window.calendarNavToday = function (id) { calendars[id].today(); };
    window.calendarNavToDate = function (id, date) { calendars[id].gotoDate(date); };
    window.calendarNavIncrementDate = function (id, duration) { calendars[id].incrementDate(duration); };

    window.calendarGetDate = function (id) {
        return wallClock(calendars[id].getDate());
    };

    window.setupResources = function (id, resources) {
        var calendar = calendars[id];
        calendar.batchRendering(function () {
            calendar.getResources().forEach(function (resource) { resource.remove(); });
            resources.forEach(function (resource) { calendar.addResource(resource); });
        });
    };
})();
