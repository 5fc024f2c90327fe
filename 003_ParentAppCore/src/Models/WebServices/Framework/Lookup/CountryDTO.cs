namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A country an address can be in. NationalityName is the country's code, "GBR" for the United Kingdom. Pickers show it by its ToString.
/// </summary>
public class CountryDTO
{
    public int NationalityID { get; set; }
    public string NationalityName { get; set; }
    public string NationalityDescription { get; set; }

    public override string ToString() => NationalityDescription;
}
