/*
 * Lists the next step after a data-collection section; NavigateNextSection is zero.
 */
namespace ParentApp.Core.Models.DataCollection
{
    public enum DataCollectionNextAction
    {
        NavigateNextSection = 0,
        SaveAdditionalContact,
        SendFormToSchool
    }
}
