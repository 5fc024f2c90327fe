/*
 * Code-behind for a homework list page that binds the injected page model and passes a tapped list
 * item to that model's command for opening homework details.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.Models.Homework;
using ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;

namespace ParentApp.Pages.Tabs.MyChild.Homeworks
{
    public partial class HomeworksPage : ContentPageBase
    {
        public HomeworksPage(HomeworksPageModel pageModel)
        {
            InitializeComponent();
            BindingContext = pageModel;
        }

        private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            // Taps are ignored unless the binding context is still a HomeworksPageModel and the
            // tapped item is an ExtendedHomeworkPresentation.
            if (BindingContext is not HomeworksPageModel pm || e.DataItem is not ExtendedHomeworkPresentation item)
                return;
            await pm.NavigateHomeworkDetailsCommand.ExecuteAsync(item);
        }
    }
}
