/*
 * Describes one behaviour action with its sorting order. Points is nullable, so an action may
 * carry no point value. BehaviourEventsCollection fills these from Table5.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System.Net.Http;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class BehaviourActionDTO
    {
        public int ActionID { get; set; }
        public string ActionName { get; set; }
        public string ActionDescription { get; set; }
        public int SortingOrder { get; set; }
        public int? Points { get; set; }

    }
}
