namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// Whether the student's parent serves in the armed forces. Pickers show it by its ToString.
/// </summary>
public class ServiceChildrenInEducationDTO
{
    public string ServiceChildrenInEducationDescription { get; set; }

    public override string ToString() => ServiceChildrenInEducationDescription;
}
