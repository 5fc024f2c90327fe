/*
 * Records one attendance mark for a subject on a date, with the colours and sign used to draw it.
 * Month and year are kept as separate integers. SubjectID is nullable, so a mark need not belong
 * to a subject.
 */
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using ParentApp.Core.Contracts.Environment;
using System;
using System.Net.Http;
using AppFramework.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceSubjectMarkDTO
    {
        public int? SubjectID { get; set; }
        public DateTime AttendanceDate { get; set; }
        public string Colour { get; set; }
        public string MarkMeaning { get; set; }
        public int AttendanceMonth { get; set; }
        public int AttendanceYear { get; set; }
        public string TextColour { get; set; }
        public string MarkSign { get; set; }
    }
}
