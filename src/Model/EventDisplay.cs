/*
 * Maps EventDisplay to the script's display strings, and any unmatched value falls back to auto.
 */
namespace LANDELIN.FullCalendar.Blazor.Model;

public static class EventDisplayTranslate
{
    public static readonly string Auto = "auto";
    public static readonly string Block = "block";
    public static readonly string ListItem = "list-item";
    public static readonly string Background = "background";
    public static readonly string InverseBackground = "inverse-background";
    public static readonly string None = "none";

    public static string Translate(EventDisplay display) => display switch
    {
        EventDisplay.None => None,
        EventDisplay.Block => Block,
        EventDisplay.ListItem => ListItem,
        EventDisplay.Background => Background,
        EventDisplay.InverseBackground => InverseBackground,
        _ => Auto,
    };
}

/// <summary>
/// None comes first, so it is the default value 0, and it maps to none rather than auto.
/// </summary>
public enum EventDisplay
{
    None,
    Auto,
    Block,
    ListItem,
    Background,
    InverseBackground
}
