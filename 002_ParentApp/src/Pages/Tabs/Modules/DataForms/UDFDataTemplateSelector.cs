/*
 * Chooses a form template for each user-defined field and maps a boolean error flag to an input
 * state. The selector switches on the field's numeric FieldType and returns one of eight settable
 * templates. The converter maps true to Error and false to Normal, and back.
 */
using AppFramework.Core.Models.Controls;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using System;
using System.Globalization;

namespace ParentApp.Pages.Tabs.Modules.DataForms;
public class UDFErrorStateConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Unboxes value as bool, so a null or non-bool value throws rather than mapping to Normal.
        return (bool)value ? InputState.Error : InputState.Normal;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Any state other than Error converts back to false.
        return (InputState)value == InputState.Error ? true : false;
    }
}


public class UDFDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate BoolTemplate { get; set; }
    public DataTemplate DateTemplate { get; set; }
    public DataTemplate TextTemplate { get; set; }
    public DataTemplate NumberTemplate { get; set; }
    public DataTemplate CurrencyTemplate { get; set; }
    public DataTemplate MultiLineTemplate { get; set; }
    public DataTemplate SingleSelectTemplate { get; set; }
    public DataTemplate MultiSelectTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var udf = item as UserDefinedFieldDTO;
        // Any item that is not a field, including null, throws here before udf is read.
        if (item is not UserDefinedFieldDTO)
        {
            throw new Exception("");
        }


        switch (udf.FieldType)
        {
            case 1://Bool
                return BoolTemplate;
            case 2://Date
                return DateTemplate;
            case 3://Text
                return TextTemplate;
            case 4://Number
                return NumberTemplate;
            case 5://Currency
                return CurrencyTemplate;
            case 7://Multiline text
                return MultiLineTemplate;
            case 8://SingleSelect
                return SingleSelectTemplate;
            case 9://Multiselect
                return MultiSelectTemplate;
            // Codes not listed, for example 6 or 0, throw instead of returning a template.
            default:
                throw new Exception("");
        }
    }
}
