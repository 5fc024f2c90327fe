/*
 * Pairs a mark meaning name with its colour string, the row shape held in
 * AttendanceDetailsDTO.Table3.
 */
using Newtonsoft.Json;
using System.Net.Http;
using ParentApp.Core.Contracts.Environment;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceMarkDTO
    {
        public string MarkMeaningName { get; set; }
        public string Colour { get; set; }
    }
}
