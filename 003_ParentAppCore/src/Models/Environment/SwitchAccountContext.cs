using ParentApp.Core.Models.WebServices.QUALEDOR;


namespace ParentApp.Core.Models.Environment;

public class SwitchAccountContext
{
    public List<SelectAccountModel> AccountModels { get; set; }

    public SelectAccountContactModel? SelectedContactModel { get; set; }

    public SwitchAccountContext(List<SelectAccountModel> selectAccountModels)
    {
        AccountModels = selectAccountModels;
    }

    public void SetSelectedProfile(SelectAccountContactModel selectAccountContactModel)
    {
        SelectedContactModel = selectAccountContactModel;
    }

}

/// <summary>
/// Model class to represent a QUALEDOR account in the select account page
/// 
/// /ParentApp.Core/Models/Environment/SelectAccountModel.cs
/// </summary>
public class SelectAccountModel
{
    public QUALEDORAccount Account { get; }
    public QUALEDORUserDTO UserDTO { get; set; }
    public string SelectedContactName { get; }

    public IEnumerable<SelectAccountContactModel> LinkedContacts { get; }

    /// <summary>
    /// Gets the grouped linked contacts based on school Id and school name.
    /// </summary>
    public List<GroupedLinkedContacts> GroupedLinkedContacts { get; }

    /// <summary>
    /// Gets a value indicating whether it is the selected account or not.
    /// </summary>
    public bool IsSelectedAccount { get; }

    /// <summary>
    /// Builds the per-school groups once; contacts added to linkedContacts later are not regrouped.
    /// </summary>
    public SelectAccountModel(QUALEDORAccount account, string selectedContactName, IEnumerable<SelectAccountContactModel> linkedContacts)
    {
        Account = account;
        SelectedContactName = selectedContactName;
        LinkedContacts = linkedContacts;

        // The account counts as selected if any of its contacts is selected; if several are, the
        // first one is enough.
        var selectedContact = linkedContacts.FirstOrDefault(i => i.IsSelected);

        IsSelectedAccount = selectedContact != null;

        // Group contacts by SchoolId, keeping their original order inside each school.
        Dictionary<string, List<SelectAccountContactModel>> groupedContacts = new();

        foreach (var contact in linkedContacts)
        {
            if (groupedContacts.ContainsKey(contact.SchoolId))
            {
                groupedContacts[contact.SchoolId].Add(contact);

            }
            else
            {
                var linkedContacts2 = new List<SelectAccountContactModel>();
                linkedContacts2.Add(contact);

                groupedContacts[contact.SchoolId] = linkedContacts2;
            }

        }

        GroupedLinkedContacts = new List<GroupedLinkedContacts>();

        // Groups come out in the dictionary's enumeration order, which follows first appearance
        // while nothing is removed.
        foreach (var contact in groupedContacts)
        {
            string schoolId = contact.Key;
            List<SelectAccountContactModel> contactDTOs = contact.Value;

            // The first contact of each school gets no separator, so a line is drawn only between
            // contacts of the same school.
            contactDTOs.First().HasSeparator = false;


            // The group's school name is taken from its first contact; other contacts' names are
            // not checked.
            GroupedLinkedContacts.Add(new GroupedLinkedContacts
                (
                  schoolId,
                  contactDTOs.First().SchoolName,
                       contactDTOs
                )
            );
        }
    }
}

/// <summary>
/// One school header and the contacts listed under it on the account selection page.
/// </summary>
public class GroupedLinkedContacts
{
    public string SchoolId { get; }

    public string SchoolName { get; }

    public IEnumerable<SelectAccountContactModel> LinkedContacts { get; }

    public GroupedLinkedContacts(string schoolId, string schoolName, IEnumerable<SelectAccountContactModel> linkedContacts)
    {
        SchoolId = schoolId;
        SchoolName = schoolName;
        LinkedContacts = linkedContacts;
    }
}

/// <summary>
/// Model class to represent a contact in the select account page. 
/// The account with the school is known as a "contact".
/// 
/// ./ParentApp.Core/Models/Environment/SelectAccountContactModel.cs
/// </summary>
public class SelectAccountContactModel
{
    /// <summary>
    /// Gets or sets the account of the contact.
    /// </summary>
    public QUALEDORAccount Account { get; set; }

    /// <summary>
    /// Gets the user data transfer object (DTO) representing the selected account.
    /// </summary>
    public QUALEDORUserDTO UserDTO { get; }

    /// <summary>
    /// Gets the school id of the school that the account is registered at.
    /// </summary>
    public string SchoolId { get; }

    /// <summary>
    /// Gets the school name of the school that the account is registered at.
    /// </summary>
    public string SchoolName { get; }

    /// <summary>
    /// Gets the contact photo.
    /// </summary>
    public byte[] ContactPhoto { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this contact is selected or not. This typically
    /// indicates if the contact is the active profile.
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// Gets or sets the student identifier for the first student.
    /// </summary>
    public int FirstStudentId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a separator is shown for this contact.
    /// </summary>
    public bool HasSeparator { get; set; } = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectAccountContactModel"/> class.
    /// </summary>
    /// <param name="account">The account of the contact.</param>
    /// <param name="userDTO">The UserDTO of the contact.</param>
    /// <param name="firstStudentId">The first students id.</param>
    /// <param name="schoolId">The school id.</param>
    /// <param name="schoolName">The school name.</param>
    /// <param name="contactPhoto">The contact photo in bytes.</param>
    public SelectAccountContactModel(QUALEDORAccount account, QUALEDORUserDTO userDTO, int firstStudentId, string schoolId, string schoolName, byte[] contactPhoto, bool isSelected)
    {
        Account = account;
        UserDTO = userDTO;
        FirstStudentId = firstStudentId;
        SchoolId = schoolId;
        SchoolName = schoolName;
        ContactPhoto = contactPhoto;
        // HasSeparator keeps its default of true until SelectAccountModel clears it for the first
        // contact of each school.
        IsSelected = isSelected;
    }
}
