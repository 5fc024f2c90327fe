namespace ParentApp.Core.Models.MyChild.ParentsEvening;

/// <summary>
/// This class has no members yet, so the only thing it can be given is a default instance.
/// </summary>
public class PETimeSlot
{
    public PETimeSlot()
    {
    }
}
