/*
 * Configures one column of the behaviour event table: whether it is active, which field it shows,
 * its displayed heading and its position from the top.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System.Net.Http;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Behaviour
{
    public class EventTableConfigurationDTO
    {
        public bool Active { get; set; }
        public string FieldName { get; set; }
        public string DisplayedName { get; set; }
        public int PositionFromTop { get; set; }
    }
}
