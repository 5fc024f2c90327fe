/*
 * Lists a data-collection form's telephone entries, sends add and edit requests to the
 * AddPhoneNumber route, and deletes entries on the spot. ApplyQueryAttributes must run first,
 * because it stores the form that every command reads and takes the phone-editable flag from the
 * contact or student configuration. A delete removes the entry from the form itself and, outside
 * admissions, saves at once through the data-collection manager. If anything in the delete throws,
 * the entry is appended back to the person's telephone list and an error alert is shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.Models;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class PhonesPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

    /// <summary>
    /// The getter null-forgives this field, so reading Form before ApplyQueryAttributes yields null
    /// despite the non-nullable type.
    /// </summary>
    private DataCollectionForm? _form;
    public DataCollectionForm Form
    {
        get => _form!;
        set
        {
            if (Equals(_form, value))
                return;

            _form = value;
            OnPropertyChanged();
        }
    }

    private DataCollectionConfiguration? _datacollectionConfiguration;
    public DataCollectionConfiguration? DataCollectionConfiguration
    {
        get => _datacollectionConfiguration;
        set
        {
            if (Equals(_datacollectionConfiguration, value))
                return;

            _datacollectionConfiguration = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// A new instance keeps this false unless the incoming form is a contact or student form, the
    /// only two cases where ApplyQueryAttributes sets it.
    /// </summary>
    private bool _isPhoneEditable;
    public bool IsPhoneEditable
    {
        get => _isPhoneEditable;
        set
        {
            if (_isPhoneEditable == value)
                return;

            _isPhoneEditable = value;
            OnPropertyChanged();
        }
    }

    public PhonesPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
    {
        _pageService = pageService;
        _dataCollectionManager = dataCollectionManager;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Reads the "Form" key; a missing key throws KeyNotFoundException and a value that is not
        // a DataCollectionForm throws InvalidCastException.
        Form = (DataCollectionForm)query[nameof(Form)];

        // Matches on the runtime form type; any other form type hits neither case, so the
        // configuration and the editable flag keep their earlier values.
        switch (Form)
        {
            case ContactDataCollectionForm contactform:
                DataCollectionConfiguration = contactform.Configuration;
                IsPhoneEditable = contactform.Configuration.QUALEDORContactDetailsTelephoneEditable;
                break;

            case StudentDataCollectionForm studentForm:
                DataCollectionConfiguration = studentForm.Configuration;
                IsPhoneEditable = studentForm.Configuration.QUALEDORStudentDetailsTelephoneEditable;
                break;
        }
    }

    /// <summary>
    /// The toolkit turns this into AddNewPhoneCommand, dropping the Async suffix; the same naming
    /// gives UpdatePhoneCommand and DeletePhoneCommand below.
    /// </summary>
    [RelayCommand]
    public async Task AddNewPhoneAsync()
    {
        var parameters = new Dictionary<string, object>
        {
            { nameof(Form), Form! }
        };

        await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddPhoneNumber, parameters);
    }

    [RelayCommand]
    private async Task UpdatePhoneAsync(TelephoneDetailsDTO telephoneDetails)
    {
        // Uses the same route as adding; the only difference is the extra entry keyed
        // "telephoneDetails" (from nameof) that carries the entry being edited.
        var parameters = new Dictionary<string, object>
        {
            { nameof(Form), Form! },
            { nameof(telephoneDetails), telephoneDetails },
        };

        await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddPhoneNumber, parameters);
    }

    [RelayCommand]
    private async Task DeletePhoneAsync(TelephoneDetailsDTO telephoneDetails)
    {
        try
        {
            // Deletion goes ahead when the entry is not awaiting approval, or for any entry on an
            // admission form; a pending entry on a non-admission form gets the alert instead.
            if (!telephoneDetails.IsPendingApproval || Form!.IsAdmission)
            {
                Form.DeleteTelephoneNumber(telephoneDetails);

                // On admission forms the delete stays local; other forms pass the whole form to
                // SavePhoneNumbersAsync right away, wrapped in IsBusyFor.
                if (!Form.IsAdmission)
                {
                    await IsBusyFor(async () =>
                    {
                        await _dataCollectionManager.SavePhoneNumbersAsync(Form);
                    });
                }
            }
            else
            {
                await _pageService.DisplayAlert("", AppResources.Delete_Pending_Change_Alert, AppResources.Ok_Option, AlertType.Success);
            }
        }
        catch (Exception exception)
        {
            // The entry that the school still holds goes back on the form.
            LogException(exception);
            Form!.Person.Telephones.Add(telephoneDetails);
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
        }
    }
}
