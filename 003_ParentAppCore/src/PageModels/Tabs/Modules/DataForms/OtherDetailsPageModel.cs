/*
 * Runs the other-details step, the user-defined fields of any DataCollectionForm passed in through
 * the query attributes. InitializeAsync reads the next-button title from that form, so
 * ApplyQueryAttributes has to run first. Going next validates the required fields, then asks the
 * form whether to open the next section's route or send the whole form to the school. Sending
 * validates again, submits through the data-collection manager, shows a success alert worded for
 * the form kind, and then navigates to the data-collection page under MyChild.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms.DCG;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms
{
    public partial class OtherDetailsPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IDataCollectionManager _dataCollectionManager;

        public OtherDetailsPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
        {
            _pageService = pageService;
            _dataCollectionManager = dataCollectionManager;
        }

        /// <summary>
        /// Shared with the pages opened from here, because each navigation dictionary passes this
        /// same reference.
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

        string _nextButtonTitle;
        public string NextButtonTitle
        {
            get => _nextButtonTitle;
            set
            {
                // Ordinal comparison, so only an exact character change raises the notification.
                if (string.Equals(_nextButtonTitle, value, StringComparison.Ordinal))
                    return;

                _nextButtonTitle = value;
                OnPropertyChanged(nameof(NextButtonTitle));
            }
        }

        #region Methods
        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only the form is taken; this page reads no configuration flags.
            Form = (DataCollectionForm)query["Form"];
        }

        public override Task InitializeAsync()
        {
            NextButtonTitle = Form.GetNextButtonTitle(DataCollectionSection.OtherDetails);
            return Task.CompletedTask;
        }

        #endregion

        #region Commands
        [RelayCommand]
        async Task NavigatePreviousAsync()
        {
            await _pageService.PopAsync();
        }

        [RelayCommand]
        async Task NavigateNextAsync()
        {
            // A non-empty message names the first required field that failed, and navigation stops
            // after the alert.
            var errorMessage = ValidateForm();
            if (!string.IsNullOrEmpty(errorMessage))
            {

                await _pageService.DisplayAlert("", errorMessage, AppResources.Ok_Option);
                return;
            }

            var nextAction = Form.GetNextAction(DataCollectionSection.OtherDetails);
            // Any other next action value matches no case and does nothing.
            switch (nextAction)
            {
                case DataCollectionNextAction.NavigateNextSection:
                    await NavigateNextSection();
                    break;
                case DataCollectionNextAction.SendFormToSchool:
                    await SaveAsync();
                    break;
            }
        }

        async Task NavigateNextSection()
        {
            var navigationParameter = new Dictionary<string, object>
            {
                { "Form", Form }
            };

            // Four sections have a route here; any other next section leaves the user on this
            // page.
            var nextSection = Form.GetNextSection(DataCollectionSection.OtherDetails);
            switch (nextSection)
            {
                case DataCollectionSection.ContactDetails:
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, navigationParameter);
                    break;

                case DataCollectionSection.PreviousSchools:
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.PreviousSchools, navigationParameter);
                    break;

                case DataCollectionSection.AdditionalContacts:
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.AdditionalContacts, navigationParameter);
                    break;

                case DataCollectionSection.Languages:
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.Languages, navigationParameter);
                    break;
            }
        }

        [RelayCommand]
        async Task SaveAsync()
        {
            try
            {
                // SaveAsync is also a command of its own, so it validates again instead of relying
                // on NavigateNextAsync; reached through next, the same check simply runs twice.
                var errorMessage = ValidateForm();
                if (!string.IsNullOrEmpty(errorMessage))
                {

                    await _pageService.DisplayAlert("", errorMessage, AppResources.Ok_Option);
                    return;
                }

                await IsBusyFor(async () =>
                {
                    await _dataCollectionManager.SendFormToSchoolAsync(Form, DataCollectionSection.OtherDetails);
                });
                // Student forms get the general success text, and every other form kind gets the
                // parent wording.
                bool isStudentForm = Form is StudentDataCollectionForm;
                await _pageService.DisplayAlert("", isStudentForm ? AppResources.Dataforms_Alert_SaveSuccess : AppResources.Dataforms_Alert_SaveSuccess_Parent, AppResources.Ok_Option);
                // The leading "//" makes this an absolute route in the Shell route syntax, ending
                // on the data-collection page under MyChild.
                await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.DataCollection}");
            }
            catch (Exception exp)
            {
                LogException(exp);
                await _pageService.DisplayAlert("", AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option);
            }
        }

        /// <summary>
        /// Returns an empty string when every required field passes, or a message for the first one
        /// that fails. The loop stops at that failure, so later fields are not visited and their
        /// HasError is not reset on this pass.
        /// </summary>
        string ValidateForm()
        {
            if (Form.IsFormReadOnly)
            {
                return "";
            }

            foreach (var udf in Form.UDFs)
            {
                // Cleared first so a field corrected since the last check loses its error mark.
                udf.HasError = false;

                if (!udf.Required)
                    continue;

                if (udf.FieldType == UserDefinedFieldType.Boolean)
                {
                    // A required Boolean field must parse as true. bool.TryParse ignores case, so
                    // "True" passes, while "false", null or "yes" leave result false and fail.
                    _ = bool.TryParse(udf.Value, out var result);
                    if (!result)
                    {
                        udf.HasError = true;
                        return $"{udf.Title} is a required field.";
                    }
                }
                else if(udf.FieldType == UserDefinedFieldType.MultipleSelection)
                {
                    // A multiple-selection field passes only when SelectedItem is set; unlike the
                    // Boolean and text cases, this branch does not set HasError.
                    if (udf.SelectedItem != null)
                        continue;
                    return $"{udf.Title} is a required field.";
                }
                else if(udf.FieldType == UserDefinedFieldType.Tag)
                {
                    // A tag field needs at least one entry in SelectedItems.
                    if (udf.SelectedItems.Any())
                        continue;
                    return $"{udf.Title} is a required field.";
                }
                else if (string.IsNullOrEmpty(udf.Value))
                {
                    udf.HasError = true;
                    return $"{udf.Title} is a required field.";
                }
            }

            return "";
        }

        #endregion
    }
}
