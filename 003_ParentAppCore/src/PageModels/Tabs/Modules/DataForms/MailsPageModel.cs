/*
 * Runs the email-address list of either a contact or a student data-collection form. It takes the
 * form from the query attributes and reads the editable flag from whichever configuration that
 * form type carries. Add and edit both open the AddEmail route with the same form, and an edit
 * also passes the chosen address under "email". Deleting changes the form straight away and,
 * except on admission forms, saves the email list through the data-collection manager.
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
    public partial class MailsPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IDataCollectionManager _dataCollectionManager;

        public MailsPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
        {
            _pageService = pageService;
            _dataCollectionManager = dataCollectionManager;
        }

        /// <summary>
        /// Typed as the base DataCollectionForm so that both contact and student forms can use this
        /// page.
        /// </summary>
        DataCollectionForm _form;
        public DataCollectionForm Form
        {
            get => _form;
            set
            {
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
        /// Remains false for a form that is neither a contact nor a student form, because
        /// ApplyQueryAttributes sets it only in those two branches.
        /// </summary>
        bool _isEmailEditable = false;
        public bool IsEmailEditable
        {
            get => _isEmailEditable;
            set
            {
                if (_isEmailEditable == value) return;

                _isEmailEditable = value;
                OnPropertyChanged(nameof(IsEmailEditable));
            }
        }

        #region Methods

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Throws if the "Form" key is missing or the value is not a DataCollectionForm.
            Form = (DataCollectionForm)query["Form"];

            // Each form kind carries its own Configuration and its own email-editable flag. Any
            // other form type leaves both DataCollectionConfiguration and IsEmailEditable as they
            // were.
            if (Form is ContactDataCollectionForm contactForm)
            {
                DataCollectionConfiguration = contactForm.Configuration;
                IsEmailEditable = contactForm.Configuration.QUALEDORContactDetailsEmailEditable;
            }
            else if (Form is StudentDataCollectionForm studentForm)
            {
                DataCollectionConfiguration = studentForm.Configuration;
                IsEmailEditable = studentForm.Configuration.QUALEDORStudentDetailsEmailEditable;
            }
        }

        #endregion

        #region Commands

        [RelayCommand]
        public async Task AddEmailAsync()
        {
            // No "email" key is added here; UpdateEmailAsync passes the chosen address under that
            // key on the same route.
            Dictionary<string, object> navigationParameter = new Dictionary<string, object>
            {
                { "Form", Form }
            };

            await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddEmail, navigationParameter);
        }

        [RelayCommand]
        async Task UpdateEmailAsync(StudentEmailDTO email)
        {
            Dictionary<string, object> navigationParameter = new Dictionary<string, object>
            {
                { "Form", Form },
                { "email", email }
            };

            await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddEmail, navigationParameter);

        }

        [RelayCommand]
        async Task DeleteEmailAsync(StudentEmailDTO email)
        {
            try
            {
                // A delete is allowed when the address is not pending approval, or on any
                // admission form. For example, a pending address on a contact form that is not an
                // admission gets the pending-change alert and stays in the list.
                if (!email.IsPendingApproval || Form.IsAdmission)
                {
                    // The local form changes before the save; a failed save puts the address back.
                    Form.DeleteEmail(email);
                    // On admission forms the removal is kept local and not saved here.
                    if (!Form.IsAdmission)
                    {
                        await IsBusyFor(async () =>
                        {
                            await _dataCollectionManager.SaveEmailsAsync(Form);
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
                Form.Person.Emails.Add(email);
                await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AppFramework.Core.Models.Controls.AlertType.Error);
            }
        }

        #endregion
    }
}
