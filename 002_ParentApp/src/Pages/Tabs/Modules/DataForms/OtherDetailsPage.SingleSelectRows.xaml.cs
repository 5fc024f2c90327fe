/*
 * Builds the item template for single-select user-defined fields: each row gets its own
 * WelnelorListInput whose title, options, selection, enabled state and required flag are bound to
 * a UserDefinedFieldDTO and wrapped in a ViewCell.
 */
using AppFramework.Controls.WelnelorInput;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.Controls;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class OtherDetailsPage : AppFramework.Pages.Base.ContentPageBase
{
    #region Templates ...

    private static DataTemplate CreateSingleSelectFieldTemplate()
    {
        // The factory lambda runs once per realized row, so controls are never shared between
        // fields.
        return new DataTemplate(() =>
        {
            var input = new WelnelorListInput
            {
                Margin = new Thickness(0, 0, 0, 8)
            };

            // Paths resolve against the row's BindingContext; nameof only supplies the name.
            input.SetBinding(WelnelorInputBase.TitleProperty, new Binding(nameof(UserDefinedFieldDTO.Title)));
            input.SetBinding(WelnelorListInput.ItemsProperty, new Binding(nameof(UserDefinedFieldDTO.LookupData)));
            // SelectedItem binds with the property's default binding mode, so whether a pick
            // writes back to the DTO depends on how WelnelorListInput declares it.
            input.SetBinding(WelnelorListInput.SelectedItemProperty, new Binding(nameof(UserDefinedFieldDTO.SelectedItem)));
            // A DTO with Editable false disables the control.
            input.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(UserDefinedFieldDTO.Editable)));
            input.SetBinding(WelnelorInputBase.IsRequiredProperty, new Binding(nameof(UserDefinedFieldDTO.Required)));

            // The template yields a Cell, as ListView-style hosts expect.
            return new ViewCell { View = input };
        });
    }

    #endregion
}
