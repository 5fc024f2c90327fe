/*
 * Holds the student part of a data collection form: field configuration, lookup data, selected
 * medical items, and visibility and edit flags for the previous-schools and language sections. Its
 * setters go through SetProperty so bound views are notified. Methods edit the Person's language
 * and previous-school lists in place, choose the next button label, action and section as the user
 * moves through StudentSections, and can switch every editable flag off to lock the form. Three
 * plain configuration classes carry per-field Visible, Editable and Required flags, and
 * StudentLookups holds lookup data. Unlike the form's own properties, these configuration classes
 * raise no change notification.
 */
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using System.Collections.ObjectModel;

namespace ParentApp.Core.Models.DataCollection
{
    /// <summary>
    /// It reads Person, UDFs, StudentSections, StudentFinalSection and IsFormReadOnly from
    /// DataCollectionForm and overrides its three navigation methods.
    /// </summary>
    public class StudentDataCollectionForm : DataCollectionForm
    {
        #region Fields

        /// <summary>
        /// Each field here backs the property of the same name below.
        /// </summary>
        private DataCollectionStudentConfiguration _Configuration;   

        private bool _IsDateOfArrivalVisible;

        private List<string> _Genders;

        private StudentMedicalLookupDTO _StudentMedicalLookup;

        /// <summary>
        /// The three selection collections start empty rather than null, so bindings and callers
        /// can add to them before any value is assigned.
        /// </summary>
        private ObservableCollection<object> _SelectedParamedicalSupportTypes = new ObservableCollection<object>();

        private ObservableCollection<object> _SelectedMedicalConditions = new ObservableCollection<object>();

        private ObservableCollection<object> _SelectedDisabilities = new ObservableCollection<object>();

        private StudentProfileConfiguration _StudentProfileConfiguration;

        private MedicalDetailsConfiguration _MedicalDetailsConfiguration;

        /// <summary>
        /// This starts as a fresh instance, but its StudentLookup and PreviousSchools members stay
        /// null until set.
        /// </summary>
        private StudentLookups _StudentLookups = new();

        /// <summary>
        /// These six flags control the previous-schools and language sections as a whole,
        /// separately from the per-field flags in the configuration classes.
        /// </summary>
        private bool _IsPreviousSchoolsVisible;

        private bool _IsPreviousSchoolsEditable;

        private bool _IsPreviousSchoolsRequired;

        private bool _IsLanguageVisible;

        private bool _IsLanguageEditable;

        private bool _IsLanguageRequired;

        #endregion

        #region Properties

        public DataCollectionStudentConfiguration Configuration { get => _Configuration; set => SetProperty(ref _Configuration, value); }

        public StudentLookups StudentLookups { get => _StudentLookups; set => SetProperty(ref _StudentLookups, value); }

        public bool IsDateOfArrivalVisible { get => _IsDateOfArrivalVisible; set => SetProperty(ref _IsDateOfArrivalVisible, value); }

        public List<string> Genders { get => _Genders; set => SetProperty(ref _Genders, value); }

        public StudentMedicalLookupDTO StudentMedicalLookup { get => _StudentMedicalLookup; set => SetProperty(ref _StudentMedicalLookup, value); }

        public ObservableCollection<object> SelectedParamedicalSupportTypes { get => _SelectedParamedicalSupportTypes; set => SetProperty(ref _SelectedParamedicalSupportTypes, value); }

        public ObservableCollection<object> SelectedMedicalConditions { get => _SelectedMedicalConditions; set => SetProperty(ref _SelectedMedicalConditions, value); }

        public ObservableCollection<object> SelectedDisabilities { get => _SelectedDisabilities; set => SetProperty(ref _SelectedDisabilities, value); }

        public StudentProfileConfiguration StudentProfileConfiguration { get => _StudentProfileConfiguration; set => SetProperty(ref _StudentProfileConfiguration, value); }

        public MedicalDetailsConfiguration MedicalDetailsConfiguration { get => _MedicalDetailsConfiguration; set => SetProperty(ref _MedicalDetailsConfiguration, value); }

        public bool IsPreviousSchoolsVisible { get => _IsPreviousSchoolsVisible; set => SetProperty(ref _IsPreviousSchoolsVisible, value); }

        public bool IsPreviousSchoolsEditable { get => _IsPreviousSchoolsEditable; set => SetProperty(ref _IsPreviousSchoolsEditable, value); }

        public bool IsPreviousSchoolsRequired { get => _IsPreviousSchoolsRequired; set => SetProperty(ref _IsPreviousSchoolsRequired, value); }

        public bool IsLanguageVisible { get => _IsLanguageVisible; set => SetProperty(ref _IsLanguageVisible, value); }

        public bool IsLanguageEditable { get => _IsLanguageEditable; set => SetProperty(ref _IsLanguageEditable, value); }

