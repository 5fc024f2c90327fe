namespace ParentApp.Core.Models.WebServices.Framework.Lookup;

/// <summary>
/// A kind of email address, for example Work. Pickers show it by its ToString.
/// </summary>
public class EmailTypeDTO
{
    public int EmailTypeID { get; set; }
    public string EmailTypeDescription { get; set; }

    public override string ToString() => EmailTypeDescription;
}
