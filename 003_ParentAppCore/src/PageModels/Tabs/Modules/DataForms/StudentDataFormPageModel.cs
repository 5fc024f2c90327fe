/*
 * Drives the student-profile step of a multi-section data-collection form. ApplyQueryAttributes
 * takes the shared form object from the navigation query and preselects each lookup entry whose
 * description matches the text already stored on the form. InitializeAsync then sets the
 * next-button caption. SelectedItemChanged shows or hides the arrival date as the country of birth
 * changes. NavigateNextAsync and SaveAsync both call ValidateForm, which writes the current picks
 * back into the form and reports the first missing required field. They then either hand the same
 * form to the next section's page or send it to the school.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Models.DataCollection;
using CommunityToolkit.Mvvm.DependencyInjection;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.WebServices.Framework.Lookup;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms
{
    public partial class StudentDataFormPageModel : PageModelBase
    {
        /// <summary>
        /// Used for every alert and every navigation on this page.
        /// </summary>
        private readonly IPageService _pageService;
        /// <summary>
        /// Used only in SaveAsync, to send the form.
        /// </summary>
        private readonly IDataCollectionManager _dataCollectionManager;

        public StudentDataFormPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
        {
            this._pageService = pageService;
            this._dataCollectionManager = dataCollectionManager;
        }

        private StudentDataCollectionForm? _form;
        public StudentDataCollectionForm? Form
        {
            get => this._form;
            set
            {
                // Skipping an equal value avoids raising change notifications when nothing
                // changed.
                if (Equals(this._form, value))
                    return;
                this._form = value;
                // Raises a change notice for SelectedItemChangedCommand as well as Form, so
                // bindings on that command re-read it when the form is replaced.
                this.OnPropertyChanged(nameof(this.SelectedItemChangedCommand));
                this.OnPropertyChanged();
            }
        }

        private string? _nextButtonTitle;
        public string? NextButtonTitle
        {
            get => this._nextButtonTitle;
            set
            {
                // Ordinal comparison, so a caption differing only in case still counts as a
                // change.
                if (string.Equals(this._nextButtonTitle, value, System.StringComparison.Ordinal))
                    return;
                this._nextButtonTitle = value;
                this.OnPropertyChanged();
            }
        }

        private CountryOfBirthDTO? _selectedCountryOfBirthDTO;
        public CountryOfBirthDTO? SelectedCountryOfBirthDTO
        {
            get => this._selectedCountryOfBirthDTO;
            set
            {
                if (Equals(this._selectedCountryOfBirthDTO, value))
                    return;
                this._selectedCountryOfBirthDTO = value;
                // Raises a change notice for SelectedItemChangedCommand too, as the Form setter
                // does, so bindings on the command re-read it after the country changes.
                this.OnPropertyChanged(nameof(this.SelectedItemChangedCommand));
                this.OnPropertyChanged();
            }
        }

        private ReligiousAffiliationDTO? _selectedReligiousAffiliationDTO;
        public ReligiousAffiliationDTO? SelectedReligiousAffiliationDTO
        {
            get => this._selectedReligiousAffiliationDTO;
            set
            {
                if (Equals(this._selectedReligiousAffiliationDTO, value))
                    return;
                this._selectedReligiousAffiliationDTO = value;
                this.OnPropertyChanged();
            }
        }

        private EthnicityDTO? _selectedEthnicityDTO;
        public EthnicityDTO? SelectedEthnicityDTO
        {
            get => this._selectedEthnicityDTO;
            set
            {
                if (Equals(this._selectedEthnicityDTO, value))
                    return;
                this._selectedEthnicityDTO = value;
                this.OnPropertyChanged();
            }
        }

        private RefugeeAsylumSeekerDTO? _selectedRefugeeAsylumSeekerDTO;
        public RefugeeAsylumSeekerDTO? SelectedRefugeeAsylumSeekerDTO
        {
            get => this._selectedRefugeeAsylumSeekerDTO;
            set
            {
                if (Equals(this._selectedRefugeeAsylumSeekerDTO, value))
                    return;
                this._selectedRefugeeAsylumSeekerDTO = value;
                this.OnPropertyChanged();
            }
        }

        private GypsyCodeDTO? _selectedGypsyCodeDTO;
        public GypsyCodeDTO? SelectedGypsyCodeDTO
        {
            get => this._selectedGypsyCodeDTO;
            set
            {
                if (Equals(this._selectedGypsyCodeDTO, value))
                    return;
                this._selectedGypsyCodeDTO = value;
                this.OnPropertyChanged();
            }
        }

        private NationalityDTO? _selectedNationalityDTO;
        public NationalityDTO? SelectedNationalityDTO
        {
            get => this._selectedNationalityDTO;
            set
            {
                if (Equals(this._selectedNationalityDTO, value))
                    return;
                this._selectedNationalityDTO = value;
                this.OnPropertyChanged();
            }
        }

        private ServiceChildrenInEducationDTO? _selectedServiceChildrenInEducationDTO;
        public ServiceChildrenInEducationDTO? SelectedServiceChildrenInEducationDTO
        {
            get => this._selectedServiceChildrenInEducationDTO;
            set
            {
                if (Equals(this._selectedServiceChildrenInEducationDTO, value))
                    return;
                this._selectedServiceChildrenInEducationDTO = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by SelectedItemChanged; nothing here reads it, so it exists for the view to
        /// bind to.
        /// </summary>
        private bool _shouldDisplayArrivalDate;
        public bool ShouldDisplayArrivalDate
        {
            get => this._shouldDisplayArrivalDate;
            set
            {
                if (this._shouldDisplayArrivalDate == value)
                    return;
                this._shouldDisplayArrivalDate = value;
                this.OnPropertyChanged();
            }
        }

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // The query must hold an entry under the key "Form" that is a
            // StudentDataCollectionForm, or this throws. Form is set first because each following
            // line reads it.
            this.Form = (StudentDataCollectionForm)query[nameof(this.Form)];
            // Matches on description text with ordinal, case-sensitive ==. If the stored
            // BirthCountryText is "France" and an entry's NationalityDescription is "France", that
            // entry is selected. Empty text or no match leaves the selection null.
            this.SelectedCountryOfBirthDTO = this.Form.StudentLookups.StudentLookup.CountryOfBirth
                .FirstOrDefault(i => i.NationalityDescription == this.Form.Person.StudentAdditionalDetails.BirthCountryText);
            this.SelectedReligiousAffiliationDTO = this.Form.StudentLookups.StudentLookup.ReligiousAffiliations
                .FirstOrDefault(i => i.ReligiousAffiliationDescription == this.Form.Person.StudentAdditionalDetails.ReligiousAffiliationText);
            this.SelectedEthnicityDTO = this.Form.StudentLookups.StudentLookup.Ethnicities
                .FirstOrDefault(i => i.EthnicityDescription == this.Form.Person.StudentAdditionalDetails.EthnicityText);
            this.SelectedRefugeeAsylumSeekerDTO = this.Form.StudentLookups.StudentLookup.RefugeeAsylumSeekerTypes
                .FirstOrDefault(i => i.RefugeeAsylumSeekerTypeDescription == this.Form.Person.StudentAdditionalDetails.RefugeeAsylumSeekerTypeText);
            this.SelectedGypsyCodeDTO = this.Form.StudentLookups.StudentLookup.GypsyCodes
                .FirstOrDefault(i => i.GypsyCodeDescription == this.Form.Person.StudentAdditionalDetails.GypsyCodeText);
            this.SelectedNationalityDTO = this.Form.StudentLookups.StudentLookup.Nationalities
                .FirstOrDefault(i => i.NationalityDescription == this.Form.Person.StudentAdditionalDetails.NationalityText);
            this.SelectedServiceChildrenInEducationDTO = this.Form.StudentLookups.StudentLookup.ServiceChildrenInEducation
                .FirstOrDefault(i => i.ServiceChildrenInEducationDescription == this.Form.Person.StudentAdditionalDetails.ServiceChildrenInEducationText);
        }

        public override Task InitializeAsync()
        {
            // Broadcasts a plain string through the default weak-reference messenger, so any
            // recipient registered for string messages gets it.
            WeakReferenceMessenger.Default.Send("StudentDataFormPageModelInitialized");

            // Dereferences Form, so ApplyQueryAttributes must have run before this.
            this.NextButtonTitle = this.Form.GetNextButtonTitle(DataCollectionSection.StudentProfile);
            return Task.CompletedTask;
        }

        [RelayCommand]
        private async Task NavigateNextAsync()
        {
            // ValidateForm also copies the current selections into the form, so the next section
            // or the send sees the latest picks even if no other code saved them.
            var validatationMessage = this.ValidateForm();
            if (!string.IsNullOrEmpty(validatationMessage))
            {
                // The ! is sound here because the check above has ruled out null.
                await this._pageService.DisplayAlert("", validatationMessage!, "OK", AlertType.Information);
                return;
            }
            // Any action other than the two handled below falls through the switch and does
            // nothing.
            var action = this.Form.GetNextAction(DataCollectionSection.StudentProfile);
            switch (action)
            {
                case DataCollectionNextAction.NavigateNextSection:
                    await this.NavigateNextSection();
                    break;
                case DataCollectionNextAction.SendFormToSchool:
                    // SaveAsync validates again; the second pass finds the same result, since the
                    // selections have not changed in between.
                    await this.SaveAsync();
                    break;
            }
        }

        [RelayCommand]
        private async Task SaveAsync()
        {
            try
            {
                // SaveAsync is also bound directly as a command, so it cannot rely on
                // NavigateNextAsync having validated first.
                var validatationMessage = this.ValidateForm();
                if (!string.IsNullOrEmpty(validatationMessage))
                {
                    await this._pageService.DisplayAlert("", validatationMessage!, "OK", AlertType.Information);
                    return;
                }
                // Any exception from the send skips the success alert and the navigation, and
                // falls through to the catch, where it is logged and the user is told.
                await this.IsBusyFor(async () =>
                {
                    await this._dataCollectionManager.SendFormToSchoolAsync(this.Form!, DataCollectionSection.StudentProfile);
                });
                // Reached only after the send completed without throwing.
                await this._pageService.DisplayAlert("", AppResources.Dataforms_Alert_SaveSuccess, AppResources.Ok_Option, AlertType.Information);
                // An absolute route, so it leaves the form's section pages and lands on the
                // data-collection page under My Child.
                await this._pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.DataCollection}");
            }
            catch (Exception ex)
            {
                // The error is logged before the alert, so it is recorded even if the alert itself
                // fails.
                this.LogException(ex);
                await this._pageService.DisplayAlert("", AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Information);
            }
        }

        [RelayCommand]
        private void SelectedItemChanged()
        {
            // A missing selection maps to "", so the ToLower call below cannot hit null.
            var selectedCountryOfBirthValue = this.SelectedCountryOfBirthDTO?.NationalityDescription ?? "";
            // The arrival date shows only if the form allows it and the country is not the UK,
            // ignoring case. With IsDateOfArrivalVisible true: "United Kingdom" gives false,
            // "France" gives true, and no selection ("") gives true.
            this.ShouldDisplayArrivalDate = this.Form!.IsDateOfArrivalVisible && (selectedCountryOfBirthValue.ToLower() != "united kingdom");
        }

        private async Task NavigateNextSection()
        {
            // Passes the same form instance under the key "Form", the key this page's
            // ApplyQueryAttributes reads. Edits made in each section therefore accumulate on one
            // object.
            var mapNavData = new Dictionary<string, object>{{nameof(this.Form),this.Form!}};
            // A next section not listed here, including the student profile itself, results in no
            // navigation and no message.
            switch (this.Form.GetNextSection(DataCollectionSection.StudentProfile))
            {
                case DataCollectionSection.MedicalDetails:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.StudentMedicalDetails, mapNavData);
                    break;
                case DataCollectionSection.OtherDetails:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.OtherDetails, mapNavData);
                    break;
                case DataCollectionSection.PreviousSchools:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.PreviousSchools, mapNavData);
                    break;
                case DataCollectionSection.Languages:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.Languages, mapNavData);
                    break;
                case DataCollectionSection.ContactDetails:
                    await this._pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, mapNavData);
                    break;
            }
        }

        private string ValidateForm()
        {
            // A read-only form skips both the write-back and every check. Returning "" makes
            // callers proceed to navigate or send.
            if (this.Form!.IsFormReadOnly)
                return "";
            // Each null selection becomes "". That fails the matching required check below,
            // because "" counts as missing. These writes happen even when validation then fails.
            this.Form.Person.StudentAdditionalDetails.BirthCountryText = this.SelectedCountryOfBirthDTO?.NationalityDescription ?? "";
            this.Form.Person.StudentAdditionalDetails.ReligiousAffiliationText = this.SelectedReligiousAffiliationDTO?.ReligiousAffiliationDescription ?? "";
            this.Form.Person.StudentAdditionalDetails.EthnicityText = this.SelectedEthnicityDTO?.EthnicityDescription ?? "";
            this.Form.Person.StudentAdditionalDetails.RefugeeAsylumSeekerTypeText = this.SelectedRefugeeAsylumSeekerDTO?.RefugeeAsylumSeekerTypeDescription ?? "";
            this.Form.Person.StudentAdditionalDetails.GypsyCodeText = this.SelectedGypsyCodeDTO?.GypsyCodeDescription ?? "";
            this.Form.Person.StudentAdditionalDetails.NationalityText = this.SelectedNationalityDTO?.NationalityDescription ?? "";
            this.Form.Person.StudentAdditionalDetails.ServiceChildrenInEducationText = this.SelectedServiceChildrenInEducationDTO?.ServiceChildrenInEducationDescription ?? "";
            // The checks form an else-if chain, so only the first missing field in this order is
            // reported. If both Gender and Ethnicity are missing, only "Gender" is named.
            var missingFieldName = "";

            // Comparing each requirement flag with true means only a true setting makes the field
            // required.
            if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalPreferredFirstNameRequired == true && string.IsNullOrEmpty(this.Form.Person.Person.PreferredFirstName))
            {
                missingFieldName = "Preferred First Name";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalPreferredLastNameRequired == true && string.IsNullOrEmpty(this.Form.Person.Person.PreferredLastName))
            {
                missingFieldName = "Preferred Last Name";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalFormerLastNameRequired == true && string.IsNullOrEmpty(this.Form.Person.Person.FormerLastName))
            {
                missingFieldName = "Former Last Name";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalBirthdateRequired == true && this.Form.Person.Person.DateOfBirth == default)
            {
                missingFieldName = "Date of Birth";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalGenderRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.GenderText) || this.Form.Person.StudentAdditionalDetails.GenderText == "Select"))
            {
                missingFieldName = "Gender";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalCountryOfBirthRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.BirthCountryText) || this.Form.Person.StudentAdditionalDetails.BirthCountryText == "Select"))
            {
                missingFieldName = "Country of Birth";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalReligiousAffiliationRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.ReligiousAffiliationText) || this.Form.Person.StudentAdditionalDetails.ReligiousAffiliationText == "Select"))
            {
                missingFieldName = "Religious Affiliation";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalEthinicityRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.EthnicityText) || this.Form.Person.StudentAdditionalDetails.EthnicityText == "Select"))
            {
                missingFieldName = "Ethnicity";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalRefugeeRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.RefugeeAsylumSeekerTypeText) || this.Form.Person.StudentAdditionalDetails.RefugeeAsylumSeekerTypeText == "Select"))
            {
                missingFieldName = "Refugee/Asylum Seeker";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalTravellerRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.GypsyCodeText) || this.Form.Person.StudentAdditionalDetails.GypsyCodeText == "Select"))
            {
                missingFieldName = "Traveller/Gypsy";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalNationalityRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.NationalityText) || this.Form.Person.StudentAdditionalDetails.NationalityText == "Select"))
            {
                missingFieldName = "Nationality";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalServiceChildRequired == true && (string.IsNullOrEmpty(this.Form.Person.StudentAdditionalDetails.ServiceChildrenInEducationText) || this.Form.Person.StudentAdditionalDetails.ServiceChildrenInEducationText == "Select"))
            {
                missingFieldName = "Service Child";
            }
            else if (this.Form.StudentProfileConfiguration.QUALEDORStudentPersonalDateOfArrivalRequired == true && (this.Form.Person.StudentAdditionalDetails.BirthCountryText.ToLower() != "united kingdom" && this.Form.Person.StudentAdditionalDetails.CountryArrivalDate == default))
            {
                missingFieldName = "Date of Arrival in UK";
            }

            if (string.IsNullOrEmpty(missingFieldName))
                return "";
            // A missing gender, for example, yields "Gender is a required field."
            return $"{missingFieldName} is a required field.";
        }
    }
}
