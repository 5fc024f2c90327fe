using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.Models.Environment;

/// <summary>
/// ./ParentApp.Core/Models/Environment/SignInContext.cs
/// </summary>
public class SignInContext
{
    /// <summary>
    /// Gets a value indicating whether profile selection is required.
    /// </summary>
    public bool IsProfileSelectionRequired { get; private set; }

    /// <summary>
    /// Gets the email associated with the sign-in context.
    /// </summary>
    public string Email { get; }

    /// <summary>
    /// Gets the password associated with the sign-in context.
    /// </summary>
    public BRANELORPassword Password { get; }

    /// <summary>
    /// Gets the available user contacts.
    /// </summary>
    public IEnumerable<QUALEDORUserDTO> AvailableContacts { get; }

    /// <summary>
    /// Gets the selected user.
    /// </summary>
    public QUALEDORUserDTO? SelectedUser { get; private set; }

    /// <summary>
    /// Represents a sign-in context containing credentials and user profile information.
    /// </summary>
    /// <param name="email">The email address associated with the sign-in context.</param>
    /// <param name="password">An instance of <see cref="BRANELORPassword"/> representing the password associated with the sign-in context.</param>
    /// <param name="availableContacts">An IEnumerable of <see cref="QUALEDORUserDTO"/> representing the available contacts in the sign-in context.</param>
    /// <param name="isProfileSelectionRequired">A boolean value indicating whether profile selection is required in the sign-in context.</param>
    public SignInContext(string email, BRANELORPassword password, IEnumerable<QUALEDORUserDTO> availableContacts, bool isProfileSelectionRequired)
    {
        Email = email;
        Password = password;
        AvailableContacts = availableContacts;
        // The caller sets IsProfileSelectionRequired; it is not worked out from how many contacts
        // are available.
        IsProfileSelectionRequired = isProfileSelectionRequired;
    }

    /// <summary>
    /// The selected user is not checked against AvailableContacts.
    /// </summary>
    public void SetSelectedUser(QUALEDORUserDTO userDTO)
    {
        SelectedUser = userDTO;
    }
}
