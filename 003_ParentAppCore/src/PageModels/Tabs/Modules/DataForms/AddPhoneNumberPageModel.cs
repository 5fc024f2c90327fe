/*
 * Lets a user add or edit a telephone number on a data collection form. ApplyQueryAttributes takes
 * the form from the navigation query, along with the number being edited when one is passed.
 * InitializeAsync copies that number into the editable fields. SaveChangesAsync checks the type
 * and the number's format, then writes the change into the form. Unless the form is an admission,
 * it sends the numbers to the school and closes the page, and if that send fails a newly added
 * number is removed again.
 */
using AppFramework.Core.Models.Controls;
using System.Diagnostics.CodeAnalysis;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class AddPhoneNumberPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

    /// <summary>
    /// Null while a new number is being added. When set, saving updates this entry instead of
    /// adding one.
    /// </summary>
    TelephoneDetailsDTO _phoneNumberToUpdate;

    DataCollectionForm _form;
    public DataCollectionForm Form
    {
        get => _form;
        set
        {
            if (Equals(_form, value))
                return;

            _form = value;
            OnPropertyChanged(nameof(Form));
        }
    }
    string _phoneNumber;
    public string PhoneNumber
    {
        get => _phoneNumber;
        set
        {
            if (string.Equals(_phoneNumber, value))
                return;

            _phoneNumber = value;
            OnPropertyChanged(nameof(PhoneNumber));
        }
    }

    TelephoneTypeDTO _selectedTelephoneType;
    public TelephoneTypeDTO SelectedTelephoneType
    {
        get => _selectedTelephoneType;
        set
        {
            if (Equals(_selectedTelephoneType, value))
                return;

            _selectedTelephoneType = value;
            OnPropertyChanged(nameof(SelectedTelephoneType));
        }
    }

    InputState _telephoneTypeInputState;
    public InputState TelephoneTypeInputState
    {
        get => _telephoneTypeInputState;
        set
        {
            if (_telephoneTypeInputState == value)
                return;

            _telephoneTypeInputState = value;
            OnPropertyChanged(nameof(TelephoneTypeInputState));
        }
    }

    InputState _phoneNumberInputState;
    public InputState PhoneNumberInputState
    {
        get => _phoneNumberInputState;
        set
        {
            if (_phoneNumberInputState == value)
                return;

            _phoneNumberInputState = value;
            OnPropertyChanged(nameof(PhoneNumberInputState));
        }
    }
    public AddPhoneNumberPageModel(
        IPageService pageService,
        IDataCollectionManager dataCollectionManager
        )
    {
        _pageService = pageService;
        _dataCollectionManager = dataCollectionManager;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The "Form" key must be present, because the dictionary indexer throws when a key is
        // missing. "telephoneDetails" is optional.
        Form = (DataCollectionForm)query["Form"];

        if (query.ContainsKey("telephoneDetails"))
        {
            _phoneNumberToUpdate = (TelephoneDetailsDTO)query["telephoneDetails"];
        }
    }

    public override Task InitializeAsync()
    {
        // The type is found by comparing the entry's TelephoneTypeCategory with each
        // TelephoneTypeID. If none matches, SelectedTelephoneType stays null and ValidateForm
        // flags it.
        if (_phoneNumberToUpdate != null)
        {
            PhoneNumber = _phoneNumberToUpdate.Telephone.Number;
            SelectedTelephoneType = Form.TelephoneTypes.FirstOrDefault(t => t.TelephoneTypeID == _phoneNumberToUpdate.TelephoneTypeCategory);
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task SaveChangesAsync()
    {
        try
        {
            // When validation fails, nothing is written to the form and the page stays open with
            // the error states set.
            var validForm = await ValidateForm();
            if (validForm)
            {
                if (_phoneNumberToUpdate == null)
                    Form.AddTelephoneNumber(PhoneNumber, SelectedTelephoneType);
                else
                    Form.UpdateTelephoneNumber(_phoneNumberToUpdate, PhoneNumber, SelectedTelephoneType);

                // Admission forms only keep the change locally. Other forms send the numbers
                // first, and PopAsync waits for that send to finish.
                if (!Form.IsAdmission)
                {
                    await IsBusyFor(async () =>
                    {
                        await _dataCollectionManager.SavePhoneNumbersAsync(Form);
                    });
                }

                await _pageService.PopAsync();
            }
        }
        catch (Exception ex)
        {
            // The page stays open because PopAsync is skipped. A new number that the school did
            // not take comes off the form again, so that saving again adds it once.
            LogException(ex);
            // Last() is taken to be the entry that AddTelephoneNumber has just appended. Edited
            // numbers and admission forms are left as they are.
            if (_phoneNumberToUpdate == null && !Form.IsAdmission)
                Form.DeleteTelephoneNumber(Form.Person.Telephones.Last());
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
        }
    }
    public async Task<bool> ValidateForm()
    {
        // Both states are reset first so that a fixed field loses its earlier error. Both checks
        // then run, so both fields can be flagged at once.
        TelephoneTypeInputState = InputState.Default;
        PhoneNumberInputState = InputState.Default;

        var validForm = true;

        if (SelectedTelephoneType == null || SelectedTelephoneType.TelephoneTypeID == 0)
        {
            TelephoneTypeInputState = InputState.Error;
            validForm = false;
        }
        // Allows an optional leading + followed by 8 to 12 digits and nothing else. For example,
        // "+12345678" and "123456789012" pass, while "1234567" (seven digits), "1234567890123"
        // (thirteen digits) and "123 456 789" (contains spaces) fail.
        if (string.IsNullOrEmpty(PhoneNumber) || !Regex.IsMatch(PhoneNumber, @"^([+]?)[0-9]{8,12}$", RegexOptions.Compiled))
        {
            PhoneNumberInputState = InputState.Error;
            validForm = false;
        }

        return validForm;
    }
}
