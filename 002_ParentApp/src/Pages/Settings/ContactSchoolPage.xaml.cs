/*
 * Displays a settings page bound to the injected page model, calling Init(true) on the entry and
 * editor handler mappers at construction and Init(false) on the entry mapper when hidden.
 */
namespace ParentApp.Pages.Settings;

using AppFramework.HandlerMappers;
using AppFramework.Pages.Base;
using Core.PageModels.Settings.ContactSchool;

public partial class ContactSchoolPage : ContentPageBase
{

    public ContactSchoolPage(ContactSchoolPageModel pageModel)
    {
        this.InitializeComponent();

        // Bindings declared in the XAML resolve against this page model.
        this.BindingContext = pageModel;

        EntryHandlerMapper.Init(true);
        EditorHandlerMapper.Init(true);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        EntryHandlerMapper.Init(false);
    }
}
