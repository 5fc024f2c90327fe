/*
 * Names, by its id as text, the parents' evening appointment to delete.
 */
namespace ParentApp.Core.Models.WebServices.Diary
{
    public class PEDeleteTimeSlotRequestDTO
    {
        public string parentsEveningAppointmentID { get; set; }
    }
}