        public bool IsLanguageRequired { get => _IsLanguageRequired; set => SetProperty(ref _IsLanguageRequired, value); }

        #endregion

        public void AddLanguage(LanguageDTO language, LanguageTypeDTO languageTypeDTO)
        {
            // Compares the stored Language text against LanguageDescription, the same text new
            // entries store.
            // SingleOrDefault throws if two existing entries match.
            var existingLanguage = Person.Languages.SingleOrDefault(e => e.Language.Equals(language.LanguageDescription));
            // If no entry matches, a new one is appended. Otherwise the match is replaced through
            // UpdateLanguage, so adding the same language twice updates its type instead of
            // creating a duplicate.
            if (existingLanguage == null)
            {
                // New entries are stored with ID 0, while UpdateLanguage keeps the existing
                // entry's ID.
                Person.Languages.Add(new StudentLanguageDTO
                {
                    ID = 0,
                    LanguageTypeID = languageTypeDTO.LanguageTypeID,
                    LanguageType = languageTypeDTO.LanguageTypeDescription,
                    LanguageID = language.LanguageID,
                    Language = language.LanguageDescription
                });
            }
            else
            {
                UpdateLanguage(existingLanguage, language, languageTypeDTO);
            }
            // LanguagesVisible is set to true after every add, update and delete, so any change
            // leaves the languages section shown.
            Person.LanguagesVisible = true;
        }

        /// <summary>
        /// Replaces an entry by removing it and appending a new DTO with the same ID. The updated
        /// language therefore moves to the end of the list rather than staying in place.
        /// </summary>
        public void UpdateLanguage(StudentLanguageDTO studentLanguageDTO, LanguageDTO language, LanguageTypeDTO languageTypeDTO)
        {
            // The passed entry must be the one held in Person.Languages, because Remove matches it
            // against that collection's items.
            Person.Languages.Remove(studentLanguageDTO);
            Person.Languages.Add(new StudentLanguageDTO
            {
                ID = studentLanguageDTO.ID,
                Language = language.LanguageDescription,
                LanguageID = language.LanguageID,
                LanguageType = languageTypeDTO.LanguageTypeDescription,
                LanguageTypeID = languageTypeDTO.LanguageTypeID
            });
            Person.LanguagesVisible = true;
        }

        /// <summary>
        /// Removes the given entry and keeps the languages section visible even if the list becomes
        /// empty.
        /// </summary>
        public void DeleteLanguage(StudentLanguageDTO studentLanguageDTO)
        {
            Person.Languages.Remove(studentLanguageDTO);
            Person.LanguagesVisible = true;
        }

        /// <summary>
        /// Each call appends a new entry with ID -1, unlike the 0 used for new languages. Nothing
        /// here checks for an existing entry for the same school or compares the two dates.
        /// </summary>
        public void AddPreviousSchool(PreviousSchoolDTO previousSchoolDTO, DateTime dtEntry, DateTime dtLeaving)
        {
            Person.StudentAdditionalDetails.PreviousSchools.Add(new StudentPreviousSchoolDTO
            {
                ID = -1,
                SchoolID = previousSchoolDTO.SchoolID,
                SchoolName = previousSchoolDTO.SchoolName,
                DateOfEntry = dtEntry,
                DateOfLeaving = dtLeaving
            });
        }

        /// <summary>
        /// The entry must be the one held in the PreviousSchools collection for Remove to match it.
        /// </summary>
        public void DeletePreviousSchool(StudentPreviousSchoolDTO studentPreviousSchoolDTO)
        {
            Person.StudentAdditionalDetails.PreviousSchools.Remove(studentPreviousSchoolDTO);
        }

        /// <summary>
        /// Only the final section gets a special label: "Send to School" when the form can be
        /// edited and "Done" when it is read-only. Every other section shows "Next".
        /// </summary>
        public override string GetNextButtonTitle(DataCollectionSection currentSection)
        {
            if (currentSection == StudentFinalSection)
            {
                if (!IsFormReadOnly)
                {
                    return "Send to School";
                }
                else
                {
                    return "Done";
                }
            }
            else
            {
                return "Next";
            }
        }

        /// <summary>
        /// On the final section the action is SendFormToSchool whether or not the form is
        /// read-only. The read-only case differs only in its button title.
        /// </summary>
        public override DataCollectionNextAction GetNextAction(DataCollectionSection currentSection)
        {
            if (currentSection == StudentFinalSection)
            {
                return DataCollectionNextAction.SendFormToSchool;
            }
            else
            {
                return DataCollectionNextAction.NavigateNextSection;
            }
        }

