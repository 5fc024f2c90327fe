namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// How a contact is related to the student, for example Mother. Pickers show it by its ToString.
/// </summary>
public class RelationTypeDTO
{
    public int RelationTypeID { get; set; }
    public string RelationTypeDescription { get; set; }

    public override string ToString() => RelationTypeDescription;
}
