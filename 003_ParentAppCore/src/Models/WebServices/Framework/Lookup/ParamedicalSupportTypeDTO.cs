namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A kind of paramedical support. Pickers show it by its ToString.
/// </summary>
public class ParamedicalSupportTypeDTO
{
    public int ParamedicalSupportTypeID { get; set; }
    public string ParamedicalSupportTypeDescription { get; set; }

    public override string ToString() => ParamedicalSupportTypeDescription;
}
