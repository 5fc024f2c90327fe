/*
 * Binds the student medical-details form controls to the page model in code, using string paths
 * under Form. There are three groups. The first is a paramedical-support checkbox and list. The
 * other two are medical conditions and disabilities, each with a list whose items come from a
 * lookup and whose selection sits on the form, plus configuration flags for whether it is
 * editable, marked required, or shown. The paths are resolved at runtime against the binding
 * context, so a renamed model property breaks its binding silently rather than at compile time.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class StudentMedicalDetailsPage : ContentPageBase
{
    public StudentMedicalDetailsPage(StudentMedicalDetailsPageModel viewModel)
        : base(viewModel)
    {
        // This must run first, because the named controls used below are only created here.
        InitializeComponent();

        // 0) QUALEDOR custom fields – Paramedical support required
        ParamedSupportRequiredCheckBox.SetBinding(
            CheckBox.IsCheckedProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportRequired");

        // The checkbox has its own visibility flag, but the paramedical list below gets no
        // visibility or editability binding.
        ParamedSupportRequiredCheckBox.SetBinding(
            VisualElement.IsVisibleProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportVisible");

        // 1) Paramedical support types – list and selection
        ParamedicalSupportTypesListView.SetBinding(
            SfListView.ItemsSourceProperty,
            "Form.StudentMedicalLookup.ParamedicalSupportTypes");

        ParamedicalSupportTypesListView.SetBinding(
            SfListView.SelectedItemsProperty,
            "Form.SelectedParamedicalSupportTypes");

        // 2) Medical conditions – editable, required, visible, list and selection
        MedicalConditionsListView.SetBinding(
            VisualElement.IsEnabledProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsEditable");

        MedicalConditionsRequiredLabel.SetBinding(
            VisualElement.IsVisibleProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsRequired");

        // Visibility targets the section container, while the editable flag above targets only the
        // list.
        MedicalConditionsSection.SetBinding(
            VisualElement.IsVisibleProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsVisible");

        MedicalConditionsListView.SetBinding(
            SfListView.ItemsSourceProperty,
            "Form.StudentMedicalLookup.MedicalConditions");

        // The selection is held on the form, apart from the lookup that supplies the items.
        MedicalConditionsListView.SetBinding(
            SfListView.SelectedItemsProperty,
            "Form.SelectedMedicalConditions");

        // 3) Disabilities – editable, required, visible, list and selection
        DisabilitiesListView.SetBinding(
            VisualElement.IsEnabledProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesEditable");

        DisabilitiesRequiredLabel.SetBinding(
            VisualElement.IsVisibleProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesRequired");

        DisabilitiesSection.SetBinding(
            VisualElement.IsVisibleProperty,
            "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesVisible");

        // Same pattern as medical conditions: items come from the lookup, and the selection is
        // bound to the form.
        DisabilitiesListView.SetBinding(
            SfListView.ItemsSourceProperty,
            "Form.StudentMedicalLookup.Disabilities");

        DisabilitiesListView.SetBinding(
            SfListView.SelectedItemsProperty,
            "Form.SelectedDisabilities");
    }

}
