namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A refugee or asylum seeker status. Pickers show it by its ToString.
/// </summary>
public class RefugeeAsylumSeekerDTO
{
    public string RefugeeAsylumSeekerTypeDescription { get; set; }

    public override string ToString() => RefugeeAsylumSeekerTypeDescription;
}
