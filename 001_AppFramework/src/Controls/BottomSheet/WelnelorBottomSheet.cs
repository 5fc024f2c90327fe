/*
 * An empty content view with no members, content or setup of its own.
 */
namespace AppFramework.Controls.BottomSheet;

public class WelnelorBottomSheet : ContentView
{
    public WelnelorBottomSheet()
    {
    }
}
