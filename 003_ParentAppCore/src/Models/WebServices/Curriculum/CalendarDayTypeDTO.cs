/*
 * Defines a day status's code, description and colours. The Hex properties prefix # to the stored
 * values, so a ColourCode of "FF0000" yields "#FF0000".
 */
namespace ParentApp.Core.Models.WebServices.Curriculum
{
    public class CalendarDayTypeDTO
    {
        public string ColourCode { get; set; }
        public string DayStatusDescription { get; set; }
        public string DayStatusCode { get; set; }
        public string TextColour { get; set; }

        public string DayStatusCodeHex { get => $"#{ColourCode}"; }
        public string TextColourCodeHex { get => $"#{TextColour}"; }
    }
}
