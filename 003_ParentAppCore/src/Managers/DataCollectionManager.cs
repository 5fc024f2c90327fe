/*
 * Builds the student and contact data-collection forms and sends their edits back through the
 * person-details data services. GetDataCollectionFormAsync and GetContactDataCollectionFormAsync
 * load the person record and lookup lists, then both call SetupForm, which overwrites the
 * admission flag from school configuration, loads user-defined fields and fills type descriptions;
 * section lists are built after that. SendFormToSchoolAsync turns multi-select state into
 * comma-separated strings and saves either the whole form on an admission submit or only the
 * current section otherwise. The per-list Save methods save the person, re-read it from the
 * service and replace form.Person with the fresh copy.
 */
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ParentApp.Core.Managers
{
    /// <summary>
    /// Holds no state beyond its four injected services, so each call builds or saves a form from
    /// scratch; forms passed in are changed in place, and the Save methods replace their Person
    /// object.
    /// </summary>
    public class DataCollectionManager : IDataCollectionManager
    {
        /// <summary>
        /// Supplies SchoolConfiguration, which decides the admission flag and the visible, editable
        /// and required flags, and SelectedUser, whose submit statuses are set after an admission
        /// submit.
        /// </summary>
        private readonly IAppEnvironment _appEnvironment;
        /// <summary>
        /// Gives the selected account whose student and user IDs are stamped onto persons before
        /// they are saved.
        /// </summary>
        private readonly IAccountStore _accountStore;
        /// <summary>
        /// Loads and saves person details, other contacts and user-defined fields; every ID
        /// argument passed to it in this class is -1.
        /// </summary>
        private readonly Contracts.DataServices.QUALEDOR.IPersonDetailsDataServices _personDetailsDataServices;
        /// <summary>
        /// Supplies the lookup lists (types, countries, prefixes, schools, medical lists) used both
        /// for pickers and to fill descriptions the person record lacks.
        /// </summary>
        private readonly Contracts.DataServices.Framework.ILookupDataServices _lookupDataServices;

        /// <summary>
        /// Stores the dependencies without checking them; nothing is fetched until a form method is
        /// called.
        /// </summary>
        public DataCollectionManager(
            IAppEnvironment appEnvironment,
            IAccountStore accountStore,
            Contracts.DataServices.QUALEDOR.IPersonDetailsDataServices personDetailsDataServices,
            Contracts.DataServices.Framework.ILookupDataServices lookupDataServices)
        {
            _appEnvironment = appEnvironment;
            _accountStore = accountStore;
            _personDetailsDataServices = personDetailsDataServices;
            _lookupDataServices = lookupDataServices;
        }

        /// <summary>
        /// Shared second stage of both form builders; it must run after form.Person and
        /// form.IsContact are set, since it writes into Person and picks the UDF source from
        /// IsContact. It replaces form.IsAdmission with the school configuration's answer, so the
        /// builders' isAdmissionForm argument only holds until this call and everything set
        /// afterwards follows the configured value.
        /// </summary>
        async Task SetupForm(DataCollectionForm form)
        {
            var isAdmission = await _appEnvironment.SchoolConfiguration.IsAdmissionFormAsync();
            form.IsAdmission = isAdmission;
            // The Person copy of the flag travels with the record when it is saved.
            form.Person.IsSourceAdmissionForm = isAdmission;
            // Need to set student and contact Ids here for when creating/saving persons from admissions form
            var account = _accountStore.GetSelectedAccount();
            // Both IDs come from the selected account's profile; the account's user ID becomes the
            // person's StudentContactID.
            form.Person.StudentId = account.AccountProfile.StudentId;
            form.Person.StudentContactID = account.AccountProfile.UserId;

            // These four lists are fetched on every call, unlike SavePersonInfoDescriptions, which
            // fetches a list only when the person has entries of that kind.
            form.TelephoneTypes = await _lookupDataServices.GetTelephoneTypes();
            form.EmailTypes = await _lookupDataServices.GetEmailTypes();
            form.AddressTypes = await _lookupDataServices.GetAddressTypesAsync();
            form.Countries = await _lookupDataServices.GetCountriesAsync();

            // Empty collections replace nulls so later code can add entries without null checks;
            // existing collections are kept as they are.
            if (form.Person.Telephones == null)
                form.Person.Telephones = new ObservableCollection<TelephoneDetailsDTO>();
            if (form.Person.Emails == null)
                form.Person.Emails = new ObservableCollection<StudentEmailDTO>();
            if (form.Person.Addresses == null)
                form.Person.Addresses = new ObservableCollection<StudentAddressDTO>();

            // Contact forms load contact UDFs; student forms load student UDFs with studentId -1.
            // Both use the configured admission flag set above.
            if (form.IsContact)
                form.UDFs = await _personDetailsDataServices.GetContactUserDefinedFieldsAsync(isAdmission: form.IsAdmission);
            else
                form.UDFs = await _personDetailsDataServices.GetStudentUserDefinedFieldsAsync(isAdmission: form.IsAdmission, studentId: -1);

            // Restores each UDF's picker selection from its stored Value; entries with a null or
            // empty Value are left untouched, and types other than 8 and 9 keep Value as their
            // only state.
            foreach (var udf in form.UDFs)
            {
                if (!string.IsNullOrEmpty(udf.Value))
                {
                    if (udf.FieldType == 8)
                    {
                        // FieldType 8 holds a single option ID; the option whose
                        // UserDefinedFieldOptionID text equals Value becomes SelectedItem, or null
                        // if none matches.
                        udf.SelectedItem = udf.LookupData.FirstOrDefault(d => d.UserDefinedFieldOptionID.ToString() == udf.Value);
                    }
                    else if (udf.FieldType == 9)
                    {
                        // MultiSelect
                        var selectedItems = udf.Value.Split(',');
                        // Value "3,7" splits into "3" and "7"; each token is compared as a string
                        // with option IDs and the result is appended to SelectedItems, which is
                        // added to rather than cleared here. Tokens are compared without trimming.
                        for (int i = 0; i < selectedItems.Length; i++)
                        {
                            var selectedItemValue = selectedItems[i];
                            var selectedItem = udf.LookupData.FirstOrDefault(d => d.UserDefinedFieldOptionID.ToString() == selectedItemValue);
                            udf.SelectedItems.Add(selectedItem);
                        }
                    }
                    else
                    {
                        // keep default value
                    }
                }
            }

            // Only admission forms take the additional-contacts settings from configuration; other
            // forms get false and 0, which also keeps the AdditionalContacts section out of the
            // contact form.
            if (form.IsAdmission == true)
            {
                //if Is Admission true then form should be with values as per system configurations
                form.CanAddAdditionalContacts = _appEnvironment.SchoolConfiguration.QUALEDORContactDetailsContactsCanAdditionalContactDetail();
                form.MinimumNumberOfAdditionalContactsRequired = _appEnvironment.SchoolConfiguration.QUALEDORContactDetailsMinimumNumberOfAdditionalContacts();
            }
            else
            {
                //if Is Admission false then form fields should be hided
                form.CanAddAdditionalContacts = false;
                form.MinimumNumberOfAdditionalContactsRequired = 0;
            }

            // Fills type descriptions on the person's telephones, addresses and emails from
            // freshly fetched lookups.
            await SavePersonInfoDescriptions(form.Person);
        }

        /// <summary>
        /// Builds the contact form: other contacts, the contact's own details with telephone
        /// titles, contact lookups, then SetupForm, configuration and the section list. Service
        /// failures reach the caller as exceptions, unlike the student builder, which returns null.
        /// </summary>
        public async Task<ContactDataCollectionForm> GetContactDataCollectionFormAsync(bool isAdmissionForm)
        {
            var form = new ContactDataCollectionForm();
            // IsContact must be true before SetupForm so contact UDFs are loaded; the IsAdmission
            // set here is overwritten there.
            form.IsContact = true;
            form.IsAdmission = isAdmissionForm;

            form.OtherContacts = new ObservableCollection<OtherContact>();
            // Existing other contacts are marked IsNewContact = false, so SendFormToSchoolAsync
            // does not save them again; only entries with IsNewContact true are created on submit.
            var otherContactsList = await _personDetailsDataServices.GetOtherContactsAsync(-1);
            foreach (var item in otherContactsList)
                form.OtherContacts.Add(new OtherContact { OtherContactDTO = item, IsNewContact = false });


            // Loaded with contact ID -1; its telephone titles are filled here and again inside
            // SetupForm.
            var personDetails = await _personDetailsDataServices.GetContactDetailsAsync(-1);
            // Need to get localised telephone type descriptions as API doesn't return them
            if (personDetails.Telephones?.Count > 0)
            {
                var telephoneTypes = await _lookupDataServices.GetTelephoneTypes();
                foreach (var personDetailsTelephone in personDetails.Telephones)
                {
                    // Matches TelephoneTypeID against the phone's TelephoneTypeCategory; phones
                    // with no matching type keep whatever title they had.
                    var telephoneType = telephoneTypes.FirstOrDefault(i => i.TelephoneTypeID == personDetailsTelephone.TelephoneTypeCategory);
                    if (telephoneType != null)
                        personDetailsTelephone.TelephoneTypeCategoryTitle = telephoneType.TelephoneTypeDescription;
                }
            }
            // Person must be set before SetupForm, which fills in IDs, empty collections and
            // descriptions on this object.
            form.Person = personDetails;

            // Contact-only lookups for prefixes, relation types and forms of written contact; the
            // shared type and country lists are loaded by SetupForm.
            form.Lookups = new DataCollectionContactLookups();
            form.Lookups.Prefixes = await _lookupDataServices.GetPrefixesAsync();
            form.Lookups.RelationTypes = await _lookupDataServices.GetRelationTypesAsync();
            form.Lookups.FormsOfWrittenContacts = await _lookupDataServices.GetFormsofWrittenContactAsync();


            await SetupForm(form);

            // Built after SetupForm, so it reads configuration with the admission flag chosen
            // there, not the caller's argument.
            form.Configuration = new DataCollectionContactConfiguration(_appEnvironment.SchoolConfiguration, form.IsAdmission);


            // Sections are added in display order and ContactProfile is always first, so the list
            // is never empty. Example: two UDFs, only telephones visible and additional contacts
            // disallowed give ContactProfile, OtherDetails, ContactDetails.
            form.ContactSections = new System.Collections.Generic.List<DataCollectionSection>();
            form.ContactSections.Add(DataCollectionSection.ContactProfile);
            if (form.UDFs.Count > 0)
                form.ContactSections.Add(DataCollectionSection.OtherDetails);
            // ContactDetails appears if any one of home, telephone or email details is visible.
            if (form.Configuration.QUALEDORContactDetailsHomeVisible || form.Configuration.QUALEDORContactDetailsTelephoneVisible || form.Configuration.QUALEDORContactDetailsEmailVisible)
                form.ContactSections.Add(DataCollectionSection.ContactDetails);
            if (form.CanAddAdditionalContacts)
                form.ContactSections.Add(DataCollectionSection.AdditionalContacts);

            // The last section added; in the example above it is ContactDetails, and it is
            // AdditionalContacts whenever additional contacts are allowed.
            form.ContactFinalSection = form.ContactSections[form.ContactSections.Count - 1];

            return form;
        }

        /// <summary>
        /// Contact and student forms are told apart by runtime type; any other DataCollectionForm
        /// saves nothing. Admission forms save everything at once and set a submit status on the
        /// selected student; other forms save only currentSection, as UDFs for OtherDetails or as
        /// the whole person record otherwise.
        /// </summary>
        public async Task SendFormToSchoolAsync(DataCollectionForm form, DataCollectionSection currentSection)
        {
            var contactForm = form as ContactDataCollectionForm;
            if (contactForm != null)
            {
                // Admission save order: the contact person first, then UDFs, then each new other
                // contact as its own person record.
                if (form.IsAdmission)
                {
                    // Save changes to Contact
                    // Send data on API
                    await _personDetailsDataServices.SavePersonDetailsAsync(contactForm.Person);
                    // UDFs are saved only if the OtherDetails section was built, which happens
                    // when the form loaded at least one UDF.
                    if (contactForm.ContactSections.Contains(DataCollectionSection.OtherDetails))
                        await SaveUDFsAsync(contactForm);

                    // Save changes to Other Contacts
                    foreach (var otherContact in contactForm.OtherContacts)
                    {
                        // Only other contacts flagged new are created; existing ones are skipped.
                        // The selected account is read once per new contact.
                        if (otherContact.IsNewContact)
                        {
                            // Set student id to current selected student
                            var account = _accountStore.GetSelectedAccount();
                            otherContact.Person.StudentId = account.AccountProfile.StudentId;
                            // Ensure studentContactId is 0 as this new person is a student record not a contact
                            otherContact.Person.StudentContactID = 0;
                            // Both flags are set true here regardless of other state, as this
                            // branch runs only for admission forms.
                            otherContact.Person.IsSourceAdmissionForm = true;
                            otherContact.Person.IsOtherContact = true;

                            // Create new person
                            await _personDetailsDataServices.SavePersonDetailsAsync(otherContact.Person);
                        }
                    }

                    // Sets entry 2 of the selected student's AdmissionFormSubmitStatuses to 1
                    // after all contact saves complete; the student form sets entry 1 instead. An
                    // exception in any save above leaves it unchanged.
                    _appEnvironment.SelectedUser.SelectedStudent.StudentDTO.AdmissionFormSubmitStatuses[2] = 1;
                }
                else
                {
                    // Send data on API
                    if (currentSection == DataCollectionSection.OtherDetails)
                        await SaveUDFsAsync(form);
                    else
                        await _personDetailsDataServices.SavePersonDetailsAsync(contactForm.Person);
                }
            }
            else
            {
                // Neither a contact nor a student form: the method returns without saving.
                var studentDataForm = form as StudentDataCollectionForm;
                if (studentDataForm != null)
                {
                    // save the medical setails multi select in the person object to save them
                    if (currentSection == DataCollectionSection.MedicalDetails || (studentDataForm.IsAdmission &&
                        studentDataForm.StudentSections.Contains(DataCollectionSection.MedicalDetails)))
                    {
                        // Runs when saving the MedicalDetails section, or on an admission submit
                        // when that section exists, which the student builder always adds. Every
                        // selected item must be of the cast DTO type or the cast throws.
                        var selectedParamedicalSupportTypes = studentDataForm.SelectedParamedicalSupportTypes
                            .Select(i => (ParamedicalSupportTypeDTO)i).Select(i => i.ParamedicalSupportTypeID);
                        // Multi-select state is flattened into comma-joined IDs on
                        // StudentAdditionalDetails, since SavePersonDetailsAsync receives only
                        // Person. Example: support types with IDs 4 and 12 give
                        // ParamedicalSupportTypeVal "4,12"; an empty selection gives an empty
                        // string.
                        studentDataForm.Person.StudentAdditionalDetails.ParamedicalSupportTypeVal = string.Join(",", selectedParamedicalSupportTypes);

                        // Descriptions are joined from the same selection in the same order, so
                        // the Nth text belongs to the Nth ID.
                        var selectedParamedicalSupportTypesText = studentDataForm.SelectedParamedicalSupportTypes
                            .Select(i => (ParamedicalSupportTypeDTO)i).Select(i => i.ParamedicalSupportTypeDescription);
                        studentDataForm.Person.StudentAdditionalDetails.ParamedicalSupportTypeText = string.Join(",", selectedParamedicalSupportTypesText);


                        // Medical conditions and disabilities follow the same ID-then-text
                        // pattern, the reverse of the splitting done when the form is loaded.
                        var selectedMedicalConditions = studentDataForm.SelectedMedicalConditions
                            .Select(i => (MedicalConditionDTO)i).Select(i => i.MedicalConditionID);
                        studentDataForm.Person.StudentAdditionalDetails.MedicalConditionVal = string.Join(",", selectedMedicalConditions);

                        var selectedMedicalConditionsText = studentDataForm.SelectedMedicalConditions
                            .Select(i => (MedicalConditionDTO)i).Select(i => i.MedicalConditionDescription);
                        studentDataForm.Person.StudentAdditionalDetails.MedicalConditionText = string.Join(",", selectedMedicalConditionsText);

                        var selectedDisabilities = studentDataForm.SelectedDisabilities
                            .Select(i => (DisabilityDTO)i).Select(i => i.DisabilityID);
                        studentDataForm.Person.StudentAdditionalDetails.DisabilityVal = string.Join(",", selectedDisabilities);

                        var selectedDisabilitiesText = studentDataForm.SelectedDisabilities
                            .Select(i => (DisabilityDTO)i).Select(i => i.DisabilityDescription);
                        studentDataForm.Person.StudentAdditionalDetails.DisabilityText = string.Join(",", selectedDisabilitiesText);
                    }

                    // Admission submit saves UDFs before the person record, the reverse of the
                    // contact form's order, then marks submit status entry 1.
                    if (form.IsAdmission)
                    {
                        if (form.StudentSections.Contains(DataCollectionSection.OtherDetails))
                            await SaveUDFsAsync(form);

                        // Copied from the form so the saved record carries the configured
                        // admission flag.
                        studentDataForm.Person.IsSourceAdmissionForm = studentDataForm.IsAdmission;
                        await _personDetailsDataServices.SavePersonDetailsAsync(studentDataForm.Person);
                        _appEnvironment.SelectedUser.SelectedStudent.StudentDTO.AdmissionFormSubmitStatuses[1] = 1;
                    }
                    else
                    {
                        // Send data on API
                        if (currentSection == DataCollectionSection.OtherDetails)
                            await SaveUDFsAsync(form);
                        else
                            await _personDetailsDataServices.SavePersonDetailsAsync(studentDataForm.Person);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the student form: person details with non-null collections, student and medical
        /// lookups, field configuration, selections parsed from comma-separated strings, then
        /// SetupForm, configuration and sections. Any exception is written to the console and null
        /// is returned, so callers must handle a null form.
        /// </summary>
        public async Task<StudentDataCollectionForm> GetDataCollectionFormAsync(bool isAdmissionForm)
        {
            try
            {
                var dataCollectionForm = new StudentDataCollectionForm();

                dataCollectionForm.IsAdmission = isAdmissionForm;
                dataCollectionForm.IsContact = false;

                // Collections that come back null are replaced with empty ones;
                // StudentAdditionalDetails itself is used without a check and must be present.
                var personDetails = await _personDetailsDataServices.GetStudentDetailsAsync(-1);
                personDetails.Addresses ??= new ObservableCollection<StudentAddressDTO>();
                personDetails.Telephones ??= new ObservableCollection<TelephoneDetailsDTO>();
                personDetails.Emails ??= new ObservableCollection<StudentEmailDTO>();
                personDetails.Languages ??= new ObservableCollection<StudentLanguageDTO>();
                personDetails.StudentAdditionalDetails.PreviousSchools ??= new ObservableCollection<StudentPreviousSchoolDTO>();
                dataCollectionForm.Person = personDetails;

                if (dataCollectionForm.Person.Languages == null)
                    dataCollectionForm.Person.Languages = new ObservableCollection<StudentLanguageDTO>();

                if (dataCollectionForm.Person.Telephones == null)
                    dataCollectionForm.Person.Telephones = new ObservableCollection<TelephoneDetailsDTO>();

                // Setup lookups
                {
                    var studentLookup = await _lookupDataServices.GetStudentDetailsLookupAsync();
                    dataCollectionForm.StudentLookups.StudentLookup = studentLookup;

                    // Fixed gender labels with "Select" first; they are not taken from a lookup.
                    dataCollectionForm.Genders = new List<string>();
                    dataCollectionForm.Genders.Add("Select");
                    dataCollectionForm.Genders.Add("Male");
                    dataCollectionForm.Genders.Add("Female");

                    // Date of arrival is shown only when configuration allows it and the birth
                    // country is not "united kingdom", compared in lower case. A null
                    // BirthCountryText counts as a country other than "united kingdom".
                    dataCollectionForm.IsDateOfArrivalVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalDateOfArrivalVisible(dataCollectionForm.IsAdmission)
                        && personDetails.StudentAdditionalDetails.BirthCountryText?.ToLower() != "united kingdom";

                    // Candidate schools for the previous-schools picker.
                    dataCollectionForm.StudentLookups.PreviousSchools = await _lookupDataServices.GetSchoolsAsync();
                    dataCollectionForm.StudentProfileConfiguration = new StudentProfileConfiguration();
                    dataCollectionForm.MedicalDetailsConfiguration = new MedicalDetailsConfiguration();

                    // These configuration flags, and the visibility ones below, read the caller's
                    // isAdmissionForm, because SetupForm has not yet replaced IsAdmission.
                    SetupStudentProfileConfiguration(dataCollectionForm.StudentProfileConfiguration, dataCollectionForm.IsAdmission);
                    SetupMedicalDetailsConfiguration(dataCollectionForm.MedicalDetailsConfiguration, dataCollectionForm.IsAdmission);

                    // Previous-schools visibility is read here for the field and again when
                    // sections are built, after SetupForm may have changed IsAdmission.
                    dataCollectionForm.IsPreviousSchoolsVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreviousSchoolVisible(dataCollectionForm.IsAdmission);
                    dataCollectionForm.IsPreviousSchoolsEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreviousSchoolEditable(dataCollectionForm.IsAdmission);
                    dataCollectionForm.IsPreviousSchoolsRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreviousSchoolRequired(dataCollectionForm.IsAdmission);

                    dataCollectionForm.IsLanguageVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalLanguageVisible(dataCollectionForm.IsAdmission);
                    dataCollectionForm.IsLanguageEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalLanguageEditable(dataCollectionForm.IsAdmission);
                    dataCollectionForm.IsLanguageRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalLanguageRequired(dataCollectionForm.IsAdmission);

                    // The placeholders inserted below go into the lists held by this lookup
                    // object.
                    dataCollectionForm.StudentMedicalLookup = await _lookupDataServices.GetMedicalDetailsLookupAsync();

                    // The "Select" entry with ID -1 is added only when a blood group is optional,
                    // giving an unselected choice at index 0; when it is required no such entry
                    // exists.
                    if (!dataCollectionForm.MedicalDetailsConfiguration.QUALEDORMedicalDetailsBloodGroupRequired)
                    {
                        //insert select value in the first id when blood group not required
                        dataCollectionForm.StudentMedicalLookup.BloodGroups.Insert(0, new BloodGroupDTO() { BloodGroupID = -1, BloodGroupDescription = "Select" });
                    }

                    // Same placeholder rule for the surgeries list, keyed on its own required
                    // flag.
                    if (!dataCollectionForm.MedicalDetailsConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesRequired)
                    {
                        //insert select value in the first id when Linked to Armed Forces Personnel - Surgeries not required
                        dataCollectionForm.StudentMedicalLookup.Surgeries.Insert(0, new SurgeryDTO() { SurgeryID = -1, SurgeryDescription = "Select" });
                    }

                    //get list of paramedical support types from string seperated by comma.
                    var medicalSupportTypes = personDetails.StudentAdditionalDetails.ParamedicalSupportTypeVal.Split(',');
                    // Value "2,5" yields tokens "2" and "5"; each is compared as a string with the
                    // lookup IDs and only matches are added, so tokens with no matching ID are
                    // dropped. An empty value splits into one empty token.
                    for (int i = 0; i < medicalSupportTypes.Length; i++)
                    {
                        var selectedItemValue = medicalSupportTypes[i];
                        //compare the paramedical list value with the selected paramedical type
                        var selectedItem = dataCollectionForm.StudentMedicalLookup.ParamedicalSupportTypes.FirstOrDefault(i => i.ParamedicalSupportTypeID.ToString() == selectedItemValue);

                        if (selectedItem != null)
                            dataCollectionForm.SelectedParamedicalSupportTypes.Add(selectedItem);
                    }

                    //get list of medical conditions from string seperated by comma.
                    var medicalConditions = personDetails.StudentAdditionalDetails.MedicalConditionVal.Split(',');
                    // Same parsing for medical conditions: MedicalConditionVal "1,3" selects
                    // conditions 1 and 3 if both exist in the lookup.
                    for (int i = 0; i < medicalConditions.Length; i++)
                    {
                        var selectedItemValue = medicalConditions[i];
                        //compare the medical condition list value with the selected medical condition
                        var selectedItem = dataCollectionForm.StudentMedicalLookup.MedicalConditions.FirstOrDefault(i => i.MedicalConditionID.ToString() == selectedItemValue);

                        if (selectedItem != null)
                            dataCollectionForm.SelectedMedicalConditions.Add(selectedItem);
                    }

                    //get list of Disability from string seperated by comma.
                    var disabilities = personDetails.StudentAdditionalDetails.DisabilityVal.Split(',');
                    // Same parsing for disabilities; SendFormToSchoolAsync flattens these three
                    // selections back into strings.
                    for (int i = 0; i < disabilities.Length; i++)
                    {
                        var selectedItemValue = disabilities[i];
                        //compare the disability list value with the selected disability
                        var selectedItem = dataCollectionForm.StudentMedicalLookup.Disabilities.FirstOrDefault(i => i.DisabilityID.ToString() == selectedItemValue);

                        if (selectedItem != null)
                            dataCollectionForm.SelectedDisabilities.Add(selectedItem);
                    }
                }


                // IsContact is false, so SetupForm loads student UDFs; from here on IsAdmission
                // holds the configured value.
                await SetupForm(dataCollectionForm);


                // Built after SetupForm, so it uses the configured admission flag.
                dataCollectionForm.Configuration = new DataCollectionStudentConfiguration(_appEnvironment.SchoolConfiguration, dataCollectionForm.IsAdmission);
                // Setup sections
                System.Collections.Generic.List<DataCollectionSection> sections = new System.Collections.Generic.List<DataCollectionSection>();
                // StudentProfile and MedicalDetails are always present and ContactDetails is
                // always last, so StudentFinalSection is always ContactDetails. Example: no UDFs,
                // previous schools visible and languages hidden give StudentProfile,
                // MedicalDetails, PreviousSchools, ContactDetails.
                sections.Add(DataCollectionSection.StudentProfile);
                sections.Add(DataCollectionSection.MedicalDetails);
                if (dataCollectionForm.UDFs.Count > 0)
                    sections.Add(DataCollectionSection.OtherDetails);
                // Visibility of these sections follows the form's admission flag.
                if (_appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreviousSchoolVisible(dataCollectionForm.IsAdmission))
                    sections.Add(DataCollectionSection.PreviousSchools);
                if (_appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalLanguageVisible(dataCollectionForm.IsAdmission))
                    sections.Add(DataCollectionSection.Languages);
                sections.Add(DataCollectionSection.ContactDetails);

                dataCollectionForm.StudentSections = sections;
                dataCollectionForm.StudentFinalSection = sections[sections.Count - 1];

                return dataCollectionForm;
            }
            catch(Exception ex)
            {
                // The exception is only printed; the caller receives null and no error.
                System.Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Saves the whole person record, re-reads it (student or contact chosen by form type, ID
        /// -1), fills descriptions and replaces form.Person with the fresh object. Any reference to
        /// the old Person object no longer reflects the form afterwards. The other four Save
        /// methods follow the same steps.
        /// </summary>
        public async Task SavePhoneNumbersAsync(DataCollectionForm dataCollectionForm)
        {
            await _personDetailsDataServices.SavePersonDetailsAsync(dataCollectionForm.Person);

            QUALEDORPersonDetails personDetails;
            if (dataCollectionForm is StudentDataCollectionForm)
                personDetails = await _personDetailsDataServices.GetStudentDetailsAsync(studentId: -1);
            else
                personDetails = await _personDetailsDataServices.GetContactDetailsAsync(studentContactId: -1);

            await SavePersonInfoDescriptions(personDetails);
            dataCollectionForm.Person = personDetails;
        }

        /// <summary>
        /// Same save, re-read and replace steps as SavePhoneNumbersAsync; the whole Person is sent,
        /// not only its addresses.
        /// </summary>
        public async Task SaveAddressesAsync(DataCollectionForm dataCollectionForm)
        {
            await _personDetailsDataServices.SavePersonDetailsAsync(dataCollectionForm.Person);

            QUALEDORPersonDetails personDetails;
            if (dataCollectionForm is StudentDataCollectionForm)
                personDetails = await _personDetailsDataServices.GetStudentDetailsAsync(studentId: -1);
            else
                personDetails = await _personDetailsDataServices.GetContactDetailsAsync(studentContactId: -1);

            await SavePersonInfoDescriptions(personDetails);
            dataCollectionForm.Person = personDetails;
        }

        /// <summary>
        /// Same steps again; emails are saved as part of the whole Person record.
        /// </summary>
        public async Task SaveEmailsAsync(DataCollectionForm dataCollectionForm)
        {
            await _personDetailsDataServices.SavePersonDetailsAsync(dataCollectionForm.Person);

            QUALEDORPersonDetails personDetails;
            if (dataCollectionForm is StudentDataCollectionForm)
                personDetails = await _personDetailsDataServices.GetStudentDetailsAsync(studentId: -1);
            else
                personDetails = await _personDetailsDataServices.GetContactDetailsAsync(studentContactId: -1);

            await SavePersonInfoDescriptions(personDetails);
            dataCollectionForm.Person = personDetails;
        }

        /// <summary>
        /// Same steps again; previous schools travel inside the whole Person record.
        /// </summary>
        public async Task SavePreviousSchoolsAsync(DataCollectionForm dataCollectionForm)
        {
            await _personDetailsDataServices.SavePersonDetailsAsync(dataCollectionForm.Person);

            QUALEDORPersonDetails personDetails;
            if (dataCollectionForm is StudentDataCollectionForm)
                personDetails = await _personDetailsDataServices.GetStudentDetailsAsync(studentId: -1);
            else
                personDetails = await _personDetailsDataServices.GetContactDetailsAsync(studentContactId: -1);

            await SavePersonInfoDescriptions(personDetails);
            dataCollectionForm.Person = personDetails;
        }

        /// <summary>
        /// Same steps as the other Save methods; the whole Person, including its Languages, is
        /// sent.
        /// </summary>
        public async Task SaveLanguagesAsync(DataCollectionForm dataCollectionForm)
        {
            dataCollectionForm.Person.Languages = dataCollectionForm.Person.Languages;
            await _personDetailsDataServices.SavePersonDetailsAsync(dataCollectionForm.Person);

            QUALEDORPersonDetails personDetails;
            if (dataCollectionForm is StudentDataCollectionForm)
                personDetails = await _personDetailsDataServices.GetStudentDetailsAsync(studentId: -1);
            else
                personDetails = await _personDetailsDataServices.GetContactDetailsAsync(studentContactId: -1);

            await SavePersonInfoDescriptions(personDetails);
            dataCollectionForm.Person = personDetails;
        }

        /// <summary>
        /// Writes nothing to the service; it fills display descriptions on telephones, addresses
        /// and emails from lookups. Each lookup is fetched only when its list is non-empty, and
        /// entries without a matching type keep their existing description.
        /// </summary>
        async Task SavePersonInfoDescriptions(QUALEDORPersonDetails personDetails)
        {
            // Need to get localised descriptions as API doesn't return them
            // Telephone types
            if (personDetails.Telephones?.Count > 0)
            {
                var telephoneTypes = await _lookupDataServices.GetTelephoneTypes();
                foreach (var personDetailsTelephone in personDetails.Telephones)
                {
                    var telephoneType = telephoneTypes.FirstOrDefault(i => i.TelephoneTypeID == personDetailsTelephone.TelephoneTypeCategory);
                    if (telephoneType != null)
                        personDetailsTelephone.TelephoneTypeCategoryTitle = telephoneType.TelephoneTypeDescription;
                }
            }

            // Addresses
            if (personDetails.Addresses?.Count > 0)
            {
                var addressTypes = await _lookupDataServices.GetAddressTypesAsync();
                foreach (var personDetailsAddress in personDetails.Addresses)
                {
                    // Addresses match on AddressTypeID; emails below match EmailTypeID against the
                    // email's EmailType.
                    var addressType = addressTypes.FirstOrDefault(i => i.AddressTypeID == personDetailsAddress.AddressTypeID);
                    if (addressType != null)
                        personDetailsAddress.AddressTypeDescription = addressType.AddressTypeDescription;
                }
            }

            // Emails
            if (personDetails.Emails?.Count > 0)
            {
                var emailTypes = await _lookupDataServices.GetEmailTypes();
                foreach (var personDetailsEmail in personDetails.Emails)
                {
                    var emailType = emailTypes.FirstOrDefault(i => i.EmailTypeID == personDetailsEmail.EmailType);
                    if (emailType != null)
                        personDetailsEmail.EmailTypeDescription = emailType.EmailTypeDescription;
                }
            }
        }

        /// <summary>
        /// Copies picker selections back into each UDF's Value, then sends the whole UDF list in
        /// one call. Example: options 3 and 7 selected on a multi-select give Value "3,7".
        /// </summary>
        async Task SaveUDFsAsync(DataCollectionForm form)
        {
            foreach (var udf in form.UDFs)
            {
                if (udf.FieldType == 8)
                {
                    // SingleSelect
                    var selectedItem = udf.SelectedItem as UserDefinedFieldDTO.LookupDataDTO;
                    // With no selection, or an item of another type, Value keeps its previous
                    // content.
                    if (selectedItem != null)
                        udf.Value = selectedItem.UserDefinedFieldOptionID.ToString();
                }
                else if (udf.FieldType == 9)
                {
                    // MultiSelect
                    udf.Value = string.Empty;
                    // Get lookup values for selected items
                    foreach (var selectedObject in udf.SelectedItems)
                    {
                        var selectedItem = selectedObject as UserDefinedFieldDTO.LookupDataDTO;
                        if (selectedItem != null)
                        {
                            if (!string.IsNullOrEmpty(udf.Value))
                                udf.Value = udf.Value + ",";
                            udf.Value = udf.Value + selectedItem.UserDefinedFieldOptionID.ToString();
                        }
                    }
                }
                else
                {
                    // udf Date and Text values will be good to go already :)
                    // nothing else to do
                }
            }

            // The second argument is true for student forms and false for contact forms; the
            // admission flag is the one SetupForm set.
            await _personDetailsDataServices.SaveUserDefinedFieldsAsync(form.UDFs, !form.IsContact, isAdmission: form.IsAdmission, studentId: -1);
        }

        /// <summary>
        /// Copies each medical-details and SEN flag from school configuration for the given
        /// admission mode; the blood group and surgeries required flags also decide the placeholder
        /// entries added in the student builder.
        /// </summary>
        void SetupMedicalDetailsConfiguration(MedicalDetailsConfiguration configuration, bool isAdmission)
        {
            configuration.QUALEDORMedicalDetailsNHSNumberVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsNHSNumberVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsNHSNumberEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsNHSNumberEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsNHSNumberRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsNHSNumberRequired(isAdmission);
            configuration.QUALEDORMedicalDetailsBloodGroupVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsBloodGroupVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsBloodGroupEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsBloodGroupEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsBloodGroupRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsBloodGroupRequired(isAdmission);
            configuration.QUALEDORMedicalDetailsEmerConsentVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsEmerConsentVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsEmerConsentEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsEmerConsentEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsEmerConsentRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsEmerConsentRequired(isAdmission);
            configuration.QUALEDORMedicalDetailsParamedSupportVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsParamedSupportVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsParamedSupportEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsParamedSupportEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsParamedSupportRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsParamedSupportRequired(isAdmission);
            configuration.QUALEDORMedicalDetailsLinkedSurgForcesVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsLinkedSurgForcesEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsLinkedSurgForcesRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesRequired(isAdmission);
            configuration.QUALEDORMedicalDetailsMedicalConditionsVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsMedicalConditionsVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsMedicalConditionsEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsMedicalConditionsEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsMedicalConditionsRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsMedicalConditionsRequired(isAdmission);
            configuration.QUALEDORMedicalDetailsDisabilitiesVisible = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsDisabilitiesVisible(isAdmission);
            configuration.QUALEDORMedicalDetailsDisabilitiesEditable = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsDisabilitiesEditable(isAdmission);
            configuration.QUALEDORMedicalDetailsDisabilitiesRequired = _appEnvironment.SchoolConfiguration.QUALEDORMedicalDetailsDisabilitiesRequired(isAdmission);
            configuration.QUALEDORStudentSENProvisionsVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENProvisionsVisible(isAdmission);
            configuration.QUALEDORStudentSENProvisionStageVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENProvisionStageVisible(isAdmission);
            configuration.QUALEDORStudentSENReviewDateVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENReviewDateVisible(isAdmission);
            configuration.QUALEDORStudentSENProvisionEndDateVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENProvisionEndDateVisible(isAdmission);
            configuration.QUALEDORStudentSENNeedsVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENNeedsVisible(isAdmission);
            configuration.QUALEDORStudentSENPriorityVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENPriorityVisible(isAdmission);
            configuration.QUALEDORStudentSENNeedTypeVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENNeedTypeVisible(isAdmission);
            configuration.QUALEDORStudentSENStartDateVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENStartDateVisible(isAdmission);
            configuration.QUALEDORStudentSENNeedsEndDateVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENNeedsEndDateVisible(isAdmission);
            configuration.QUALEDORStudentSENNotesVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentSENNotesVisible(isAdmission);
        }

        /// <summary>
        /// Copies each student-profile flag for the given admission mode. Date of arrival gets only
        /// editable and required flags here; its visibility is computed separately as
        /// IsDateOfArrivalVisible, which also checks the birth country.
        /// </summary>
        void SetupStudentProfileConfiguration(StudentProfileConfiguration configuration, bool isAdmission)
        {
            configuration.QUALEDORStudentPersonalPreferredFirstNameVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreferredFirstNameVisible(isAdmission);
            configuration.QUALEDORStudentPersonalPreferredFirstNameEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreferredFirstNameEditable(isAdmission);
            configuration.QUALEDORStudentPersonalPreferredFirstNameRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreferredFirstNameRequired(isAdmission);
            configuration.QUALEDORStudentPersonalPreferredLastNameVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreferredLastNameVisible(isAdmission);
            configuration.QUALEDORStudentPersonalPreferredLastNameEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreferredLastNameEditable(isAdmission);
            configuration.QUALEDORStudentPersonalPreferredLastNameRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreferredLastNameRequired(isAdmission);
            configuration.QUALEDORStudentPersonalFormerLastNameVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalFormerLastNameVisible(isAdmission);
            configuration.QUALEDORStudentPersonalFormerLastNameEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalFormerLastNameEditable(isAdmission);
            configuration.QUALEDORStudentPersonalFormerLastNameRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalFormerLastNameRequired(isAdmission);
            configuration.QUALEDORStudentPersonalBirthdateVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalBirthdateVisible(isAdmission);
            configuration.QUALEDORStudentPersonalBirthdateEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalBirthdateEditable(isAdmission);
            configuration.QUALEDORStudentPersonalBirthdateRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalBirthdateRequired(isAdmission);
            configuration.QUALEDORStudentPersonalGenderVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalGenderVisible(isAdmission);
            configuration.QUALEDORStudentPersonalGenderEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalGenderEditable(isAdmission);
            configuration.QUALEDORStudentPersonalGenderRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalGenderRequired(isAdmission);
            configuration.QUALEDORStudentPersonalCountryOfBirthVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalCountryOfBirthVisible(isAdmission);
            configuration.QUALEDORStudentPersonalCountryOfBirthEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalCountryOfBirthEditable(isAdmission);
            configuration.QUALEDORStudentPersonalCountryOfBirthRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalCountryOfBirthRequired(isAdmission);
            configuration.QUALEDORStudentPersonalDateOfArrivalEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalDateOfArrivalEditable(isAdmission);
            configuration.QUALEDORStudentPersonalDateOfArrivalRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalDateOfArrivalRequired(isAdmission);
            configuration.QUALEDORStudentPersonalReligiousAffiliationVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalReligiousAffiliationVisible(isAdmission);
            configuration.QUALEDORStudentPersonalReligiousAffiliationEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalReligiousAffiliationEditable(isAdmission);
            configuration.QUALEDORStudentPersonalReligiousAffiliationRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalReligiousAffiliationRequired(isAdmission);
            configuration.QUALEDORStudentPersonalEthinicityVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalEthinicityVisible(isAdmission);
            configuration.QUALEDORStudentPersonalEthinicityEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalEthinicityEditable(isAdmission);
            configuration.QUALEDORStudentPersonalEthinicityRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalEthinicityRequired(isAdmission);
            configuration.QUALEDORStudentPersonalRefugeeVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalRefugeeVisible(isAdmission);
            configuration.QUALEDORStudentPersonalRefugeeEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalRefugeeEditable(isAdmission);
            configuration.QUALEDORStudentPersonalRefugeeRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalRefugeeRequired(isAdmission);
            configuration.QUALEDORStudentPersonalTravellerVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalTravellerVisible(isAdmission);
            configuration.QUALEDORStudentPersonalTravellerEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalTravellerEditable(isAdmission);
            configuration.QUALEDORStudentPersonalTravellerRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalTravellerRequired(isAdmission);
            configuration.QUALEDORStudentPersonalNationalityVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalNationalityVisible(isAdmission);
            configuration.QUALEDORStudentPersonalNationalityEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalNationalityEditable(isAdmission);
            configuration.QUALEDORStudentPersonalNationalityRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalNationalityRequired(isAdmission);
            configuration.QUALEDORStudentPersonalServiceChildVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalServiceChildVisible(isAdmission);
            configuration.QUALEDORStudentPersonalServiceChildEditable = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalServiceChildEditable(isAdmission);
            configuration.QUALEDORStudentPersonalServiceChildRequired = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalServiceChildRequired(isAdmission);
        }
    }
}
