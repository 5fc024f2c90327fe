namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A blood group. Pickers show it by its ToString.
/// </summary>
public class BloodGroupDTO
{
    public int BloodGroupID { get; set; }
    public string BloodGroupDescription { get; set; }

    public override string ToString() => BloodGroupDescription;
}
