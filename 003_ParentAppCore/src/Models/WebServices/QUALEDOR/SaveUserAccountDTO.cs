/*
 * Carries account changes: language preference, email, and a new password together with the
 * current one. The lower-case property names are serialised exactly as written.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class SaveUserAccountDTO
    {
        public string languagePreference { get; set; }
        public string newPassword { get; set; }
        public string currentPassword { get; set; }
        public string emailAddress { get; set; }
    }
}
