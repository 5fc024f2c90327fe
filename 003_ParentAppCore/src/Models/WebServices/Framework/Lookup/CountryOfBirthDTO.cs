namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A country the student may have been born in. Pickers show it by its ToString.
/// </summary>
public class CountryOfBirthDTO
{
    public string NationalityDescription { get; set; }

    public override string ToString() => NationalityDescription;
}
