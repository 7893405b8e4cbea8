/*
 * Component base with an empty render tree; it produces no markup.
 */
using Microsoft.AspNetCore.Components;
using System.Net.Http;

namespace LANDELIN.FullCalendar.Blazor;

public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }
}
