/*
 * Request holding a school id, user id, password and email, all kept as lower-case string
 * properties.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Authentication
{
    public class RedeemAccountRequestDTO
    {
        public string schoolid { get; set; }
        public string userid { get; set; }
        public string password { get; set; }
        public string email { get; set; }
    }
}
