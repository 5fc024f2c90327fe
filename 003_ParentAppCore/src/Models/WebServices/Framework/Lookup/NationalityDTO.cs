namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A nationality. Pickers show it by its ToString.
/// </summary>
public class NationalityDTO
{
    public string NationalityDescription { get; set; }

    public override string ToString() => NationalityDescription;
}
