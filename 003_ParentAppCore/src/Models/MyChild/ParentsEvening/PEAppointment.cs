namespace ParentApp.Core.Models.MyChild.ParentsEvening;

/// <summary>
/// A meeting with one teacher about one subject. AppointmentId is the saved booking's id, 0 when
/// nothing is saved; BookedTimeSlot is the slot chosen, saved or not.
/// </summary>
public class PEAppointment
{
    public PEAppointment()
    {
    }

    public int AppointmentId { get; set; }
    public int EmployeeId { get; set; }
    public int SubjectId { get; set; }
    public string Description { get; set; }
    public List<PETimeSlot> AvailableTimeSlots { get; set; } = new List<PETimeSlot>();
    public PETimeSlot BookedTimeSlot { get; set; }
}
