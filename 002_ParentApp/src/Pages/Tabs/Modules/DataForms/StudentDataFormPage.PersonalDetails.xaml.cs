/*
 * Builds the personal-details part of the student data form in code as a vertical stack: a name
 * label, three name entries and a date picker. Every control is bound by path string to the Form
 * property of the page's binding context, so values move through bindings, not event handlers.
 * Each name entry also reads its own Visible, Editable and Required flags from the student profile
 * configuration.
 */
namespace ParentApp.Pages.Tabs.Modules.DataForms;

using System.Web;
using AppFramework.Pages.Base;
using Core.PageModels.Tabs.Modules.DataForms;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Serilog;


public partial class StudentDataFormPage : ContentPageBase
{
    private View CreatePersonalDetailsSection()
    {
        var fullNameLabel = new Label();
        fullNameLabel.SetBinding(Label.TextProperty, "Form.Person.Person.FullName");

        var dateOfBirthPicker = new DatePicker();
        dateOfBirthPicker.SetBinding(DatePicker.DateProperty, "Form.Person.Person.DateOfBirth");

        return new VerticalStackLayout
        {
            Children =
            {
                fullNameLabel,
                CreateNameField("PreferredFirstName", "QUALEDORStudentPersonalPreferredFirstName"),
                CreateNameField("PreferredLastName", "QUALEDORStudentPersonalPreferredLastName"),
                CreateNameField("FormerLastName", "QUALEDORStudentPersonalFormerLastName"),
                dateOfBirthPicker
            }
        };
    }

    private static View CreateNameField(string personProperty, string settingPrefix)
    {
        // Flag paths are built by concatenation, e.g. prefix QUALEDORStudentPersonalFormerLastName
        // gives ...FormerLastNameEditable, ...Required and ...Visible, so a misspelled prefix
        // simply binds to nothing.
        var configurationPath = "Form.StudentProfileConfiguration." + settingPrefix;

        var entry = new Entry();
        // TwoWay so that text typed by the user is written back into the person object.
        entry.SetBinding(Entry.TextProperty, "Form.Person.Person." + personProperty, BindingMode.TwoWay);
        entry.SetBinding(VisualElement.IsEnabledProperty, configurationPath + "Editable");

        var requiredMarker = new Label { Text = "*" };
        // The asterisk is only a visual marker, shown when the Required flag is true.
        requiredMarker.SetBinding(VisualElement.IsVisibleProperty, configurationPath + "Required");

        var field = new HorizontalStackLayout
        {
            Children =
            {
                entry,
                requiredMarker
            }
        };
        // Visibility is bound on the container so the entry and its marker hide together.
        field.SetBinding(VisualElement.IsVisibleProperty, configurationPath + "Visible");

        return field;
    }
}
