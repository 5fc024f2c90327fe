/*
 * Groups the three quiz result sets returned together by one web service call: quizzes,
 * collections and resource files.
 */
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.Administration.Students;

public class ExtendedQuizDetailsDTO
{
    /// <summary>
    /// The JSON keys Table, Table1 and Table2 pick each list by position in the response.
    /// </summary>
    [JsonProperty("Table")]
    public ICollection<ExtendedQuizDTO> Quizzes { get; set; }
    [JsonProperty("Table1")]
    public ICollection<ExtendedQuizCollectionDTO> Collections { get; set; }
    [JsonProperty("Table2")]
    public ICollection<ExtendedQuizResourceDTO> Resources { get; set; }
}
