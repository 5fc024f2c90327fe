/*
 * Code-behind that binds the page to its model and keeps the comment editor in step with taps. A
 * list tap runs the model's report command for a tapped report; when parent comments are enabled,
 * a list or background tap then hides the send-comment view and the keyboard. The comment button
 * opens both, but only once a report is selected, so visibility is shared through
 * ShouldDisplaySendCommentView.
 */
namespace ParentApp.Pages.Tabs.MyChild.Reports;

using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Core.Platform;
using ParentApp.Core.Models.WebServices.Administration.Students;
using ParentApp.Core.PageModels.Tabs.MyChild.Reports;
using Syncfusion.Maui.ListView;

/// <summary>
/// Page listing the reports published for the child
/// </summary>
public partial class ReportsPage : ContentPageBase
{
    /// <summary>
    /// Create an instance for <c><see cref="ReportsPage"/></c>
    /// </summary>
    /// <param name="pageModel">Instance of <see cref="ReportsPageModel"/></param>
    public ReportsPage(ReportsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Every handler does nothing unless the binding context is a ReportsPageModel.
        if (BindingContext is not ReportsPageModel pageModel)
        {
            return;
        }

        // A tapped report opens its document.
        if (e.DataItem is ReportDTO report)
        {
            await pageModel.ReportTappedCommand.ExecuteAsync(report);
        }

        // The editor closes after the command finishes, even when the tapped item is not a report.
        if (!pageModel.IsParentCommentsEnabled)
        {
            return;
        }

        pageModel.ShouldDisplaySendCommentView = false;
        await EditorChat.HideKeyboardAsync();
    }

    private async void ParentCommentTapped_OnClicked(object sender, EventArgs e)
    {
        if (this.BindingContext is ReportsPageModel pageModel
            && pageModel.SelectedReport is not null)
        {
            // Without a selected report, the button tap is ignored.
            await EditorChat.ShowKeyboardAsync();
            pageModel.ShouldDisplaySendCommentView = true;
        }
    }

    private async void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        if (BindingContext is not ReportsPageModel pageModel)
        {
            return;
        }

        if (!pageModel.IsParentCommentsEnabled)
        {
            return;
        }

        // Closes the editor the same way a list item tap does.
        pageModel.ShouldDisplaySendCommentView = false;
        await EditorChat.HideKeyboardAsync();
    }
}
