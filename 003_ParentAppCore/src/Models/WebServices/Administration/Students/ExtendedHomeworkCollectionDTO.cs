/*
 * Carries one row describing a homework collection, keyed by CollectionID and paired with an
 * integer Column1 value.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedHomeworkCollectionDTO
{
    public int CollectionID { get; set; }
    public string CollectionDescription { get; set; }
    public int Column1 { get; set; }
}
