/*
 * Receives a student's special educational needs data from one JSON response. The result set keyed
 * "Table" becomes provisions and the one keyed "Table1" becomes needs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class StudentSEN
    {
        [JsonProperty("Table")]
        public IEnumerable<StudentProvisions> Provisions { get; set; }

        [JsonProperty("Table1")]
        public IEnumerable<StudentNeeds> Needs { get; set; }
    }

    /// <summary>
    /// One provision row; StudentID ties it back to a student.
    /// </summary>
    public class StudentProvisions
    {
        [JsonProperty("StudentID")]
        public int StudentID { get; set; }

        [JsonProperty("Provision")]
        public string Provision { get; set; }

        /// <summary>
        /// StartDate, EndDate and ReviewDate stay strings, so no date parsing happens during
        /// deserialisation.
        /// </summary>
        [JsonProperty("StartDate")]
        public string StartDate { get; set; }

        [JsonProperty("EndDate")]
        public string EndDate { get; set; }

        [JsonProperty("ReviewDate")]
        public string ReviewDate { get; set; }

    }

    /// <summary>
    /// One need row with its type, numeric priority, date range and free-text note; dates are again
    /// unparsed strings.
    /// </summary>
    public class StudentNeeds
    {
        [JsonProperty("StudentID")]
        public int StudentID { get; set; }

        [JsonProperty("TypeOfNeed")]
        public string TypeOfNeed { get; set; }

        [JsonProperty("Priority")]
        public int Priority { get; set; }

        [JsonProperty("StartDate")]
        public string StartDate { get; set; }

        [JsonProperty("EndDate")]
        public string EndDate { get; set; }

        [JsonProperty("NeedNote")]
        public string NeedNote { get; set; }
    }
}
