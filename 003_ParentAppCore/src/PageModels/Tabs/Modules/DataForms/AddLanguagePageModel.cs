/*
 * Lets a user add or edit one language entry on a student data collection form.
 * ApplyQueryAttributes takes the form from the navigation query, and an existing language when one
 * is passed. InitializeAsync then fills default values from the form's lookups, but only when no
 * language was passed. SaveChangesAsync validates the fields and writes the entry into the form.
 * Unless the form is an admission, it then sends the language list to the school, and finally it
 * closes the page.
 */
using System.Diagnostics.CodeAnalysis;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Models.Controls;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class AddLanguagePageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

    /// <summary>
    /// Set only when the page opens for editing. Null means a new language is being added, and that
    /// decides both the defaults in InitializeAsync and whether saving adds or updates.
    /// </summary>
    private StudentLanguageDTO _selectedLanguage;

    StudentDataCollectionForm _form;
    public StudentDataCollectionForm Form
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

    LanguageDTO _languageDTO;
    public LanguageDTO LanguageDTO
    {
        get => _languageDTO;
        set
        {
            if (Equals(_languageDTO, value))
                return;

            _languageDTO = value;
            OnPropertyChanged(nameof(LanguageDTO));
        }
    }

    LanguageTypeDTO _languageTypeDTO;
    public LanguageTypeDTO LanguageTypeDTO
    {
        get => _languageTypeDTO;
        set
        {
            if (Equals(_languageTypeDTO, value))
                return;

            _languageTypeDTO = value;
            OnPropertyChanged(nameof(LanguageTypeDTO));
        }
    }

    InputState _languageTypeInputState;
    public InputState LanguageTypeInputState
    {
        get => _languageTypeInputState;
        set
        {
            if (_languageTypeInputState == value)
                return;

            _languageTypeInputState = value;
            OnPropertyChanged(nameof(LanguageTypeInputState));
        }
    }

    InputState _languageInputState;
    public InputState LanguageInputState
    {
        get => _languageInputState;
        set
        {
            if (_languageInputState == value)
                return;

            _languageInputState = value;
            OnPropertyChanged(nameof(LanguageInputState));
        }
    }
    public AddLanguagePageModel(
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
        // missing. The "language" key is optional.
        Form = (StudentDataCollectionForm)query["Form"];

        if (query.ContainsKey("language"))
        {
            _selectedLanguage = (StudentLanguageDTO)query["language"];
            // Builds new lookup DTOs from the entry's IDs and texts, so LanguageDTO and
            // LanguageTypeDTO hold the entry's current values before the user changes anything.
            LanguageDTO = new LanguageDTO
            {
                LanguageID = _selectedLanguage.LanguageID,
                LanguageDescription = _selectedLanguage.Language
            };
            LanguageTypeDTO = new LanguageTypeDTO
            {
                LanguageTypeID = _selectedLanguage.LanguageTypeID,
                LanguageTypeDescription = _selectedLanguage.LanguageType
            };
        }
    }

    public override Task InitializeAsync()
    {
        // Reads Form and _selectedLanguage, so it must run after ApplyQueryAttributes. In edit
        // mode the values taken from the query are kept.
        if (_selectedLanguage == null)
        {
            // SingleOrDefault gives null when no lookup entry has the ID, and it throws when more
            // than one has it. The type with ID 0 becomes the default, but ValidateForm rejects ID
            // 0, so a new entry cannot be saved until another type is picked.
            LanguageDTO = Form.StudentLookups.StudentLookup.Languages.SingleOrDefault(l => l.LanguageID == 170);
            LanguageTypeDTO = Form.StudentLookups.StudentLookup.LanguageTypes.SingleOrDefault(l => l.LanguageTypeID == 0);
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task SaveChangesAsync()
    {
        try
        {

            if (!ValidateForm())
                return;


            if (_selectedLanguage == null)
                Form.AddLanguage(LanguageDTO, LanguageTypeDTO);
            else
                Form.UpdateLanguage(_selectedLanguage, LanguageDTO, LanguageTypeDTO);

            // Admission forms keep the change on the form only. Other forms send the language list
            // at once, and PopAsync waits for that send to finish.
            if (!Form.IsAdmission)
            {
                await IsBusyFor(async () =>
                {
                    await _dataCollectionManager.SaveLanguagesAsync(Form);
                });
            }

            await _pageService.PopAsync();
        }
        catch (Exception ex)
        {
            // The page stays open because PopAsync is skipped. Saving again keeps one entry for
            // the language, as AddLanguage replaces an entry of the same language.
            LogException(ex);
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
        }
    }

    private bool ValidateForm()
    {
        var validForm = true;

        // Both states are reset first so that an error from an earlier attempt clears once it is
        // fixed. Both checks then run, so every bad field is flagged at the same time: a null
        // language with type ID 0 marks both fields and returns false.
        LanguageTypeInputState = InputState.Default;
        LanguageInputState = InputState.Default;

        if (LanguageTypeDTO == null || LanguageTypeDTO.LanguageTypeID == 0)
        {
            LanguageTypeInputState = InputState.Error;
            validForm = false;
        }
        if (LanguageDTO == null)
        {
            LanguageInputState = InputState.Error;
            validForm = false;
        }

        return validForm;
    }
}
