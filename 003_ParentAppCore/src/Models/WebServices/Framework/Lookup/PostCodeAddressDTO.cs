namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// An address found for a UK post code. Pickers show it by its ToString.
/// </summary>
public class PostCodeAddressDTO
{
    public int AddressID { get; set; }
    public string UPRN { get; set; }
    public string FlatNameNumber { get; set; }
    public string BuildingNameNumber { get; set; }
    public string Street { get; set; }
    public string Locality { get; set; }
    public string Town { get; set; }
    public string AdministrativeArea { get; set; }
    public string PostCode { get; set; }
    public string FormattedAddress { get; set; }

    public override string ToString() => FormattedAddress;
}
