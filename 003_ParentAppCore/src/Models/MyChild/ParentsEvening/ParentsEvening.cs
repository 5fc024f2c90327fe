namespace ParentApp.Core.Models.MyChild.ParentsEvening;

/// <summary>
/// One parents' evening and the student's meetings at it. Changes to the meetings are kept here
/// until the manager saves them.
/// </summary>
public class ParentsEvening
{
    public ParentsEvening()
    {
    }

    public int ParentsEveningId { get; set; }
    public List<PEAppointment> Appointments { get; set; } = new List<PEAppointment>();
}
