/*
 * Pairs a user id with a recipient, both held as plain strings.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Authentication
{
    public class RedeemCodeDTO
    {
        public string userid { get; set; }
        public string recipient { get; set; }
    }
}
