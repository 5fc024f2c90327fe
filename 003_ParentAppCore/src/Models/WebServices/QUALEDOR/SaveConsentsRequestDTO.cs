/*
 * Carries a user's consent changes for one contact, sending the granted and the revoked consent
 * types as two separate strings.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class SaveConsentsRequestDTO
    {
        public int userID { get; set; }
        public int ContactID { get; set; }
        public string GrantedParentalConsentTypes { get; set; }
        public string RevokedParentalConsentTypes { get; set; }
    }
}
