/*
 * Holds positive and negative behaviour point totals across all time, plus an integer
 * ShowTotalPointsAllTime; BehaviourEventsCollection fills these from Table4.
 */
using Newtonsoft.Json;
using System.Net.Http;
using ParentApp.Core.Contracts.Environment;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class AllTimePointsDTO
    {
        public int ShowTotalPointsAllTime { get; set; }
        public int PositivePointsAllTime { get; set; }
        public int NegativePointsAllTime { get; set; }
    }
}
