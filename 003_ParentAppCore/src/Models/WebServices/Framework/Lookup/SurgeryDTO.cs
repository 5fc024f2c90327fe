namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A surgery of the armed forces' medical services. Pickers show it by its ToString.
/// </summary>
public class SurgeryDTO
{
    public int SurgeryID { get; set; }
    public string SurgeryDescription { get; set; }

    public override string ToString() => SurgeryDescription;
}
