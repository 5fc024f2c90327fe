namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A kind of telephone number, for example Mobile. Pickers show it by its ToString.
/// </summary>
public class TelephoneTypeDTO
{
    public int TelephoneTypeID { get; set; }
    public string TelephoneTypeDescription { get; set; }

    public override string ToString() => TelephoneTypeDescription;
}
