namespace ParentApp.Core.Models.Environment;

/// <summary>
/// ./ParentApp.Core/Models/Environment/BRANELORPassword.cs
/// </summary>
public class BRANELORPassword
{
    /// <summary>
    /// Gets passwords raw value.
    /// </summary>
    public string Value { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the password has been encrypted or not.
    /// If the password was loaded from Token then <b>IsPasswordHashed = false</b> (password is not hashed),
    /// if loaded from Storage <b>IsPasswordHashed = true</b> (password is hashed).
    /// </summary>
    public bool IsPasswordHashed { get; private set; }

    /// <summary>
    /// Represents an BRANELOR password.
    /// </summary>
    /// <param name="value">Password raw value.</param>
    /// <param name="isPasswordHashed">Is password hashed?</param>
    public BRANELORPassword(string value, bool isPasswordHashed)
    {
        Value = value;
        IsPasswordHashed = isPasswordHashed;
    }

    /// <summary>
    /// Replace the value and the hashed flag together, so the flag always describes the current
    /// value.
    /// </summary>
    public void UpdatePassword(string password, bool isPasswordHashed)
    {
        Value = password;
        IsPasswordHashed = isPasswordHashed;
    }
}
