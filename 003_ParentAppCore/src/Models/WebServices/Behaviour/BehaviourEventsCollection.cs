/*
 * Maps a multi-table response onto named collections: JsonProperty binds Table, Table4 and Table5
 * to events, all-time points and actions. Table1 to Table3 keep their positional names and are
 * typed as plain objects, so their rows stay untyped.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using ParentApp.Core.Contracts.Environment;
using Microsoft.Extensions.DependencyInjection;

namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class BehaviourEventsCollection
    {
        [JsonProperty("Table")]
        public ICollection<BehaviourEventDTO> BehaviourEvents { get; set; }
        public ICollection<Object> Table1 { get; set; }
        public ICollection<Object> Table2 { get; set; }
        public ICollection<Object> Table3 { get; set; }
        [JsonProperty("Table4")]
        public ICollection<AllTimePointsDTO> AllTimePointsCollection { get; set; }
        [JsonProperty("Table5")]
        public ICollection<BehaviourActionDTO> BehaviourActions { get; set; }
    }
}
