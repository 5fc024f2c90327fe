/*
 * Builds the medical-details form in code: a scrolling stack of bound inputs sits above a bottom
 * row that shows either Save or Previous/Next, depending on IsFormAdmission. Each field's
 * visibility, editability and required state bind to configuration flags.
 */
using AppFramework.Controls;
using AppFramework.Controls.WelnelorInput;
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;


namespace ParentApp.Pages.Tabs.Modules.DataForms;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StudentMedicalDetailsPage : ContentPageBase
{
	private const string PrimaryButtonStyleKey = "WelnelorPrimaryButton-Large";

	public StudentMedicalDetailsPage()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		var emergencyConsentConverter = new StudentFormEmergencyConsentConverter();
		var invertedBoolConverter = new InvertedBoolConverter();
		Resources = new ResourceDictionary
		{
			{ "EmergencyConsentConverter", emergencyConsentConverter },
			{ "InvertedBoolConverter", invertedBoolConverter }
		};
		Title = "Medical Information";

		var rootGrid = new Grid
		{
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto))
		};

		var fieldsLayout = new StackLayout
		{
			Margin = new Thickness(8)
		};

		var nhsNumberInput = new WelnelorTextInput();
		nhsNumberInput.SetValue(WelnelorInputBase.TitleProperty, "NHS Number");
		nhsNumberInput.SetBinding(VisualElement.IsEnabledProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberEditable");
		nhsNumberInput.SetBinding(WelnelorInputBase.IsRequiredProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberRequired");
		nhsNumberInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberVisible");
		nhsNumberInput.SetBinding(WelnelorTextInput.TextProperty, "Form.Person.StudentAdditionalDetails.NHSNumber");
		fieldsLayout.Children.Add(nhsNumberInput);

		var bloodGroupInput = new WelnelorListInput();
		bloodGroupInput.SetValue(WelnelorInputBase.TitleProperty, "Blood Group");
		bloodGroupInput.SetBinding(VisualElement.IsEnabledProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsBloodGroupEditable");
		bloodGroupInput.SetBinding(WelnelorInputBase.IsRequiredProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsBloodGroupRequired");
		bloodGroupInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsBloodGroupVisible");
		bloodGroupInput.SetBinding(WelnelorListInput.ItemsProperty, "Form.StudentMedicalLookup.BloodGroups");
		bloodGroupInput.SetBinding(WelnelorListInput.SelectedItemProperty, "SelectedBloodGroupDTO");
		fieldsLayout.Children.Add(bloodGroupInput);

		var emergencyConsentInput = new WelnelorSwitchInput();
		emergencyConsentInput.SetValue(WelnelorSwitchInput.TextProperty, "Emergency Consent to School");
		emergencyConsentInput.SetValue(WelnelorInputBase.TitleProperty, "Emergency Consent to School");
		emergencyConsentInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsEmerConsentVisible");
		emergencyConsentInput.SetBinding(VisualElement.IsEnabledProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsEmerConsentEditable");
		emergencyConsentInput.SetBinding(WelnelorSwitchInput.IsSelectedProperty,
			new Binding("Form.Person.StudentAdditionalDetails.EmergencyConsentGivenToSchool", converter: emergencyConsentConverter));
		fieldsLayout.Children.Add(emergencyConsentInput);

		var paramedicalSupportInput = new WelnelorListMultipleInput();
		paramedicalSupportInput.SetValue(WelnelorInputBase.TitleProperty, "Paramedical Support");
		paramedicalSupportInput.SetBinding(WelnelorInputBase.IsEditableProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportEditable");
		paramedicalSupportInput.SetBinding(WelnelorInputBase.IsRequiredProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportRequired");
		paramedicalSupportInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportVisible");
		paramedicalSupportInput.SetBinding(WelnelorListMultipleInput.ItemsProperty, "Form.StudentMedicalLookup.ParamedicalSupportTypes");
		paramedicalSupportInput.SetBinding(WelnelorListMultipleInput.SelectedItemsProperty, "Form.SelectedParamedicalSupportTypes");
		fieldsLayout.Children.Add(paramedicalSupportInput);

		var medicalConditionsInput = new WelnelorListMultipleInput();
		medicalConditionsInput.SetValue(WelnelorInputBase.TitleProperty, "Medical Conditions");
		medicalConditionsInput.SetBinding(WelnelorInputBase.IsEditableProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsEditable");
		medicalConditionsInput.SetBinding(WelnelorInputBase.IsRequiredProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsRequired");
		medicalConditionsInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsVisible");
		medicalConditionsInput.SetBinding(WelnelorListMultipleInput.ItemsProperty, "Form.StudentMedicalLookup.MedicalConditions");
		medicalConditionsInput.SetBinding(WelnelorListMultipleInput.SelectedItemsProperty, "Form.SelectedMedicalConditions");
		fieldsLayout.Children.Add(medicalConditionsInput);

		var disabilitiesInput = new WelnelorListMultipleInput();
		disabilitiesInput.SetValue(WelnelorInputBase.TitleProperty, "Disabilities");
		disabilitiesInput.SetBinding(WelnelorInputBase.IsEditableProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesEditable");
		disabilitiesInput.SetBinding(WelnelorInputBase.IsRequiredProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesRequired");
		disabilitiesInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesVisible");
		disabilitiesInput.SetBinding(WelnelorListMultipleInput.ItemsProperty, "Form.StudentMedicalLookup.Disabilities");
		disabilitiesInput.SetBinding(WelnelorListMultipleInput.SelectedItemsProperty, "Form.SelectedDisabilities");
		fieldsLayout.Children.Add(disabilitiesInput);

		var linkedSurgeryInput = new WelnelorListInput();
		linkedSurgeryInput.SetValue(WelnelorInputBase.TitleProperty, "Linked Surgery");
		linkedSurgeryInput.SetBinding(VisualElement.IsEnabledProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesEditable");
		linkedSurgeryInput.SetBinding(WelnelorInputBase.IsRequiredProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesRequired");
		linkedSurgeryInput.SetBinding(VisualElement.IsVisibleProperty, "Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesVisible");
		linkedSurgeryInput.SetBinding(WelnelorListInput.ItemsProperty, "Form.StudentMedicalLookup.Surgeries");
		linkedSurgeryInput.SetBinding(WelnelorListInput.SelectedItemProperty, "SelectedSurgeryDTO");
		fieldsLayout.Children.Add(linkedSurgeryInput);

		var specialNeedsButton = new WelnelorButton
		{
			Style = GetResourceStyle(PrimaryButtonStyleKey),
			VerticalOptions = LayoutOptions.EndAndExpand
		};
		specialNeedsButton.SetBinding(WelnelorButton.CommandProperty, "NavigateSENCommand");
		specialNeedsButton.SetBinding(VisualElement.IsVisibleProperty, "IsSENVisible");
		specialNeedsButton.SetValue(WelnelorButton.TextProperty, "View Special Education Needs");
		fieldsLayout.Children.Add(specialNeedsButton);

		var scrollView = new ScrollView
		{
			Content = fieldsLayout
		};
		rootGrid.Children.Add(scrollView);

		var saveButton = new WelnelorButton();
		Grid.SetRow(saveButton, 1);
		saveButton.Style = GetResourceStyle(PrimaryButtonStyleKey);
		saveButton.VerticalOptions = LayoutOptions.EndAndExpand;
		saveButton.Margin = new Thickness(8);
		saveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFormAdmission", converter: invertedBoolConverter));
		saveButton.SetValue(WelnelorButton.TextProperty, "Save Changes");
		saveButton.SetBinding(WelnelorButton.CommandProperty, "SaveCommand");
		rootGrid.Children.Add(saveButton);

		var navigationGrid = new Grid
		{
			Margin = new Thickness(8)
		};
		Grid.SetRow(navigationGrid, 1);
		navigationGrid.SetBinding(VisualElement.IsVisibleProperty, "IsFormAdmission");
		navigationGrid.VerticalOptions = LayoutOptions.EndAndExpand;
		navigationGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
		navigationGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

		var previousButton = new WelnelorButton
		{
			Style = GetResourceStyle(PrimaryButtonStyleKey)
		};
		previousButton.SetValue(WelnelorButton.TextProperty, "Previous");
		previousButton.SetBinding(WelnelorButton.CommandProperty, "NavigatePreviousCommand");
		navigationGrid.Children.Add(previousButton);

		var nextButton = new WelnelorButton();
		Grid.SetColumn(nextButton, 1);
		nextButton.Style = GetResourceStyle(PrimaryButtonStyleKey);
		nextButton.SetBinding(WelnelorButton.TextProperty, "NextButtonTitle");
		nextButton.SetBinding(WelnelorButton.CommandProperty, "NavigateNextCommand");
		navigationGrid.Children.Add(nextButton);

		rootGrid.Children.Add(navigationGrid);

		Content = rootGrid;
	}

	/// <summary>
	/// Checks the page's resources first, then the application's. The page dictionary holds only
	/// the two converters, so button styles come from application resources. A missing key or a
	/// non-Style value returns null.
	/// </summary>
	private Style GetResourceStyle(string key)
	{
		if (Resources.TryGetValue(key, out var localValue))
		{
			return localValue as Style;
		}

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
		{
			return appValue as Style;
		}

		return null;
	}
}
