/*
 * Handles the profile step for a contact in a multi-section data collection form.
 * ApplyQueryAttributes receives the ContactDataCollectionForm and the next-button title.
 * InitializeAsync then turns the form's stored prefix, relation type and written-contact IDs into
 * selected lookup entries for the pickers. Before any save or move forward, ValidateForm writes
 * those selections back into the form as IDs, resets every input state and flags the first missing
 * required field, returning its label. NavigateNextAsync then asks the form what comes next: open
 * the following section, keep an additional contact, or send the form to the school through
 * SaveAsync. ApplyQueryAttributes has to run first, because the other methods all read Form.
 */
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms
{
    public partial class ContactDataFormPageModel : PageModelBase
    {
        #region Fields
        /// <summary>
        /// Set once in the constructor: the page service handles navigation, alerts and popping,
        /// and the manager sends the form.
        /// </summary>
        private readonly IPageService _pageService;
        private readonly IDataCollectionManager _dataCollectionManager;
        #endregion

        #region Properties

        /// <summary>
        /// Each InputState field backs a property the view binds to; ValidateForm resets them all
        /// to Default and then sets at most one to Error.
        /// </summary>
        private ContactDataCollectionForm _form;
        private InputState _firstNameInputState;
        private InputState _lastNameInputState;
        private InputState _titleInputState;
        private InputState _honoursInputState;
        private InputState _salutationInputState;
        private InputState _relationshipInputState;
        private InputState _priorityInputState;
        private InputState _writtenFormInputState;
        private InputState _armedForcesMemberInputState;
        /// <summary>
        /// The selected lookup entries are the page's working copy of three ID fields.
        /// InitializeAsync fills them from the form, and only ValidateForm writes them back, so
        /// until validation runs the form keeps its earlier IDs.
        /// </summary>
        private PrefixDTO _selectedPrefixDTO;
        private RelationTypeDTO _selectedRelationTypeDTO;
        private FormsOfWrittenContactDTO _selectedFormsOfWrittenContactDTO;
        /// <summary>
        /// Form is the one object that the selections, the checks, the navigation parameters and
        /// the send all work on.
        /// </summary>
        public ContactDataCollectionForm Form
        {
            get
            {
                return this._form;
            }
            set
            {
                // Setters ignore equal values so the view is notified only on real changes; DTO
                // setters compare with object.Equals, InputState setters with ==.
                if (object.Equals((object)this._form, (object)value))
                    return;
                this._form = value;
                this.OnPropertyChanged(nameof(Form));
            }
        }

        public InputState FirstNameInputState
        {
            get
            {
                return this._firstNameInputState;
            }
            set
            {
                if (this._firstNameInputState == value)
                    return;
                this._firstNameInputState = value;
                this.OnPropertyChanged(nameof(FirstNameInputState));
            }
        }

        public InputState LastNameInputState
        {
            get
            {
                return this._lastNameInputState;
            }
            set
            {
                if (this._lastNameInputState == value)
                    return;
                this._lastNameInputState = value;
                this.OnPropertyChanged(nameof(LastNameInputState));
            }
        }

        public InputState TitleInputState
        {
            get
            {
                return this._titleInputState;
            }
            set
            {
                if (this._titleInputState == value)
                    return;
                this._titleInputState = value;
                this.OnPropertyChanged(nameof(TitleInputState));
            }
        }

        public InputState HonoursInputState
        {
            get
            {
                return this._honoursInputState;
            }
            set
            {
                if (this._honoursInputState == value)
                    return;
                this._honoursInputState = value;
                this.OnPropertyChanged(nameof(HonoursInputState));
            }
        }

        public InputState SalutationInputState
        {
            get
            {
                return this._salutationInputState;
            }
            set
            {
                if (this._salutationInputState == value)
                    return;
                this._salutationInputState = value;
                this.OnPropertyChanged(nameof(SalutationInputState));
            }
        }

        public InputState RelationshipInputState
        {
            get
            {
                return this._relationshipInputState;
            }
            set
            {
                if (this._relationshipInputState == value)
                    return;
                this._relationshipInputState = value;
                this.OnPropertyChanged(nameof(RelationshipInputState));
            }
        }

        public InputState PriorityInputState
        {
            get
            {
                return this._priorityInputState;
            }
            set
            {
                if (this._priorityInputState == value)
                    return;
                this._priorityInputState = value;
                this.OnPropertyChanged(nameof(PriorityInputState));
            }
        }

        public InputState WrittenFormInputState
        {
            get
            {
                return this._writtenFormInputState;
            }
            set
            {
                if (this._writtenFormInputState == value)
                    return;
                this._writtenFormInputState = value;
                this.OnPropertyChanged(nameof(WrittenFormInputState));
            }
        }

        public InputState ArmedForcesMemberInputState
        {
            get
            {
                return this._armedForcesMemberInputState;
            }
            set
            {
                if (this._armedForcesMemberInputState == value)
                    return;
                this._armedForcesMemberInputState = value;
                this.OnPropertyChanged(nameof(ArmedForcesMemberInputState));
            }
        }

        
        /// <summary>
        /// A null selection means nothing is picked; it is stored in the form as PrefixID 0, which
        /// the Title check treats as missing.
        /// </summary>
        public PrefixDTO SelectedPrefixDTO
        {
            get
            {
                return _selectedPrefixDTO;
            }
            set
            {
                if (object.Equals((object)this._selectedPrefixDTO, (object)value))
                    return;
                this._selectedPrefixDTO = value;
                this.OnPropertyChanged(nameof(SelectedPrefixDTO));
            }
        }

        public RelationTypeDTO SelectedRelationTypeDTO
        {
            get
            {
                return  _selectedRelationTypeDTO;
            }
            set
            {
                if (object.Equals((object)this._selectedRelationTypeDTO, (object)value))
                    return;
                this._selectedRelationTypeDTO = value;
                this.OnPropertyChanged(nameof(SelectedRelationTypeDTO));
            }
        }

        public FormsOfWrittenContactDTO SelectedFormsOfWrittenContactDTO
        {
            get
            {
                return  _selectedFormsOfWrittenContactDTO;
            }
            set
            {
                if (object.Equals((object)this._selectedFormsOfWrittenContactDTO, (object)value))
                    return;
                this._selectedFormsOfWrittenContactDTO = value;
                OnPropertyChanged(nameof(SelectedFormsOfWrittenContactDTO));
            }
        }

        public string NextButtonTitle
        {
            get
            {
                return _nextButtonTitle;
            }
            set
            {
                // Titles are compared ordinally, so a change only in letter case still counts as a
                // change and is announced.
                if (string.Equals(this._nextButtonTitle, value, StringComparison.Ordinal))
                    return;
                this._nextButtonTitle = value;
                this.OnPropertyChanged(nameof(NextButtonTitle));
            }
        }
        /// <summary>
        /// Holds "Next" until ApplyQueryAttributes replaces it with the title the form gives for
        /// the contact profile section.
        /// </summary>
        private string _nextButtonTitle = "Next";
        #endregion

        #region Constructor
        public ContactDataFormPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
        {
            _pageService = pageService;
            _dataCollectionManager = dataCollectionManager;

        }
        #endregion
        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Throws if the query has no "Form" entry or the value is not a
            // ContactDataCollectionForm.
            this.Form = (ContactDataCollectionForm)query["Form"];
            this.NextButtonTitle = this.Form.GetNextButtonTitle(DataCollectionSection.ContactProfile);
        }

        public override Task InitializeAsync()
        {
            // FirstOrDefault gives null when no lookup entry has a matching ID. For example, a
            // person with PrefixID 0, where no prefix uses 0, leaves the picker empty.
            this.SelectedPrefixDTO = this.Form.Lookups.Prefixes.FirstOrDefault<PrefixDTO>((Func<PrefixDTO, bool>)(i => i.PrefixID == this.Form.Person.Person.PrefixID));
            this.SelectedRelationTypeDTO = this.Form.Lookups.RelationTypes.FirstOrDefault<RelationTypeDTO>((Func<RelationTypeDTO, bool>)(i => i.RelationTypeID == this.Form.Person.StudentRelationTypeId));
            this.SelectedFormsOfWrittenContactDTO = this.Form.Lookups.FormsOfWrittenContacts.FirstOrDefault<FormsOfWrittenContactDTO>((Func<FormsOfWrittenContactDTO, bool>)(i => i.FormsOfWrittenContactID == this.Form.Person.Person.FormsOfWrittenContactID));
            // All the work here is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        [RelayCommand]
        private async Task NavigateBackAsync()
        {
            // When the page is editing another contact, the form is told to cancel adding it
            // before the page is popped; otherwise the page just pops.
            if (this.Form.IsOtherContact)
                this.Form.CancelAddingAdditionalContact();
            await this._pageService.PopAsync();
        }

        [RelayCommand]
        private async Task SaveAsync()
        {
            // ValidateForm also copies the picker selections into the form, so it has to run
            // before sending or the earlier IDs would be sent.
            string label = this.ValidateForm();
            if (!string.IsNullOrEmpty(label))
            {
                // The alert text is the label plus " Required", for example "Title Required".
                await this._pageService.DisplayAlert("", label + " Required", AppResources.Ok_Option, AlertType.Info);
            }
            else
            {
                try
                {
                    // The success alert and the navigation run only if sending succeeds. A failure
                    // is logged and told to the user, and the page stays open.
                    await this.IsBusyFor(async () => await this._dataCollectionManager.SendFormToSchoolAsync(this.Form, DataCollectionSection.ContactProfile));
                    await this._pageService.DisplayAlert("", AppResources.Dataforms_Alert_SaveSuccess_Parent, AppResources.Ok_Option, AlertType.Info);
                    // The target is built from "//", the MyChild route, a slash and the
                    // DataCollection route, and no parameters are passed.
                    await this._pageService.NavigateToAsync("//" + BRANELORNavigationRoute.MyChild + "/" + BRANELORNavigationRoute.DataCollection);
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    await this._pageService.DisplayAlert("", AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Info);
                }
            }
        }

        [RelayCommand]
        private async Task NavigateNextAsync()
        {
            string label = this.ValidateForm();
            if (!string.IsNullOrEmpty(label))
            {
               await this._pageService.DisplayAlert("", label + " Required", AppResources.Ok_Option, AlertType.Info);
            }
            else
            {
                // The form decides the next step for the contact profile section; any action not
                // listed in the switch leaves the page as it is.
                switch (this.Form.GetNextAction(DataCollectionSection.ContactProfile))
                {
                    case DataCollectionNextAction.NavigateNextSection:
                        await this.NavigateNextSection();
                        break;
                    case DataCollectionNextAction.SaveAdditionalContact:
                        // The additional contact is stored on the form with no navigation or alert
                        // from this page.
                        this.Form.SaveAdditionalContact();
                        break;
                    case DataCollectionNextAction.SendFormToSchool:
                        // SaveAsync runs ValidateForm again on the same data, which has just
                        // passed, so only the send, alerts and navigation follow.
                        await this.SaveAsync();
                        break;
                }
            }
        }

        private async Task NavigateNextSection()
        {
            // Every section page gets the same form reference under the "Form" key, the key this
            // page's own ApplyQueryAttributes also reads.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "Form", this.Form }
            };
            // Only three sections have a route here; any other next section results in no
            // navigation.
            switch (this.Form.GetNextSection(DataCollectionSection.ContactProfile))
            {
                case DataCollectionSection.OtherDetails:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.OtherDetails, (IDictionary<string, object>)parameters);
                    break;
                case DataCollectionSection.ContactDetails:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, (IDictionary<string, object>)parameters);
                    break;
                case DataCollectionSection.AdditionalContacts:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.AdditionalContacts, (IDictionary<string, object>)parameters);
                    break;
            }
        }

        private string ValidateForm()
        {
            // A missing selection becomes 0, and 0 is what the Title, Relationship and Written
            // Form checks below treat as not filled in.
            this.Form.Person.Person.PrefixID = this.SelectedPrefixDTO != null ? this.SelectedPrefixDTO.PrefixID : 0;
            this.Form.Person.StudentRelationTypeId = this.SelectedRelationTypeDTO != null ? this.SelectedRelationTypeDTO.RelationTypeID : 0;
            this.Form.Person.Person.FormsOfWrittenContactID = this.SelectedFormsOfWrittenContactDTO != null ? this.SelectedFormsOfWrittenContactDTO.FormsOfWrittenContactID : 0;
            // Every state is reset first, so an error left from an earlier attempt is cleared once
            // that field is filled.
            this.FirstNameInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.LastNameInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.TitleInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.HonoursInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.SalutationInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.RelationshipInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.PriorityInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.WrittenFormInputState = AppFramework.Core.Models.Controls.InputState.Default;
            this.ArmedForcesMemberInputState = AppFramework.Core.Models.Controls.InputState.Default;
            // Names are checked only for another contact; otherwise first and last name are not
            // validated on this page.
            if (this.Form.IsOtherContact)
            {
                if (string.IsNullOrEmpty(this.Form.Person.Person.FirstName))
                {
                    this.FirstNameInputState = InputState.Error;
                    return "First Name";
                }
                if (string.IsNullOrEmpty(this.Form.Person.Person.LastName))
                {
                    this.LastNameInputState = InputState.Error;
                    return "Last Name";
                }
            }
            // Checks run in a fixed order and return at the first failure, so only one field is
            // flagged per call. For example, with Title and Honours both required, PrefixID 0 and
            // Honours empty, the result is "Title" and HonoursInputState stays Default.
            if (this.Form.Configuration.QUALEDORContactDetailsTitleRequired && this.Form.Person.Person.PrefixID == 0)
            {
                this.TitleInputState = InputState.Error;
                return "Title";
            }
            if (this.Form.Configuration.QUALEDORContactDetailsHonoursRequired && string.IsNullOrEmpty(this.Form.Person.Person.Honours))
            {
                this.HonoursInputState = InputState.Error;
                return "Honours";
            }
            if (this.Form.Configuration.QUALEDORContactDetailsSalutationRequired && string.IsNullOrEmpty(this.Form.Person.Person.Salutation))
            {
                this.SalutationInputState = InputState.Error;
                return "Salutation";
            }
            if (this.Form.Configuration.QUALEDORContactDetailsRelationshipRequired && this.Form.Person.StudentRelationTypeId == 0)
            {
                this.RelationshipInputState = InputState.Error;
                return "Relationship";
            }
            // A ContactPriority of 0 counts as no priority chosen.
            if (this.Form.Configuration.QUALEDORContactDetailsPriorityRequired && this.Form.Person.ContactPriority == 0)
            {
                this.PriorityInputState = InputState.Error;
                return "Priority";
            }
            if (this.Form.Configuration.QUALEDORContactDetailsPreferredConsentRequired && this.Form.Person.Person.FormsOfWrittenContactID == 0)
            {
                this.WrittenFormInputState = InputState.Error;
                return "Written Form";
            }
            // When this flag is set, MemberOfArmedForces must be true; a false value is reported
            // as missing.
            if (this.Form.Configuration.QUALEDORContactDetailsMemberArmedForcesRequired && !this.Form.Person.MemberOfArmedForces)
            {
                this.ArmedForcesMemberInputState = InputState.Error;
                return "Member of UK Armed Forces";
            }
            // An empty string means every required field passed; callers test it with
            // string.IsNullOrEmpty.
            return "";
        }
    }
}
