using ParentApp.Core.Models.WebServices.Framework.Lookup;

namespace ParentApp.Core.Models.DataCollection;

/// <summary>
/// The lists the contact form's pickers choose from. A contact's priority is a number; 0 means
/// none chosen.
/// </summary>
public class DataCollectionContactLookups
{
    public ICollection<PrefixDTO> Prefixes { get; set; }
    public ICollection<RelationTypeDTO> RelationTypes { get; set; }
    public ICollection<FormsOfWrittenContactDTO> FormsOfWrittenContacts { get; set; }
    public IEnumerable<string> ContactPriorities { get; } = ["1", "2", "3", "4", "5"];
}
