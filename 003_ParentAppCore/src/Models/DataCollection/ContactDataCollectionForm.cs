/*
 * Adds a sub-mode to a data collection form for entering extra contacts.
 * StartAddingAdditionalContact or StartUpdatingAdditionalContact stashes the current Person, puts
 * a blank or existing person record in its place and sets IsOtherContact. SaveAdditionalContact or
 * CancelAddingAdditionalContact then restores the stashed Person and clears the mode. While the
 * mode is on, the navigation overrides treat the second-to-last entry of ContactSections as the
 * last step and skip OtherDetails; outside it, ContactFinalSection leads to sending the form to
 * the school.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.Models.DataCollection;

public class ContactDataCollectionForm : DataCollectionForm
{
    // Any other configurations or business logic rules specific to this form.
    private DataCollectionContactConfiguration configuration;
    /// <summary>
    /// The setters here use static Equals, so assigning the same reference or an equal value raises
    /// no change notification.
    /// </summary>
    public DataCollectionContactConfiguration Configuration
    {
        get => configuration;
        set
        {
            if (Equals(configuration, value))
            {
                return;
            }
            configuration = value;
            OnPropertyChanged(nameof(Configuration));
        }
    }

    // Any specific lookups attached to this form e.g. relation types.
    private DataCollectionContactLookups lookups;
    public DataCollectionContactLookups Lookups
    {
        get => lookups;
        set
        {
            if (Equals(lookups, value))
            {
                return;
            }
            lookups = value;
            OnPropertyChanged(nameof(Lookups));
        }
    }

    // The other contacts to use when asking for a new additional contact
    private ObservableCollection<OtherContact> otherContacts;
    public ObservableCollection<OtherContact> OtherContacts
    {
        get => otherContacts;
        set
        {
            if (Equals(otherContacts, value))
            {
                return;
            }
            otherContacts = value;
            OnPropertyChanged(nameof(OtherContacts));
        }
    }

    private bool isOtherContact;
    public bool IsOtherContact
    {
        get => isOtherContact;
        set
        {
            if (isOtherContact == value) return;
            isOtherContact = value;
            OnPropertyChanged(nameof(IsOtherContact));
        }
    }

    /// <summary>
    /// Holds the main contact's Person while an extra contact is being edited. One of the Start
    /// methods must run before Save or Cancel, because those copy this field back into Person.
    /// </summary>
    private QUALEDORPersonDetails _tempPersonDetails;
    /// <summary>
    /// A null value means saving appends a new entry to OtherContacts; a non-null value means
    /// saving refreshes that existing entry.
    /// </summary>
    private OtherContact _otherContact;

    public void StartAddingAdditionalContact()
    {
        IsOtherContact = true;
        _otherContact = null;
        _tempPersonDetails = Person;
        // The new record gets empty address, email and telephone collections, so later code that
        // adds to them finds collections rather than null.
        Person = new QUALEDORPersonDetails();
        Person.Person = new PersonDTO();
        Person.Addresses = new ObservableCollection<StudentAddressDTO>();
        Person.Emails = new ObservableCollection<StudentEmailDTO>();
        Person.Telephones = new ObservableCollection<TelephoneDetailsDTO>();
    }

    public void StartUpdatingAdditionalContact(OtherContact otherContact)
    {
        IsOtherContact = true;
        _otherContact = otherContact;
        _tempPersonDetails = Person;
        // Person becomes the same object as otherContact.Person, so edits go straight into that
        // contact's record. Cancelling only switches Person back and does not undo those edits.
        Person = otherContact.Person;
    }

    public void CancelAddingAdditionalContact()
    {
        _otherContact = null;
        IsOtherContact = false;
        Person = _tempPersonDetails;
    }

    /// <summary>
    /// First throws if no relation type matches Person.StudentRelationTypeId; the throw comes
    /// before any state changes, so the mode stays active. The display name joins first and last
    /// name with a space, so "Ann" and "Lee" give "Ann Lee".
    /// </summary>
    public void SaveAdditionalContact()
    {
        // Select the relation type
        var relationType = Lookups.RelationTypes.First(r => r.RelationTypeID == Person.StudentRelationTypeId);
        if (_otherContact == null)
        {
            OtherContacts.Add(new OtherContact
            {
                OtherContactDTO = new OtherContactDTO
                {
                    LegalFullName = Person.Person.FirstName + " " + Person.Person.LastName,
                    RelationTypeDescription = relationType.RelationTypeDescription
                },
                Person = Person,
                IsNewContact = true
            });
        }
        else
        {
            // Only the display fields need refreshing here, because the person data was already
            // edited in place.
            _otherContact.OtherContactDTO.LegalFullName = Person.Person.FirstName + " " + Person.Person.LastName;
            _otherContact.OtherContactDTO.RelationTypeDescription = relationType.RelationTypeDescription;
        }


        // Restoring must come last, since the lines above still read the extra contact's Person.
        _otherContact = null;
        // Switch back to edit mode
        IsOtherContact = false;
        Person = _tempPersonDetails;
    }

    /// <summary>
    /// Follows the same branches as GetNextAction, so the title matches the action taken. For
    /// sections [A, B, C, Final], other-contact mode shows "Save Contact" on C and never reaches
    /// Final.
    /// </summary>
    public override string GetNextButtonTitle(DataCollectionSection currentSection)
    {
        if (IsOtherContact)
        {
            // We are currently entering an additional contact
            if (currentSection != ContactSections[^2])
                return "Next";
            return "Save Contact";
        }

        if (currentSection == ContactFinalSection)
        {
            if (IsFormReadOnly)
                return "Done";
            return "Send to School";
        }

        return "Next";
    }

    public override DataCollectionNextAction GetNextAction(DataCollectionSection currentSection)
    {
        if (IsOtherContact)
        {
            if (currentSection != ContactSections[^2])
                return DataCollectionNextAction.NavigateNextSection;
            return DataCollectionNextAction.SaveAdditionalContact;
        }

        if (currentSection == ContactFinalSection)
            return DataCollectionNextAction.SendFormToSchool;
        return DataCollectionNextAction.NavigateNextSection;
    }

    public override DataCollectionSection GetNextSection(DataCollectionSection currentSection)
    {
        // Indexing past the end of ContactSections throws, so this expects currentSection not to
        // be the last entry.
        var index = ContactSections.IndexOf(currentSection) + 1;
        var section = ContactSections[index];

        // When adding other contacts we need to skip the Other Details section
        if (IsOtherContact && section == DataCollectionSection.OtherDetails)
            section = ContactSections[index + 1];

        return section;
    }

    /// <summary>
    /// Turns off each listed editable flag on Configuration. It throws if Configuration has not
    /// been set.
    /// </summary>
    public void SetFormAsReadOnly()
    {
        Configuration.QUALEDORContactDetailsHomeEditable = false;
        Configuration.QUALEDORContactDetailsTelephoneEditable = false;
        Configuration.QUALEDORContactDetailsEmailEditable = false;
        Configuration.QUALEDORContactDetailsTitleEditable = false;
        Configuration.QUALEDORContactDetailsHonoursEditable = false;
        Configuration.QUALEDORContactDetailsSalutationEditable = false;
        Configuration.QUALEDORContactDetailsRelationshipEditable = false;
        Configuration.QUALEDORContactDetailsPriorityEditable = false;
        Configuration.QUALEDORContactDetailsPreferredConsentEditable = false;
        Configuration.QUALEDORContactDetailsMemberArmedForcesEditable = false;
    }
}

public abstract class DataCollectionConfiguration
{
    public DataCollectionConfiguration(ISchoolConfiguration configurations, bool isAdmission)
    {
    }
}
