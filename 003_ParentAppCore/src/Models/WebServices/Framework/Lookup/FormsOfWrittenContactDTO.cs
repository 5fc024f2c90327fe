namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// How a contact prefers to be written to, for example by email. Pickers show it by its ToString.
/// </summary>
public class FormsOfWrittenContactDTO
{
    public int FormsOfWrittenContactID { get; set; }
    public string FormsOfWrittenContactDescription { get; set; }

    public override string ToString() => FormsOfWrittenContactDescription;
}
