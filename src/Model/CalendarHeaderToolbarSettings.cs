/*
 * Holds the left, center and right toolbar strings, serialized under lowercase names for the
 * headerToolbar setting.
 */
using System.Text.Json.Serialization;

namespace LANDELIN.FullCalendar.Blazor.Model;

public class CalendarHeaderToolbarSettings
{
    [JsonPropertyName("left")]
    public string Left { get; set; }

    [JsonPropertyName("center")]
    public string center { get; set; }

    [JsonPropertyName("right")]
    public string Right { get; set; }
}
