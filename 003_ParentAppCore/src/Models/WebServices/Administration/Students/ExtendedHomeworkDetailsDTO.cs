/*
 * Groups the three homework result sets returned together by one web service call: homeworks,
 * collections and resource files.
 */
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedHomeworkDetailsDTO
{
    /// <summary>
    /// The JSON keys Table, Table1 and Table2 pick each list by position, so swapping these names
    /// mixes up the lists.
    /// </summary>
    [JsonProperty("Table")]
    public ICollection<ExtendedHomeworkDTO> Homeworks { get; set; }
    [JsonProperty("Table1")]
    public ICollection<ExtendedHomeworkCollectionDTO> Collections { get; set; }
    [JsonProperty("Table2")]
    public ICollection<ExtendedHomeworkResourceDTO> Resources { get; set; }
}
