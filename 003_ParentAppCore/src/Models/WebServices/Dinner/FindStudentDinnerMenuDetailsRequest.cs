/*
 * Asks for a student's dinner menu details; either date may be left null.
 */
using System;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    public class FindStudentDinnerMenuDetailsRequest
    {
        public int StudentID { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
