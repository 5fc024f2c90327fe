namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A title for a contact's name, for example Mrs or Dr. Pickers show it by its ToString.
/// </summary>
public class PrefixDTO
{
    public int PrefixID { get; set; }
    public string PrefixDescription { get; set; }

    public override string ToString() => PrefixDescription;
}
