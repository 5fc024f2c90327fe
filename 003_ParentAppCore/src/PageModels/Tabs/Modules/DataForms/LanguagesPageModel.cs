/*
 * Runs the languages step of a student data-collection form. It takes the form from the query
 * attributes, shows its language list, and routes the add, edit, delete, save and next actions.
 * ApplyQueryAttributes has to run before InitializeAsync, because the next-button title is read
 * from the form it sets. Add and edit both open the AddLanguage route with the same form object.
 * Deleting changes the form locally and, outside admissions, saves straight away through the
 * data-collection manager; going next asks the form whether to open another section or send the
 * whole form.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms
{
    public partial class LanguagesPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IDataCollectionManager _dataCollectionManager;

        public LanguagesPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
        {
            _pageService = pageService;
            _dataCollectionManager = dataCollectionManager;
        }

        /// <summary>
        /// The form received from the caller; every navigation dictionary this page builds passes
        /// this same reference on under the "Form" key.
        /// </summary>
        StudentDataCollectionForm _form;
        public StudentDataCollectionForm Form
        {
            get => _form;
            set
            {
                // Skips the change notification when the new value is equal by Equals, which is
                // reference equality unless the form type overrides it.
                if (Equals(_form, value))
                {
                    return;
                }

                _form = value;
                OnPropertyChanged(nameof(Form));
            }
        }

        DataCollectionConfiguration _dataCollectionConfiguration;
        public DataCollectionConfiguration DataCollectionConfiguration
        {
            get => _dataCollectionConfiguration;
            set
            {
                if (Equals(_dataCollectionConfiguration, value))
                {
                    return;
                }

                _dataCollectionConfiguration = value;
                OnPropertyChanged(nameof(DataCollectionConfiguration));
            }
        }

        /// <summary>
        /// Stays false until ApplyQueryAttributes copies the configuration flag in.
        /// </summary>
        bool _isLanguageEditable = false;
        public bool IsLanguageEditable
        {
            get => _isLanguageEditable;
            set
            {
                if (_isLanguageEditable == value) return;

                _isLanguageEditable = value;
                OnPropertyChanged(nameof(IsLanguageEditable));
            }
        }

        string _nextButtonTitle;
        public string NextButtonTitle
        {
            get => _nextButtonTitle;
            set
            {
                // Ordinal comparison means only a change in the exact characters raises a
                // notification; setting null again when already null does nothing.
                if (string.Equals(_nextButtonTitle, value, StringComparison.Ordinal))
                    return;

                _nextButtonTitle = value;
                OnPropertyChanged(nameof(NextButtonTitle));
            }
        }

        #region Methods

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // A missing "Form" key throws KeyNotFoundException, and a form of another type throws
            // InvalidCastException, because this page needs StudentDataCollectionForm.
            Form = (StudentDataCollectionForm)query["Form"];
            DataCollectionConfiguration = Form.Configuration;
            // Read from Form.Configuration, the same object just stored in
            // DataCollectionConfiguration.
            IsLanguageEditable = Form.Configuration.QUALEDORStudentDetailsLanguageEditable;
        }

        public override Task InitializeAsync()
        {
            // Depends on Form being set already; called before ApplyQueryAttributes, this throws a
            // NullReferenceException.
            NextButtonTitle = Form.GetNextButtonTitle(DataCollectionSection.Languages);
            return Task.CompletedTask;
        }

        #endregion

        #region Commands

        [RelayCommand]
        public async Task AddNewLanguageAsync()
        {
            // Carries only the form; the extra "language" key that UpdateLanguageAsync adds is the
            // only difference between the add and edit navigations.
            Dictionary<string, object> navigationParameter = new Dictionary<string, object>
            {
                { "Form", Form }
            };

            await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddLanguage, navigationParameter);
        }

        [RelayCommand]
        async Task UpdateLanguageAsync(StudentLanguageDTO languageDetails)
        {
            Dictionary<string, object> navigationParameter = new Dictionary<string, object>
            {
                { "Form", Form },
                { "language", languageDetails }
            };

            await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddLanguage, navigationParameter);
        }

        [RelayCommand]
        async Task DeleteLanguageAsync(StudentLanguageDTO languageDetails)
        {
            try
            {
                // A delete goes ahead when the entry is not pending approval, or on any admission
                // form. For example, a pending entry on a non-admission form gets the alert
                // instead, and the list is left unchanged.
                if (!languageDetails.IsPendingApproval || Form.IsAdmission)
                {
                    // The language is removed from the local form first; if the save below fails,
                    // the entry goes back on the form.
                    Form.DeleteLanguage(languageDetails);
                    // On admission forms the delete stays local, and no save is made here.
                    if (!Form.IsAdmission)
                    {
                        await IsBusyFor(async () =>
                        {
                            await _dataCollectionManager.SaveLanguagesAsync(Form);
                        });
                    }
                }
                else
                {
                    await _pageService.DisplayAlert("", AppResources.Delete_Pending_Change_Alert, AppResources.Ok_Option);
                }
            }
            catch (Exception exp)
            {
                LogException(exp);
                Form.Person.Languages.Add(languageDetails);
                await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AppFramework.Core.Models.Controls.AlertType.Error);
            }
        }

        [RelayCommand]
        async Task NavigatePreviousAsync()
        {
            await _pageService.PopAsync();
        }

        /// <summary>
        /// The success alert shows only after the save completes; on failure the exception is
        /// logged and no alert is shown.
        /// </summary>
        [RelayCommand]
        async Task SaveAsync()
        {
            try
            {
                await IsBusyFor(async () =>
                {
                    await _dataCollectionManager.SaveLanguagesAsync(Form);
                });
                await _pageService.DisplayAlert("", AppResources.Dataforms_Alert_SaveSuccess, AppResources.Ok_Option);
            }
            catch (Exception exp)
            {
                LogException(exp);
            }
        }

        bool ValidateForm()
        {
            // Read-only forms pass without a check, so the user can move through sections they
            // cannot edit.
            if (Form.IsFormReadOnly)
            {
                return true;
            }

            // An editable form needs at least one language; an empty list returns false, and
            // NavigateNextAsync then shows "Please add a language".
            return Form.Person.Languages.Any();
        }

        [RelayCommand]
        async Task NavigateNextAsync()
        {
            if (ValidateForm())
            {
                // Next actions other than these two fall through, and nothing happens.
                var action = Form.GetNextAction(DataCollectionSection.Languages);
                if (action == DataCollectionNextAction.NavigateNextSection)
                {
                    await NavigateNextSection();
                }
                else if (action == DataCollectionNextAction.SendFormToSchool)
                {
                    await SaveAsync();
                }

            }
            else
            {
                await _pageService.DisplayAlert("", "Please add a language", AppResources.Ok_Option);
            }
        }

        async Task NavigateNextSection()
        {
            var navigationParameter = new Dictionary<string, object>
            {
                { "Form", Form }
            };
            // Only ContactDetails leads anywhere from here; for any other next section the page
            // stays where it is.
            if (Form.GetNextSection(DataCollectionSection.Languages) == DataCollectionSection.ContactDetails)
            {
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, navigationParameter);
            }
        }

        #endregion
    }
}
