/*
 * Configures a Syncfusion popup as a bottom sheet that slides up from the bottom and sizes its
 * height to its content, with white header, body and footer. The header holds a centered rounded
 * bar and a downward-swipe recognizer that closes the sheet, and the footer is an empty stack that
 * only reserves its height.
 */
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Popup;

namespace AppFramework.Controls.BottomSheet;

public class SfBottomSheet : SfPopup
{
    public SfBottomSheet() { 
    
    
        AutoSizeMode = PopupAutoSizeMode.Height ;
    AnimationMode = PopupAnimationMode.SlideOnBottom;
    RelativePosition = PopupRelativePosition.AlignBottom;
    HeaderHeight = 23;
    FooterHeight = 32;
    ShowHeader = true;
    ShowFooter = true;
    PopupStyle.HeaderBackground = Colors.White;
    PopupStyle.MessageBackground = Colors.White;
    PopupStyle.FooterBackground = Colors.White;

        var swiper = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
        swiper.Swiped += OnSwipedDown;

    
        Line exampleLine = new Line
        {
            X1 = 0,
            Y1 = 5,
            X2 = 36,
            Y2 = 5,
            StrokeLineCap = PenLineCap.Round,
            Stroke = Color.FromArgb("#C8CFD8"),
            StrokeThickness = 5,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };

        var headerTemplate = new Grid();
        headerTemplate.Children.Add (exampleLine);
        headerTemplate.GestureRecognizers.Add(swiper);


        // The template returns the one grid built above each time rather than building a new one,
        // so the swipe recognizer attached to it stays on the header that is shown.
        HeaderTemplate = new DataTemplate(() =>
        {
        
            return headerTemplate;
        });


        var emptyStack = new HorizontalStackLayout();
        FooterTemplate = new DataTemplate(() =>
        {
            return emptyStack;
        });
}


   /// <summary>
   /// Only swipes on the header grid reach this handler, since the recognizer is attached there
   /// alone; clearing IsOpen dismisses the sheet.
   /// </summary>
   private void OnSwipedDown(object sender, SwipedEventArgs e) { 
        IsOpen = false;
    }

}
