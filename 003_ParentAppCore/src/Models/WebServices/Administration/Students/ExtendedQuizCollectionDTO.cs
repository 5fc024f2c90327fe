/*
 * Carries one row describing a quiz collection, with its ID, description and CollectionCount.
 */
namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedQuizCollectionDTO
{
    public int CollectionID { get; set; }
    public string CollectionDescription { get; set; }
    public int CollectionCount { get; set; }
}
