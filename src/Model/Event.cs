/*
 * Carries one calendar entry in the JSON shape the calendar script reads, with Display sent only
 * through its translated name.
 */
using System;
using System.Text.Json.Serialization;

namespace LANDELIN.FullCalendar.Blazor.Model;

public class Event
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("title")]
    public string Title { get; set; }

    [JsonPropertyName("start")]
    public DateTime? Start { get; set; }

    [JsonPropertyName("end")]
    public DateTime? End { get; set; }

    [JsonPropertyName("resourceId")]
    public string ResourceId { get; set; }

    [JsonIgnore]
    public EventDisplay Display { get; set; } = EventDisplay.Auto;

    /// <summary>
    /// Getter-only, so it is written but skipped when reading JSON; the default Auto is sent as
    /// "auto".
    /// </summary>
    [JsonPropertyName("display")]
    public string DisplayName { get => EventDisplayTranslate.Translate(this.Display); }
}
