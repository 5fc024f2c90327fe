namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A language. Pickers show it by its ToString.
/// </summary>
public class LanguageDTO
{
    public int LanguageID { get; set; }
    public string LanguageName { get; set; }
    public string LanguageDescription { get; set; }

    public override string ToString() => LanguageDescription;
}
