/*
 * Supplies the medical-details page with bindings whose paths join a dotted prefix to a property
 * name, so each one walks nested objects from the binding context. For each field, flags for
 * editable, required and visible state sit beside the bound value or option list. Every getter
 * builds a new Binding on each read, so no binding instance is shared between controls.
 */
using Microsoft.Maui.Controls;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class StudentMedicalDetailsPage
{
    /// <summary>
    /// Each prefix ends with a dot so that joining it to a name forms a member path; for example
    /// the additional-details prefix plus NHSNumber gives
    /// Form.Person.StudentAdditionalDetails.NHSNumber.
    /// </summary>
    private const string MedicalDetailsConfigurationPath = "Form.MedicalDetailsConfiguration.";
    private const string StudentAdditionalDetailsPath = "Form.Person.StudentAdditionalDetails.";
    private const string StudentMedicalLookupPath = "Form.StudentMedicalLookup.";

    // NHS number section
    private static BindingBase NHSNumberEditableBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsNHSNumberEditable");

    private static BindingBase NHSNumberRequiredBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsNHSNumberRequired");

    private static BindingBase NHSNumberVisibleBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsNHSNumberVisible");

    private static BindingBase NHSNumberBinding =>
        new Binding(StudentAdditionalDetailsPath + "NHSNumber");

    // Blood group section
    private static BindingBase BloodGroupEditableBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsBloodGroupEditable");

    private static BindingBase BloodGroupRequiredBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsBloodGroupRequired");

    private static BindingBase BloodGroupVisibleBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsBloodGroupVisible");

    /// <summary>
    /// Binds the blood group option list from the lookup object, while the chosen item is bound
    /// separately below.
    /// </summary>
    private static BindingBase BloodGroupsBinding =>
        new Binding(StudentMedicalLookupPath + "BloodGroups");

    /// <summary>
    /// nameof keeps this path in step with the page model's property name, and having no Form
    /// prefix, it resolves directly on the binding source.
    /// </summary>
    private static BindingBase SelectedBloodGroupBinding =>
        new Binding(nameof(StudentMedicalDetailsPageModel.SelectedBloodGroupDTO));

    // Emergency consent section
    private static BindingBase EmergencyConsentVisibleBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsEmerConsentVisible");

    private static BindingBase EmergencyConsentEditableBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsEmerConsentEditable");

    private static BindingBase EmergencyConsentGivenToSchoolBinding =>
        new Binding(StudentAdditionalDetailsPath + "EmergencyConsentGivenToSchool");

    // Paramedical support section
    private static BindingBase ParamedicalSupportEditableBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsParamedSupportEditable");

    private static BindingBase ParamedicalSupportRequiredBinding =>
        new Binding(MedicalDetailsConfigurationPath + "QUALEDORMedicalDetailsParamedSupportRequired");
}
