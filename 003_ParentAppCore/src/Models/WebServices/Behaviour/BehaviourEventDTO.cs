/*
 * Records one behaviour event for a student and year, with its Adjustment value and subject and
 * event colours. EventMonth and EventYear sit as separate integers beside EventDate, and
 * EventRecordID identifies the event record.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using ParentApp.Core.Contracts.Environment;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class BehaviourEventDTO
    {
        public int Adjustment { get; set; }
        public int StudentID { get; set; }
        public int YearID { get; set; }
        public DateTime EventDate { get; set; }
        public int EventMonth { get; set; }
        public int EventYear { get; set; }
        public string EventType { get; set; }
        public string SubjectColour { get; set; }
        public string EventColour { get; set; }
        public int SubjectID { get; set; }
        public int EventRecordID { get; set; }
    }
}
