/*
 * Describes a resource row sent to script by SetupResources, with each property written under its
 * JsonPropertyName.
 */
using System.Text.Json.Serialization;

namespace LANDELIN.FullCalendar.Blazor.Model;

public class CalendarResource
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("title")]
    public string Title { get; set; }

    /// <summary>
    /// Group and Estimate are written as building and loadKg, so script sees those names, not the
    /// C# ones.
    /// </summary>
    [JsonPropertyName("building")]
    public string Group { get; set; }

    [JsonPropertyName("type")]
    public int? Type { get; set; }

    [JsonPropertyName("index")]
    public int? Index { get; set; }

    [JsonPropertyName("load")]
    public int? Load { get; set; }

    [JsonPropertyName("loadKg")]
    public string Estimate { get; set; }

    [JsonPropertyName("filiale")]
    public string Filiale { get; set; }
}
