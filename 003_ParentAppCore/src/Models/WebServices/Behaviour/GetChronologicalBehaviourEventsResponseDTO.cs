/*
 * Wraps a list of chronological behaviour events with a separate TotalRecordCount; nothing here
 * ties that count to the list's length.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Extensions;
using System.Collections.Generic;
using System.Net.Http;

namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class GetChronologicalBehaviourEventsResponseDTO
    {
        public ICollection<GetChronologicalBehaviourEventsResponseModelDTO> StudentEventsList { get; set; }
        public int TotalRecordCount { get; set; }

    }
}