        /// <summary>
        /// Returns the section after the current one in StudentSections. Example: with sections [A,
        /// B, C] and current B, IndexOf gives 1, so C at index 2 is returned. A section not in the
        /// list gives IndexOf -1 and so returns the first section. The last section gives an index
        /// one past the end.
        /// </summary>
        public override DataCollectionSection GetNextSection(DataCollectionSection currentSection)
        {
            // The + 1 is applied to IndexOf's result directly, with no bounds check before the
            // indexer below.
            var index = StudentSections.IndexOf(currentSection) + 1;

            return StudentSections[index];
        }

        /// <summary>
        /// Turns off editing across the student profile, medical details, every UDF, the
        /// contact-detail configuration and the previous-schools and language sections. Visible and
        /// Required flags are left unchanged. StudentProfileConfiguration,
        /// MedicalDetailsConfiguration and Configuration must already be assigned, or the first
        /// access to the null one throws NullReferenceException.
        /// </summary>
        public void SetFormAsReadOnly()
        {
            // These are plain auto-properties on the configuration objects, so changing them
            // raises no change notification from those objects.
            StudentProfileConfiguration.QUALEDORStudentPersonalPreferredFirstNameEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalPreferredLastNameEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalFormerLastNameEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalBirthdateEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalGenderEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalCountryOfBirthEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalDateOfArrivalEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalReligiousAffiliationEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalEthinicityEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalRefugeeEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalTravellerEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalNationalityEditable = false;
            StudentProfileConfiguration.QUALEDORStudentPersonalServiceChildEditable = false;

            MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsBloodGroupEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsEmerConsentEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberEditable = false;

            MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberEditable = false;
            MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberEditable = false;

            // Every user-defined field in UDFs is locked the same way as the fixed fields.
            foreach (var UDF in UDFs)
            {
                UDF.Editable = false;
            }

            Configuration.QUALEDORStudentDetailsHomeEditable = false;
            Configuration.QUALEDORStudentDetailsTelephoneEditable = false;
            Configuration.QUALEDORStudentDetailsEmailEditable = false;
            // These two go through the form's own setters, so unlike the configuration flags above
            // they raise change notifications.
            IsPreviousSchoolsEditable = false;
            IsLanguageEditable = false;
        }
    }

    /// <summary>
    /// Container for student lookup data. StudentLookup is declared nullable, and PreviousSchools
    /// is null until assigned.
    /// </summary>
    public class StudentLookups
    {
        public StudentLookupDTO? StudentLookup { get; set; }
        public ICollection<PreviousSchoolDTO> PreviousSchools { get; set; }
    }

    /// <summary>
    /// Per-field flags for the medical section: Visible, Editable and Required for each of seven
    /// medical fields, plus Visible-only flags for the SEN fields.
    /// </summary>
    public class MedicalDetailsConfiguration
    {
        public bool QUALEDORMedicalDetailsNHSNumberVisible { get; set; }
        public bool QUALEDORMedicalDetailsNHSNumberEditable { get; set; }
        public bool QUALEDORMedicalDetailsNHSNumberRequired { get; set; }

        public bool QUALEDORMedicalDetailsBloodGroupVisible { get; set; }
        public bool QUALEDORMedicalDetailsBloodGroupEditable { get; set; }
        public bool QUALEDORMedicalDetailsBloodGroupRequired { get; set; }

        public bool QUALEDORMedicalDetailsEmerConsentVisible { get; set; }
        public bool QUALEDORMedicalDetailsEmerConsentEditable { get; set; }
        public bool QUALEDORMedicalDetailsEmerConsentRequired { get; set; }

        public bool QUALEDORMedicalDetailsParamedSupportVisible { get; set; }
        public bool QUALEDORMedicalDetailsParamedSupportEditable { get; set; }
        public bool QUALEDORMedicalDetailsParamedSupportRequired { get; set; }

        public bool QUALEDORMedicalDetailsLinkedSurgForcesVisible { get; set; }
        public bool QUALEDORMedicalDetailsLinkedSurgForcesEditable { get; set; }
        public bool QUALEDORMedicalDetailsLinkedSurgForcesRequired { get; set; }

        public bool QUALEDORMedicalDetailsMedicalConditionsVisible { get; set; }
        public bool QUALEDORMedicalDetailsMedicalConditionsEditable { get; set; }
        public bool QUALEDORMedicalDetailsMedicalConditionsRequired { get; set; }

        public bool QUALEDORMedicalDetailsDisabilitiesVisible { get; set; }
        public bool QUALEDORMedicalDetailsDisabilitiesEditable { get; set; }
        public bool QUALEDORMedicalDetailsDisabilitiesRequired { get; set; }

        public bool QUALEDORStudentSENNeedsVisible { get; set; }

        public bool QUALEDORStudentSENPriorityVisible { get; set; }

        public bool QUALEDORStudentSENNeedTypeVisible { get; set; }

        public bool QUALEDORStudentSENStartDateVisible { get; set; }

        public bool QUALEDORStudentSENNeedsEndDateVisible { get; set; }

