namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A traveller or gypsy group. Pickers show it by its ToString.
/// </summary>
public class GypsyCodeDTO
{
    public string GypsyCodeDescription { get; set; }

    public override string ToString() => GypsyCodeDescription;
}
