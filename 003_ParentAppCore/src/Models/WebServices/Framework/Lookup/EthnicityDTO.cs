namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// An ethnicity. Pickers show it by its ToString.
/// </summary>
public class EthnicityDTO
{
    public string EthnicityDescription { get; set; }

    public override string ToString() => EthnicityDescription;
}
