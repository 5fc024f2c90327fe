/*
 * Drives PageServiceBase's alert and single-selection sheet through the Syncfusion popups they
 * open. Each test starts the dialog task and finds the control in the open popup's visual tree. It
 * triggers that control as a tap would, then awaits the task and checks that no popup remains
 * open.
 */
using AppFramework.AppServices;
using AppFramework.Controls;
using AppFramework.Controls.BottomSheet;
using AppFramework.Controls.ListSelection;
using Syncfusion.Maui.Popup;

namespace ParentApp.Tests.Framework;

[Collection(FrameworkTestApp.Collection)]
public class PageServiceBaseTests
{
    private readonly PageService _pageService = new();

    public PageServiceBaseTests()
    {
        // Reading Shell runs the shared one-time app set-up before any popup is shown.
        _ = FrameworkTestApp.Shell;
    }

    [Fact]
    public async Task DisplayAlert_returns_true_when_its_accept_button_is_tapped()
    {
        var answer = _pageService.DisplayAlert("Reset", "Reset the app?", "Yes", "No");

        // The newest open popup is taken. The matching framework button holds an inner Button, and
        // the click is sent to that inner Button.
        var acceptButton = Descendants(SfPopup.OpenPopups.Last()).OfType<WelnelorButton>().Single(b => b.Text == "Yes");
        Descendants(acceptButton).OfType<Button>().Single().SendClicked();

        Assert.True(await answer);
        Assert.Empty(SfPopup.OpenPopups);
    }

    [Fact]
    public async Task Selection_sheet_returns_the_tapped_item_and_null_when_backed_out_of()
    {
        var items = new[] { "Card", "PayPoint" };

        var picked = _pageService.DisplaySheetSingleSelection(items);
        // Raising the tap for the second item must complete the task with that item.
        Descendants(SfPopup.OpenPopups.OfType<SfBottomSheet>().Single()).OfType<WelnelorListView>().Single().RaiseItemTapped("PayPoint");

        Assert.Equal("PayPoint", await picked);

        var dismissed = _pageService.DisplaySheetSingleSelection(items);
        var backButton = Descendants(SfPopup.OpenPopups.OfType<SfBottomSheet>().Single()).OfType<Button>().Single(b => b.Text == "Back");
        // The Back button is run through its command and parameter rather than a click. Backing
        // out must complete the task with null.
        backButton.Command.Execute(backButton.CommandParameter);

        Assert.Null(await dismissed);
        Assert.Empty(SfPopup.OpenPopups);
    }

    /// <summary>
    /// Walks the visual tree depth-first, yielding each parent before its children. Every visual
    /// child is cast to Element.
    /// </summary>
    private static IEnumerable<Element> Descendants(IVisualTreeElement element)
    {
        foreach (var child in element.GetVisualChildren())
        {
            yield return (Element)child;
            foreach (var descendant in Descendants(child))
            {
                yield return descendant;
            }
        }
    }

    private sealed class PageService : PageServiceBase
    {
        /// <summary>
        /// Left empty because these dialogs are shown without it.
        /// </summary>
        public override void Init()
        {
        }
    }
}
