/*
 * Request holding a school id, user name and invitation code, all as strings.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Authentication
{
    public class RedeemCodeRequestDTO
    {
        public string schoolid { get; set; }
        public string username { get; set; }
        public string invitationcode { get; set; }
    }
}
