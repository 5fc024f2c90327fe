/*
 * Builds the other-details form page around its page model and, when the page disappears, hands
 * each switch view shown for a phone field to the input helper's error search.
 */
using AppFramework.Controls.WelnelorInput;
using AppFramework.Core.PageModels;
using AppFramework.Pages.Base;
using ParentApp.Core.Helpers;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class OtherDetailsPage : ContentPageBase
{
    public OtherDetailsPage(OtherDetailsPageModel pageModel) : base(pageModel, false)
    {
        InitializeComponent();
        Title = AppTranslate.Other;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        foreach (var udf in ((OtherDetailsPageModel)PageModel).OtherUserDefinedFields
            .Where(x => x.IsPhone))
        {
            var view = collectionViewHelper.GetView(udf) as WelnelorSwitchInput;
            // The as cast yields null both when no view is found and when the view isn't a switch
            // input, so either case is skipped.
            if (view is null) continue;
            WelnelorInputHelper.SearchAndAddError(view);
        }
    }
}
