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
            // A field whose row has no view, or whose view is not a switch input, is skipped.
            if (view is null) continue;
            WelnelorInputHelper.SearchAndAddError(view);
        }
    }

    // Builds one row of the user defined fields list: a switch bound to the field.
    private object LoadDataTemplate()
    {
        var welnelorInput = new WelnelorSwitchInput();
        welnelorInput.SetBinding(WelnelorInputBase.TitleProperty, nameof(UserDefinedFieldDTO.Title));
        welnelorInput.SetBinding(WelnelorSwitchInput.TextProperty, nameof(UserDefinedFieldDTO.Title));
        welnelorInput.SetBinding(WelnelorSwitchInput.IsSelectedProperty, nameof(UserDefinedFieldDTO.Value));
        // HasError is turned into the input's visual state by the converter, so a failed field
        // shows in an error state.
        welnelorInput.SetBinding(WelnelorInputBase.StateProperty, new Binding(
            nameof(UserDefinedFieldDTO.HasError),
            converter: (IValueConverter)FindStaticResource("UDFErrorStateConverter")));

        var templateRoot = new ViewCell
        {
            View = welnelorInput
        };
        return templateRoot;
    }

    private object FindStaticResource(string key)
    {
        // Resources defined on this page take precedence over application-wide ones with the same
        // key.
        if (Resources.TryGetValue(key, out var value))
            return value;

        // If neither dictionary has the key, the application dictionary indexer throws; this
        // returns null only when there is no current application.
        return Application.Current?.Resources[key];
    }
}
