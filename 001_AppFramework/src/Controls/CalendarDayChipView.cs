/*
 * Draws a small filled circle of the given colour, sized six by six, which CalendarDayView adds as
 * a chip.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace AppFramework.Controls;
public class CalendarDayChipView : ContentView
{
    public CalendarDayChipView(Color chipColor)
    {
        var ellipse = new Ellipse
        {
            WidthRequest = 6.0,
            HeightRequest = 6.0,
            Fill = chipColor
        };

        Content = ellipse;
    }
}
