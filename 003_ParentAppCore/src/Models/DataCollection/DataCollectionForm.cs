/*
 * Holds one student or contact form and the parent's edits to its telephones, emails and
 * addresses. Person is the record being edited. The lookup lists (telephone, email and address
 * types, and countries) supply the type IDs and descriptions that are copied into each new entry.
 * Each add, update and delete method changes one of Person's collections directly, then sets that
 * collection's Visible flag on Person to true, so the section shows once it has been touched.
 * Subclasses set the flow between sections through the three abstract methods. Person and its
 * collections must be set before any edit method is called.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using ParentApp.Core.Models.WebServices.Framework.Lookup;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.Models.DataCollection;

/// <summary>
/// What the student and contact forms share: the person being edited, the school's extra fields
/// (UDFs), the lookup lists for telephones, emails and addresses, and the sections the form is
/// filled in through. New telephones, emails and addresses get ID 0, which marks them as waiting
/// for the school's approval.
/// </summary>
public abstract class DataCollectionForm : ObservableObject
{
    /// <summary>
    /// Each property below goes through SetProperty, which raises PropertyChanged only when the
    /// value actually differs. Assigning the same Person instance again therefore refreshes no
    /// bindings.
    /// </summary>
    private QUALEDORPersonDetails _person;
    public QUALEDORPersonDetails Person { get => _person; set => SetProperty(ref _person, value); }

    private ICollection<UserDefinedFieldDTO> _udfs;
    public ICollection<UserDefinedFieldDTO> UDFs { get => _udfs; set => SetProperty(ref _udfs, value); }

    private bool _isAdmission;
    public bool IsAdmission { get => _isAdmission; set => SetProperty(ref _isAdmission, value); }

    private bool _isContact;
    public bool IsContact { get => _isContact; set => SetProperty(ref _isContact, value); }

    private bool _isFormReadOnly;
    public bool IsFormReadOnly { get => _isFormReadOnly; set => SetProperty(ref _isFormReadOnly, value); }

    private bool _canAddAdditionalContacts;
    public bool CanAddAdditionalContacts { get => _canAddAdditionalContacts; set => SetProperty(ref _canAddAdditionalContacts, value); }

    private int _minimumNumberOfAdditionalContactsRequired;
    public int MinimumNumberOfAdditionalContactsRequired { get => _minimumNumberOfAdditionalContactsRequired; set => SetProperty(ref _minimumNumberOfAdditionalContactsRequired, value); }

    private ICollection<TelephoneTypeDTO> _telephoneTypes;
    public ICollection<TelephoneTypeDTO> TelephoneTypes { get => _telephoneTypes; set => SetProperty(ref _telephoneTypes, value); }

    private ICollection<EmailTypeDTO> _emailTypes;
    public ICollection<EmailTypeDTO> EmailTypes { get => _emailTypes; set => SetProperty(ref _emailTypes, value); }

    private ICollection<AddressTypeDTO> _addressTypes;
    public ICollection<AddressTypeDTO> AddressTypes { get => _addressTypes; set => SetProperty(ref _addressTypes, value); }

    private ICollection<CountryDTO> _countries;
    public ICollection<CountryDTO> Countries { get => _countries; set => SetProperty(ref _countries, value); }

    /// <summary>
    /// The section properties raise no PropertyChanged, so a view that is already bound will not
    /// see one being replaced.
    /// </summary>
    public List<DataCollectionSection> StudentSections { get; set; }
    public DataCollectionSection StudentFinalSection { get; set; }
    public List<DataCollectionSection> ContactSections { get; set; }
    public DataCollectionSection ContactFinalSection { get; set; }

    /// <summary>
    /// Given the section on screen, each subclass decides what the next button says, which action
    /// it takes and which section follows.
    /// </summary>
    public abstract string GetNextButtonTitle(DataCollectionSection currentSection);
    public abstract DataCollectionNextAction GetNextAction(DataCollectionSection currentSection);
    public abstract DataCollectionSection GetNextSection(DataCollectionSection currentSection);

    /// <summary>
    /// The number is stored exactly as typed, with no check. PersonID is left unset on the new
    /// entry, and telephoneType must not be null.
    /// </summary>
    public void AddTelephoneNumber(string number, TelephoneTypeDTO telephoneType)
    {
        Person.Telephones.Add(new TelephoneDetailsDTO
        {
            ID = 0,
            Telephone = new TelephoneDTO { Number = number },
            TelephoneTypeCategory = telephoneType.TelephoneTypeID,
            TelephoneTypeCategoryTitle = telephoneType.TelephoneTypeDescription
        });
        Person.TelephonesVisible = true;
    }

    /// <summary>
    /// Replaces the entry with a new one that keeps its ID, so a bound list shows the change.
    /// </summary>
    public void UpdateTelephoneNumber(TelephoneDetailsDTO telephoneDetails, string number, TelephoneTypeDTO telephoneType)
    {
        // Remove succeeds only if telephoneDetails is in the collection. If it is not, nothing is
        // removed but the replacement is still added, so the list grows by one. The replacement is
        // added rather than inserted at the old position, so in a list-backed collection the
        // edited number moves to the end. When the old entry has no Telephone, the new
        // TelephoneDTO gets ID 0.
        Person.Telephones.Remove(telephoneDetails);
        Person.Telephones.Add(new TelephoneDetailsDTO
        {
            ID = telephoneDetails.ID,
            PersonID = telephoneDetails.PersonID,
            Telephone = new TelephoneDTO { ID = telephoneDetails.Telephone?.ID ?? 0, Number = number },
            TelephoneTypeCategory = telephoneType.TelephoneTypeID,
            TelephoneTypeCategoryTitle = telephoneType.TelephoneTypeDescription
        });
        Person.TelephonesVisible = true;
    }

    public void DeleteTelephoneNumber(TelephoneDetailsDTO telephoneDetails)
    {
        Person.Telephones.Remove(telephoneDetails);
        Person.TelephonesVisible = true;
    }

    public void AddEmail(string address, EmailTypeDTO emailType)
    {
        Person.Emails.Add(new StudentEmailDTO
        {
            ID = 0,
            EmailType = emailType.EmailTypeID,
            EmailTypeDescription = emailType.EmailTypeDescription,
            Email = new WebServices.QUALEDOR.DataForms.Email { Address = address }
        });
        Person.EmailsVisible = true;
    }

    /// <summary>
    /// Replaces the entry with a new one that keeps its ID, so a bound list shows the change.
    /// </summary>
    public void UpdateEmail(StudentEmailDTO email, string address, EmailTypeDTO emailType)
    {
        // Only the entry's ID is carried over. The new Email object has no ID set, and no PersonID
        // is copied across.
        Person.Emails.Remove(email);
        Person.Emails.Add(new StudentEmailDTO
        {
            ID = email.ID,
            EmailType = emailType.EmailTypeID,
            EmailTypeDescription = emailType.EmailTypeDescription,
            Email = new WebServices.QUALEDOR.DataForms.Email { Address = address }
        });
        Person.EmailsVisible = true;
    }

    public void DeleteEmail(StudentEmailDTO email)
    {
        Person.Emails.Remove(email);
        Person.EmailsVisible = true;
    }

    /// <summary>
    /// Adds an address found by its UK post code; the country is the one coded "GBR".
    /// </summary>
    public void AddUKAddress(PostCodeAddressDTO postCodeAddress, AddressTypeDTO addressType)
    {
        // If Countries is null or has no entry for "GBR", the address's NationalityID becomes 0.
        var unitedKingdom = Countries?.FirstOrDefault(c => c.NationalityName == "GBR");
        // The outer entry gets ID 0, but the inner Address keeps the AddressID and UPRN from the
        // post code lookup. IsValidated is set here but not in AddAbroadAddress.
        Person.Addresses.Add(new StudentAddressDTO
        {
            ID = 0,
            AddressTypeID = addressType.AddressTypeID,
            AddressTypeDescription = addressType.AddressTypeDescription,
            Address = new AddressDTO
            {
                ID = postCodeAddress.AddressID,
                AddressTypeID = addressType.AddressTypeID,
                NationalityID = unitedKingdom?.NationalityID ?? 0,
                UPRN = postCodeAddress.UPRN,
                FlatNameNumber = postCodeAddress.FlatNameNumber,
                BuildingNameNumber = postCodeAddress.BuildingNameNumber,
                Street = postCodeAddress.Street,
                Locality = postCodeAddress.Locality,
                Town = postCodeAddress.Town,
                AdministrativeArea = postCodeAddress.AdministrativeArea,
                PostCode = postCodeAddress.PostCode,
                FormattedAddress = postCodeAddress.FormattedAddress,
                IsValidated = true
            }
        });
        Person.AddressesVisible = true;
    }

    /// <summary>
    /// Adds an address outside the UK from the lines the parent typed: building, street, town,
    /// locality and area, in that order.
    /// </summary>
    public void AddAbroadAddress(int nationalityId, string postCode, string addressLine1, string addressLine2, string addressLine3, string addressLine4, string addressLine5, AddressTypeDTO addressType)
    {
        // The lines keep the order they were typed in, with the post code last. Null and empty
        // lines are left out of FormattedAddress, but whitespace-only lines are kept. For example,
        // "12", null, "Rue X", "", "", "75001" gives "12, Rue X, 75001".
        var lines = new[] { addressLine1, addressLine2, addressLine3, addressLine4, addressLine5, postCode };
        Person.Addresses.Add(new StudentAddressDTO
        {
            ID = 0,
            AddressTypeID = addressType.AddressTypeID,
            AddressTypeDescription = addressType.AddressTypeDescription,
            Address = new AddressDTO
            {
                AddressTypeID = addressType.AddressTypeID,
                NationalityID = nationalityId,
                BuildingNameNumber = addressLine1,
                Street = addressLine2,
                Town = addressLine3,
                Locality = addressLine4,
                AdministrativeArea = addressLine5,
                PostCode = postCode,
                FormattedAddress = string.Join(", ", lines.Where(l => !string.IsNullOrEmpty(l)))
            }
        });
        Person.AddressesVisible = true;
    }

    /// <summary>
    /// An address that is not in the list leaves the list unchanged, but the section is still
    /// marked visible.
    /// </summary>
    public void DeleteAddress(StudentAddressDTO address)
    {
        Person.Addresses.Remove(address);
        Person.AddressesVisible = true;
    }
}
