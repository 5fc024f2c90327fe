namespace ParentApp.Core.Models.MyChild.ParentsEvening;

/// <summary>
/// A time a meeting can start at.
/// </summary>
public class PETimeSlot
{
    public PETimeSlot()
    {
    }

    public DateTime AppointmentDate { get; set; }
}