        public bool QUALEDORStudentSENNotesVisible { get; set; }

        public bool QUALEDORStudentSENProvisionsVisible { get; set; }

        public bool QUALEDORStudentSENProvisionStageVisible { get; set; }

        public bool QUALEDORStudentSENReviewDateVisible { get; set; }

        public bool QUALEDORStudentSENProvisionEndDateVisible { get; set; }

        /// <summary>
        /// Returns true when at least one of nine flags is set: the seven medical Visible flags,
        /// SEN needs or SEN provisions. The other SEN flags (priority, need type, dates, notes,
        /// provision stage, review date) are not consulted. If only those are set, the result is
        /// false.
        /// </summary>
        public bool HasAnyMedialDetailsField()
        {
            return QUALEDORMedicalDetailsNHSNumberVisible || QUALEDORMedicalDetailsBloodGroupVisible || QUALEDORMedicalDetailsEmerConsentVisible || QUALEDORMedicalDetailsParamedSupportVisible
                || QUALEDORMedicalDetailsLinkedSurgForcesVisible || QUALEDORMedicalDetailsMedicalConditionsVisible || QUALEDORMedicalDetailsDisabilitiesVisible || QUALEDORStudentSENNeedsVisible || QUALEDORStudentSENProvisionsVisible;
        }
    }

    /// <summary>
    /// Per-field Visible, Editable and Required flags for the student's personal details, read and
    /// changed by the form above.
    /// </summary>
    public class StudentProfileConfiguration
    {
        public bool QUALEDORStudentPersonalPreferredFirstNameVisible { get; set; }
        public bool QUALEDORStudentPersonalPreferredFirstNameEditable { get; set; }
        public bool QUALEDORStudentPersonalPreferredFirstNameRequired { get; set; }

        public bool QUALEDORStudentPersonalPreferredLastNameVisible { get; set; }
        public bool QUALEDORStudentPersonalPreferredLastNameEditable { get; set; }
        public bool QUALEDORStudentPersonalPreferredLastNameRequired { get; set; }

        public bool QUALEDORStudentPersonalFormerLastNameVisible { get; set; }
        public bool QUALEDORStudentPersonalFormerLastNameEditable { get; set; }
        public bool QUALEDORStudentPersonalFormerLastNameRequired { get; set; }

        public bool QUALEDORStudentPersonalBirthdateVisible { get; set; }
        public bool QUALEDORStudentPersonalBirthdateEditable { get; set; }
        public bool QUALEDORStudentPersonalBirthdateRequired { get; set; }

        public bool QUALEDORStudentPersonalGenderVisible { get; set; }
        public bool QUALEDORStudentPersonalGenderEditable { get; set; }
        public bool QUALEDORStudentPersonalGenderRequired { get; set; }

        public bool QUALEDORStudentPersonalCountryOfBirthVisible { get; set; }
        public bool QUALEDORStudentPersonalCountryOfBirthEditable { get; set; }
        public bool QUALEDORStudentPersonalCountryOfBirthRequired { get; set; }

        /// <summary>
        /// Date of arrival has Editable and Required flags but no Visible flag in this class. The
        /// form class has its own IsDateOfArrivalVisible property.
        /// </summary>
        public bool QUALEDORStudentPersonalDateOfArrivalEditable { get; set; }
        public bool QUALEDORStudentPersonalDateOfArrivalRequired { get; set; }

        public bool QUALEDORStudentPersonalReligiousAffiliationVisible { get; set; }
        public bool QUALEDORStudentPersonalReligiousAffiliationEditable { get; set; }
        public bool QUALEDORStudentPersonalReligiousAffiliationRequired { get; set; }

        public bool QUALEDORStudentPersonalEthinicityVisible { get; set; }
        public bool QUALEDORStudentPersonalEthinicityEditable { get; set; }
        public bool QUALEDORStudentPersonalEthinicityRequired { get; set; }

        public bool QUALEDORStudentPersonalRefugeeVisible { get; set; }
        public bool QUALEDORStudentPersonalRefugeeEditable { get; set; }
        public bool QUALEDORStudentPersonalRefugeeRequired { get; set; }

        public bool QUALEDORStudentPersonalTravellerVisible { get; set; }
        public bool QUALEDORStudentPersonalTravellerEditable { get; set; }
        public bool QUALEDORStudentPersonalTravellerRequired { get; set; }

        public bool QUALEDORStudentPersonalNationalityVisible { get; set; }
        public bool QUALEDORStudentPersonalNationalityEditable { get; set; }
        public bool QUALEDORStudentPersonalNationalityRequired { get; set; }

        public bool QUALEDORStudentPersonalServiceChildVisible { get; set; }
        public bool QUALEDORStudentPersonalServiceChildEditable { get; set; }
        public bool QUALEDORStudentPersonalServiceChildRequired { get; set; }
    }
}
