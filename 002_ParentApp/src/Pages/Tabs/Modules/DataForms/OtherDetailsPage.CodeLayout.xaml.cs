/*
 * Builds the Other Details page in code as a list of user defined fields bound to the binding
 * context's Form.UDFs, with a footer below it. A template selector holds one template per field
 * kind, and each template calls one of the loader methods here whenever a row is created. The
 * footer shows a Save Changes button when Form.IsAdmission is false, and Previous and Next buttons
 * when it is true. Styles and converters are looked up in the page's Resources first, then in the
 * application's.
 */
using AppFramework.Controls;
using AppFramework.Controls.WelnelorInput;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Converters;

namespace ParentApp.Pages.Tabs.Modules.DataForms;
public partial class OtherDetailsPage : ContentPageBase
{
    public OtherDetailsPage()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        var invertedBoolConverter = new InvertedBoolConverter();

        var boolTemplate = new DataTemplate(LoadBoolTemplate);
        var dateTemplate = new DataTemplate(LoadDateTemplate);
        var textTemplate = new DataTemplate(LoadTextTemplate);
        var numberTemplate = new DataTemplate(LoadNumberTemplate);
        var currencyTemplate = new DataTemplate(LoadCurrencyTemplate);
        var multiLineTemplate = new DataTemplate(LoadMultiLineTemplate);
        var singleSelectTemplate = new DataTemplate(LoadSingleSelectTemplate);
        var multiSelectTemplate = new DataTemplate(LoadMultiSelectTemplate);

        var udfDataTemplateSelector = new UDFDataTemplateSelector
        {
            BoolTemplate = boolTemplate,
            DateTemplate = dateTemplate,
            TextTemplate = textTemplate,
            NumberTemplate = numberTemplate,
            CurrencyTemplate = currencyTemplate,
            MultiLineTemplate = multiLineTemplate,
            SingleSelectTemplate = singleSelectTemplate,
            MultiSelectTemplate = multiSelectTemplate
        };

        Resources = new ResourceDictionary
        {
            { "InvertedBoolConverter", invertedBoolConverter },
            { "UDFErrorStateConverter", new UDFErrorStateConverter() },
            { "UDFDateConverter", new UDFDateConverter() },
            { "BoolTemplate", boolTemplate },
            { "DateTemplate", dateTemplate },
            { "TextTemplate", textTemplate },
            { "NumberTemplate", numberTemplate },
            { "CurrencyTemplate", currencyTemplate },
            { "MultiLineTemplate", multiLineTemplate },
            { "SingleSelectTemplate", singleSelectTemplate },
            { "MultiSelectTemplate", multiSelectTemplate },
            { "UdfDataTemplateSelector", udfDataTemplateSelector }
        };

        Title = "Other Details";

        var udfList = new ListView
        {
            HasUnevenRows = true,
            SelectionMode = ListViewSelectionMode.None,
            SeparatorVisibility = SeparatorVisibility.None,
            ItemTemplate = udfDataTemplateSelector
        };
        udfList.SetBinding(ListView.ItemsSourceProperty, "Form.UDFs");

        var saveButton = new WelnelorButton
        {
            Style = FindStyle("WelnelorPrimaryButton-Large"),
            VerticalOptions = LayoutOptions.EndAndExpand
        };
        saveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Form.IsAdmission", converter: invertedBoolConverter));
        saveButton.SetValue(WelnelorButton.TextProperty, "Save Changes");
        saveButton.SetBinding(WelnelorButton.CommandProperty, "SaveCommand");

        var navigationGrid = new Grid
        {
            Margin = new Thickness(8),
            VerticalOptions = LayoutOptions.EndAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };
        navigationGrid.SetBinding(VisualElement.IsVisibleProperty, "Form.IsAdmission");

        var previousButton = new WelnelorButton
        {
            Style = FindStyle("WelnelorPrimaryButton-Large")
        };
        previousButton.SetValue(WelnelorButton.TextProperty, "Previous");
        previousButton.SetBinding(WelnelorButton.CommandProperty, "NavigatePreviousCommand");
        navigationGrid.Children.Add(previousButton);

        var nextButton = new WelnelorButton
        {
            Style = FindStyle("WelnelorPrimaryButton-Large")
        };
        Grid.SetColumn(nextButton, 1);
        nextButton.SetBinding(WelnelorButton.TextProperty, "NextButtonTitle");
        nextButton.SetBinding(WelnelorButton.CommandProperty, "NavigateNextCommand");
        navigationGrid.Children.Add(nextButton);

        var footer = new VerticalStackLayout();
        Grid.SetRow(footer, 1);
        footer.Children.Add(saveButton);
        footer.Children.Add(navigationGrid);

        var rootGrid = new Grid
        {
            Padding = new Thickness(16),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };
        rootGrid.Children.Add(udfList);
        rootGrid.Children.Add(footer);

        Content = rootGrid;
    }

    /// <summary>
    /// Returns the page's resource when the key exists there, and otherwise the application's. A
    /// key that is missing, or that holds something other than a Style, gives null, so the button
    /// keeps its default look.
    /// </summary>
    private Style? FindStyle(string key)
    {
        if (Resources.TryGetValue(key, out var local))
            return local as Style;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var shared))
            return shared as Style;
        return null;
    }

    // Row builders for each user defined field type, used by the templates above. Currency and
    // multi-line fields use the number and text rows.
    private object LoadBoolTemplate() => LoadDataTemplate();
    private object LoadDateTemplate() => new DateRowTemplate(this).LoadDataTemplate();
    private object LoadTextTemplate() => CreateUserDefinedFieldTemplate().CreateContent();
    private object LoadNumberTemplate() => CreateNumericFieldTemplate().CreateContent();
    private object LoadCurrencyTemplate() => CreateNumericFieldTemplate().CreateContent();
    private object LoadMultiLineTemplate() => CreateUserDefinedFieldTemplate().CreateContent();
    private object LoadSingleSelectTemplate() => CreateSingleSelectFieldTemplate().CreateContent();
    private object LoadMultiSelectTemplate() => CreateListMultipleFieldCell();

    // Builds one row of the user defined fields list: a switch bound to the field.
    private object LoadDataTemplate()
    {
        var welnelorInput = new WelnelorSwitchInput();
        welnelorInput.SetBinding(WelnelorInputBase.TitleProperty, nameof(UserDefinedFieldDTO.Title));
        welnelorInput.SetBinding(WelnelorSwitchInput.TextProperty, nameof(UserDefinedFieldDTO.Title));
        welnelorInput.SetBinding(WelnelorSwitchInput.IsSelectedProperty, nameof(UserDefinedFieldDTO.Value));
        welnelorInput.SetBinding(WelnelorInputBase.StateProperty, new Binding(
            nameof(UserDefinedFieldDTO.HasError),
            converter: (IValueConverter)FindStaticResource("UDFErrorStateConverter")));

        var templateRoot = new ViewCell
        {
            View = welnelorInput
        };
        return templateRoot;
    }

    /// <summary>
    /// Unlike FindStyle, this reads the application dictionary through its indexer. It returns null
    /// only when there is no current application.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current?.Resources[key];
    }
}
