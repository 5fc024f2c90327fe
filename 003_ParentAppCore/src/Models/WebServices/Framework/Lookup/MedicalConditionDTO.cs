namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A medical condition. Pickers show it by its ToString.
/// </summary>
public class MedicalConditionDTO
{
    public int MedicalConditionID { get; set; }
    public string MedicalConditionDescription { get; set; }

    public override string ToString() => MedicalConditionDescription;
}
