/*
 * Sets up the student data form page. The constructor loads the XAML and then decides whether the
 * diagnosis computation chooser is shown. It then passes the lookup lists and the visible,
 * editable and required flags for the refugee/asylum seeker, traveller and nationality fields to
 * InitializeHeaderNavigationInformation. Finally it binds each section's controls by path to the
 * page model's Form data. Four header navigation properties keep a local value and copy it onto
 * PageModelTyped.HeaderViewModel whenever that exists.
 */
using AppFramework.Constants;
using AppFramework.Core.Classes.Utilities;
using AppFramework.Helpers;
using AppFramework.Pages.Base;
using AppFramework.ViewModels.Navigation;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using ParentApp.Core.Extensions;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.PageModels.Content;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using ParentApp.Core.ViewModels.Tabs.Modules.Students;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

[XamlFilePath("Pages\\Tabs\\Modules\\DataForms\\StudentDataFormPage.xaml")]
public partial class StudentDataFormPage : ContentPageBase
{
    /// <summary>
    /// These fields are written through the properties below, whose setters also copy the value to
    /// the page model's header view model.
    /// </summary>
    HeaderNavigationViewModel _SeekerHeaderNavigationViewModel;
    HeaderNavigationViewModel _TravellerHeaderNavigationViewModel;
    HeaderNavigationViewModel _GypsyHeaderNavigationViewModel;
    HeaderNavigationViewModel _NationalityHeaderNavigationViewModel;

    /// <summary>
    /// The getter reads only the local field, so it still returns the last value set even when
    /// HeaderViewModel was null at the time.
    /// </summary>
    HeaderNavigationViewModel SeekerHeaderNavigationViewModel
    {
        get => _SeekerHeaderNavigationViewModel;
        set
        {
            _SeekerHeaderNavigationViewModel = value;
            // When HeaderViewModel is null, the value is kept only in the field, and this setter
            // does not copy it later if the header view model appears.
            if (PageModelTyped.HeaderViewModel is not null)
                PageModelTyped.HeaderViewModel.SeekerHeaderNavigationViewModel = value;
        }
    }
    /// <summary>
    /// Same pattern as the seeker property: store locally, then copy to HeaderViewModel when
    /// present.
    /// </summary>
    HeaderNavigationViewModel TravellerHeaderNavigationViewModel
    {
        get => _TravellerHeaderNavigationViewModel;
        set
        {
            _TravellerHeaderNavigationViewModel = value;
            if (PageModelTyped.HeaderViewModel is not null)
                PageModelTyped.HeaderViewModel.TravellerHeaderNavigationViewModel = value;
        }
    }
    /// <summary>
    /// Same store-then-copy pattern, targeting the header view model's gypsy navigation property.
    /// </summary>
    HeaderNavigationViewModel GypsyHeaderNavigationViewModel
    {
        get => _GypsyHeaderNavigationViewModel;
        set
        {
            _GypsyHeaderNavigationViewModel = value;
            if (PageModelTyped.HeaderViewModel is not null)
                PageModelTyped.HeaderViewModel.GypsyHeaderNavigationViewModel = value;
        }
    }
    /// <summary>
    /// Same store-then-copy pattern, targeting the header view model's nationality navigation
    /// property.
    /// </summary>
    HeaderNavigationViewModel NationalityHeaderNavigationViewModel
    {
        get => _NationalityHeaderNavigationViewModel;
        set
        {
            _NationalityHeaderNavigationViewModel = value;
            if (PageModelTyped.HeaderViewModel is not null)
                PageModelTyped.HeaderViewModel.NationalityHeaderNavigationViewModel = value;
        }
    }

    #region Constructor

    public StudentDataFormPage(StudentDataFormPageModel pageModel) : base(pageModel)
    {
        // This must run first, because SetLookupBindings uses the named controls that the XAML
        // creates.
        InitializeComponent();

        // With a null ConfigurationDTO or a null policy the result is false. Otherwise both
        // IsEnglandOrScotlandConfig and HasDiagnosisComputationPolicy must be true; for example,
        // an England config with no computation policy gives false.
        ChooseDiagnosisComputeVisible = StudentFacade.ConfigurationDTO?.QUALEDORPortalDiagnosisComputationPolicy == null
                                                ? false : StudentFacade.IsEnglandOrScotlandConfig
                                                            && StudentFacade.HasDiagnosisComputationPolicy;

        // Form is taken to be non-null here, but any lookup or configuration below it may be
        // missing and is then passed as null. Nationality passes only a visible flag and an
        // editable flag, with no required flag.
        InitializeHeaderNavigationInformation(PageModelTyped.Form!.StudentLookups?.StudentLookup?.RefugeeAsylumSeekerTypes,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalRefugeeVisible,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalRefugeeEditable,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalRefugeeRequired,

                                              PageModelTyped.Form.StudentLookups?.StudentLookup?.GypsyCodes,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalTravellerVisible,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalTravellerEditable,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalTravellerRequired,

                                              PageModelTyped.Form.StudentLookups?.StudentLookup?.Nationalities,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalNationalityVisible,
                                              PageModelTyped.Form.StudentProfileConfiguration?.QUALEDORStudentPersonalNationalityEditable);

        // Runs after the header information is set up, at the end of construction.
        SetLookupBindings();
    }

    #endregion

    #region Bindings

    /// <summary>
    /// The paths resolve against the page's BindingContext and mirror the Form members read in the
    /// constructor. A missing segment in a path leaves that property at its default.
    /// </summary>
    void SetLookupBindings()
    {
        // Refugee / asylum seeker
        RefugeeAsylumSeekerLayout.SetBinding(VisualElement.IsVisibleProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalRefugeeVisible");
        // ItemsSource holds the list and SelectedItem tracks the chosen entry; the two-way binding
        // writes picks back to SelectedRefugeeAsylumSeekerDTO.
        RefugeeAsylumSeekerPicker.SetBinding(Picker.ItemsSourceProperty, "Form.StudentLookups.StudentLookup.RefugeeAsylumSeekerTypes");
        RefugeeAsylumSeekerPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedRefugeeAsylumSeekerDTO", BindingMode.TwoWay));
        RefugeeAsylumSeekerPicker.SetBinding(VisualElement.IsEnabledProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalRefugeeEditable");
        // The required marker shows only when the required flag is true; the layout's visibility
        // is bound separately.
        RefugeeAsylumSeekerRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalRefugeeRequired");

        // Traveller
        GypsyCodeLayout.SetBinding(VisualElement.IsVisibleProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalTravellerVisible");
        // The traveller section uses the GypsyCode controls and lookup list, but its visibility,
        // editability and required marker come from the Traveller flags.
        GypsyCodePicker.SetBinding(Picker.ItemsSourceProperty, "Form.StudentLookups.StudentLookup.GypsyCodes");
        GypsyCodePicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedGypsyCodeDTO", BindingMode.TwoWay));
        GypsyCodePicker.SetBinding(VisualElement.IsEnabledProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalTravellerEditable");
        GypsyCodeRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalTravellerRequired");

        // Nationality
        NationalityLayout.SetBinding(VisualElement.IsVisibleProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalNationalityVisible");
        // Nationality has no required label binding, which matches the constructor passing no
        // required flag for it.
        NationalityPicker.SetBinding(Picker.ItemsSourceProperty, "Form.StudentLookups.StudentLookup.Nationalities");
        NationalityPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedNationalityDTO", BindingMode.TwoWay));
        NationalityPicker.SetBinding(VisualElement.IsEnabledProperty, "Form.StudentProfileConfiguration.QUALEDORStudentPersonalNationalityEditable");
    }

    #endregion
}
