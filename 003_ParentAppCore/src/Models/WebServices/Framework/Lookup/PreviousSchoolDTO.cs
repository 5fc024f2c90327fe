namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A school the student may have attended before. Pickers show it by its ToString.
/// </summary>
public class PreviousSchoolDTO
{
    public int SchoolID { get; set; }
    public string SchoolName { get; set; }

    public override string ToString() => SchoolName;
}
