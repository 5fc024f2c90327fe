namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A kind of address, for example Home. Pickers show it by its ToString.
/// </summary>
public class AddressTypeDTO
{
    public int AddressTypeID { get; set; }
    public string AddressTypeDescription { get; set; }

    public override string ToString() => AddressTypeDescription;
}
