/*
 * Bindable model for one person's details on a data form: the person record, the student's
 * additional details, relation and contact identifiers, flags, and four contact-detail
 * collections, each paired with its own visibility flag. Every setter compares the incoming value
 * with the backing field, returns early when they are equal, and otherwise stores the value and
 * then raises PropertyChanged through OnPropertyChanged with the property's name. Nothing here
 * derives one property from another, so a visibility flag is not updated when its collection
 * changes. Until assigned, ints are 0, flags are false, and the DTOs and collections are null.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
public class QUALEDORPersonDetails : INotifyPropertyChanged
{
    #region Constructors
    public QUALEDORPersonDetails()
    {
    }
    #endregion
    #region Properties
    private PersonDTO person;
    public PersonDTO Person
    {
        get
        {
            return person;
        }
        set
        {
            // object.Equals returns true when both are null or the same reference, and otherwise
            // uses the DTO's own Equals, so a value that compares equal is dropped without
            // replacing the stored instance.
            if (object.Equals(person, value))
            {
                return;
            }
            // The field is stored before the event is raised, so a handler that reads Person back
            // sees the new value.
            person = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Person)));
        }
    }
    private StudentAdditionalDetailsDTO studentAdditionalDetails;
    public StudentAdditionalDetailsDTO StudentAdditionalDetails
    {
        get
        {
            return studentAdditionalDetails;
        }
        set
        {
            if (object.Equals(studentAdditionalDetails, value))
            {
                return;
            }
            studentAdditionalDetails = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(StudentAdditionalDetails)));
        }
    }
    private int studentRelationTypeId;
    public int StudentRelationTypeId
    {
        get
        {
            return studentRelationTypeId;
        }
        set
        {
            if (studentRelationTypeId == value)
            {
                return;
            }
            // Only a real change notifies: setting 3 over 3 returns early, while setting 4 over 3
            // stores 4 and raises the event once.
            studentRelationTypeId = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(StudentRelationTypeId)));
        }
    }
    private int contactPriority;
    public int ContactPriority
    {
        get
        {
            return contactPriority;
        }
        set
        {
            if (contactPriority == value)
            {
                return;
            }
            contactPriority = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ContactPriority)));
        }
    }
    private bool isSourceAdmissionForm;
    public bool IsSourceAdmissionForm
    {
        get
        {
            return isSourceAdmissionForm;
        }
        set
        {
            if (isSourceAdmissionForm == value)
            {
                return;
            }
            isSourceAdmissionForm = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSourceAdmissionForm)));
        }
    }
    private bool isOtherContact;
    public bool IsOtherContact
    {
        get
        {
            return isOtherContact;
        }
        set
        {
            if (isOtherContact == value)
            {
                return;
            }
            isOtherContact = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsOtherContact)));
        }
    }
    private int studentId;
    public int StudentId
    {
        get
        {
            return studentId;
        }
        set
        {
            if (studentId == value)
            {
                return;
            }
            studentId = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(StudentId)));
        }
    }
    private int studentContactId;
    /// <summary>
    /// The event reports the name "StudentContactID", with that capitalisation, so bindings must
    /// use it even though the field is spelled studentContactId.
    /// </summary>
    public int StudentContactID
    {
        get
        {
            return studentContactId;
        }
        set
        {
            if (studentContactId == value)
            {
                return;
            }
            studentContactId = value;
            // nameof keeps the event's name in step with the property if the property is renamed.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(StudentContactID)));
        }
    }
    private bool memberOfArmedForces;
    public bool MemberOfArmedForces
    {
        get
        {
            return memberOfArmedForces;
        }
        set
        {
            if (memberOfArmedForces == value)
            {
                return;
            }
            memberOfArmedForces = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MemberOfArmedForces)));
        }
    }
    private ObservableCollection<StudentLanguageDTO> languages;
    public ObservableCollection<StudentLanguageDTO> Languages
    {
        get
        {
            return languages;
        }
        set
        {
            // ObservableCollection does not override Equals, so this is a reference check:
            // assigning a different collection with the same items still raises, while adding to
            // or removing from the current collection raises nothing here, only the collection's
            // own CollectionChanged.
            if (object.Equals(languages, value))
            {
                return;
            }
            languages = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Languages)));
        }
    }
    /// <summary>
    /// Set on its own by callers; it is not tied to whether Languages is null or empty.
    /// </summary>
    private bool languagesVisible;
    public bool LanguagesVisible
    {
        get
        {
            return languagesVisible;
        }
        set
        {
            if (languagesVisible == value)
            {
                return;
            }
            languagesVisible = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(LanguagesVisible)));
        }
    }
    private ObservableCollection<TelephoneDetailsDTO> telephones;
    public ObservableCollection<TelephoneDetailsDTO> Telephones
    {
        get
        {
            return telephones;
        }
        set
        {
            // Same reference check as Languages: only replacing the collection instance notifies
            // through this class.
            if (object.Equals(telephones, value))
            {
                return;
            }
            telephones = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Telephones)));
        }
    }
    private bool telephonesVisible;
    public bool TelephonesVisible
    {
        get
        {
            return telephonesVisible;
        }
        set
        {
            if (telephonesVisible == value)
            {
                return;
            }
            telephonesVisible = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(TelephonesVisible)));
        }
    }
    private ObservableCollection<StudentEmailDTO> emails;
    public ObservableCollection<StudentEmailDTO> Emails
    {
        get
        {
            return emails;
        }
        set
        {
            // Assigning null over a non-null collection counts as a change and notifies; assigning
            // null over null does not.
            if (object.Equals(emails, value))
            {
                return;
            }
            emails = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Emails)));
        }
    }
    private bool emailsVisible;
    public bool EmailsVisible
    {
        get
        {
            return emailsVisible;
        }
        set
        {
            if (emailsVisible == value)
            {
                return;
            }
            emailsVisible = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(EmailsVisible)));
        }
    }
    private ObservableCollection<StudentAddressDTO> addresses;
    public ObservableCollection<StudentAddressDTO> Addresses
    {
        get
        {
            return addresses;
        }
        set
        {
            if (object.Equals(addresses, value))
            {
                return;
            }
            addresses = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Addresses)));
        }
    }
    /// <summary>
    /// Like the other visibility flags, it changes only when a caller assigns it.
    /// </summary>
    private bool addressesVisible;
    public bool AddressesVisible
    {
        get
        {
            return addressesVisible;
        }
        set
        {
            if (addressesVisible == value)
            {
                return;
            }
            addressesVisible = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(AddressesVisible)));
        }
    }
    #endregion
    #region Events
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
    #region Protected Methods
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        // With no subscribers the null-conditional call does nothing, so setters are safe to use
        // before any binding attaches.
        PropertyChanged?.Invoke(this, eventArgs);
    }
    #endregion
}
