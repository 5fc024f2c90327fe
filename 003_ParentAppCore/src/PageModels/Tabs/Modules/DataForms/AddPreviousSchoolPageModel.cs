/*
 * Lets a user add a previous school, with entry and leaving dates, to a student data collection
 * form. The form arrives through the navigation query. SaveChangesAsync adds the selected school
 * to it and, unless the form is an admission, sends the previous schools to the school before
 * closing the page. If that send fails, the added school is taken off the form again.
 */
using System.Diagnostics.CodeAnalysis;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Models.Controls;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class AddPreviousSchoolPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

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

    /// <summary>
    /// Typed as object, and only a PreviousSchoolDTO value lets SaveChangesAsync save anything.
    /// </summary>
    object _selectedSchool;
    public object SelectedSchool
    {
        get => _selectedSchool;
        set
        {
            if (Equals(_selectedSchool, value))
                return;

            _selectedSchool = value;
            OnPropertyChanged(nameof(SelectedSchool));
        }
    }

    /// <summary>
    /// Passed to AddPreviousSchool exactly as set. If it is never assigned, it holds
    /// DateTime.MinValue, and the same is true of DateLeaving.
    /// </summary>
    DateTime _dateEntry;
    public DateTime DateEntry
    {
        get => _dateEntry;
        set
        {
            if (DateTime.Equals(_dateEntry, value))
                return;

            _dateEntry = value;
            OnPropertyChanged(nameof(DateEntry));
        }
    }

    DateTime _dateLeaving;
    public DateTime DateLeaving
    {
        get => _dateLeaving;
        set
        {
            if (DateTime.Equals(_dateLeaving, value))
                return;

            _dateLeaving = value;
            OnPropertyChanged(nameof(DateLeaving));
        }
    }
    public AddPreviousSchoolPageModel(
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
        // missing.
        Form = (StudentDataCollectionForm)query["Form"];
    }

    [RelayCommand]
    private async Task SaveChangesAsync()
    {
        try
        {
            // Any other value, including null, skips both saving and closing, and no message is
            // shown.
            if (SelectedSchool is PreviousSchoolDTO previousSchool)
            {
                Form.AddPreviousSchool(previousSchool, DateEntry, DateLeaving);

                if (!Form.IsAdmission)
                {
                    await IsBusyFor(async () =>
                    {
                        await _dataCollectionManager.SavePreviousSchoolsAsync(Form);
                    });
                }

                await _pageService.PopAsync();
            }

        }
        catch (Exception ex)
        {
            // The page stays open because PopAsync is skipped. A previous school that the school
            // did not take comes off the form again, so that saving again adds it once.
            LogException(ex);
            // Last() is taken to be the school that AddPreviousSchool has just appended. Admission
            // forms skip this step because nothing was sent for them.
            if (!Form.IsAdmission)
                Form.DeletePreviousSchool(Form.Person.StudentAdditionalDetails.PreviousSchools.Last());
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
        }
    }
}
