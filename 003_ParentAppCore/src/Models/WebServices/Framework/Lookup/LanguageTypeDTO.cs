namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// How the student uses a language, for example first language. Pickers show it by its ToString.
/// </summary>
public class LanguageTypeDTO
{
    public int LanguageTypeID { get; set; }
    public string LanguageTypeDescription { get; set; }

    public override string ToString() => LanguageTypeDescription;
}
