/*
 * Nests one lookup option of a user-defined field, made of an ID, display text and tooltip.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR;

public partial class UserDefinedFieldDTO
{
    public class LookupDataDTO
    {
        public int UserDefinedFieldOptionID { get; set; }
        public string UserDefinedFieldText { get; set; }
        public string UserDefinedFieldTooltip { get; set; }
        /// <summary>
        /// Returns the display text, so lists that call ToString show it.
        /// </summary>
        public override string ToString()
        {
            return UserDefinedFieldText;
        }
    }
}
