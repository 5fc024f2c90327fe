namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A disability. Pickers show it by its ToString.
/// </summary>
public class DisabilityDTO
{
    public int DisabilityID { get; set; }
    public string DisabilityDescription { get; set; }

    public override string ToString() => DisabilityDescription;
}
