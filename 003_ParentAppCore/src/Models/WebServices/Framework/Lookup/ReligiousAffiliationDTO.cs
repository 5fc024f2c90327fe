namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A religion. Pickers show it by its ToString.
/// </summary>
public class ReligiousAffiliationDTO
{
    public string ReligiousAffiliationDescription { get; set; }

    public override string ToString() => ReligiousAffiliationDescription;
}
