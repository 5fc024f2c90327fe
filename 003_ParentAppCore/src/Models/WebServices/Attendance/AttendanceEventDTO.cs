/*
 * Describes one attendance or detention entry and derives display text and colours from it. Title
 * and AttendanceDateStr format AttendanceDate as 24-hour time. IsDetention decides which rule
 * picks the colours. The chip colour getters look up school-configured arrays, one per attendance
 * category, on every read. For ordinary rows, MarkMeaning selects the category; for detention
 * rows, Detention.Attended selects it instead. Detention must therefore be set whenever Class
 * marks a detention, or the getters throw.
 */
using AppFramework.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Extensions;
using ParentApp.Core.Models.WebServices.Detentions;
using System;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceEventDTO
    {
        public int? SubjectID { get; set; }
        public string SubjectName { get; set; }
        public string SubjectColour { get; set; }
        public DateTime AttendanceDate { get; set; }
        public int Minute { get; set; }
        public int AttendanceMonth { get; set; }
        public int AttendanceYear { get; set; }
        public string Mark { get; set; } = "";
        public string PeriodName { get; set; } = "";
        public string Colour { get; set; } = "";
        /// <summary>
        /// Starts empty so the colour getters can call MarkMeaning.Equals on an instance where it
        /// was never assigned.
        /// </summary>
        public string MarkMeaning { get; set; } = "";
        public string TextColour { get; set; } = "";
        public string MarkSign { get; set; } = "";
        public string MarkDescription { get; set; } = "";
        public bool IsLineVisible { get; set; } = true;
        public bool HasAttendanceData { get; set; } = true;
        public string Class { get; set; }
        public string TeacherName { get; set; }
        /// <summary>
        /// Joins the period name with the time part of AttendanceDate, e.g. PeriodName "P1" at
        /// 14:30 gives "P1 (14:30)"; HH keeps the 24-hour form.
        /// </summary>
        public string Title => $"{PeriodName} ({AttendanceDate:HH:mm})";
        public string AttendanceDateStr => $"{AttendanceDate:HH:mm}";
        public bool IsAttendanceModuleEnabled { get; set; }
        /// <summary>
        /// Case-sensitive ordinal match on the whole Class string: "Detention" counts, while
        /// "detention" or "Detention 1" do not; a null or empty Class is never a detention.
        /// </summary>
        public bool IsDetention => !string.IsNullOrEmpty(Class) && Class.Equals("Detention");
        /// <summary>
        /// True only for a detention row whose module flag has been set on this instance; the flag
        /// defaults to false.
        /// </summary>
        public bool IsDetentionAttendanceAvailable => IsDetention && IsAttendanceModuleEnabled;
        public DetentionDTO Detention { get; set; }
        /// <summary>
        /// Uses two fixed hex colours, one for ordinary rows and one for detentions; unlike the
        /// chip colours, nothing here comes from the school configuration.
        /// </summary>
        public string BorderBackgroundColor 
        {
            get
            {
                if (!IsDetention)
                    return "#F3F4F6";
                else
                    return "#FFEDD5";
            }
        }
        public string ChipBackgroundColor
        {
            get
            {
                // Resolved through the static provider each time the getter runs;
                // GetRequiredService throws if IAppEnvironment is not registered.
                IAppEnvironment _appEnvironmentService = AppFramework.Core.Extensions.WelnelorServiceProvider.ServiceProvider.GetRequiredService<IAppEnvironment>();

                // Each category is indexed the same way: element 0 is the mark meaning compared
                // below, element 1 the background colour and element 2 the text colour, both
                // stored without the leading #.
                var presentMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModulePresentAttendance;
                var notTakenMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleNotTakenAttendance;
                var unauthorisedAbsentMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleUnauthorisedAbsentAttendance;
                var authorisedAbsentMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleAuthorisedAbsentAttendance;
                var lateMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleLateAttendance;
                var cancelledMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleCancelledAttendance;

                // Detentions ignore MarkMeaning. "Yes" maps to present, "No" to unauthorised
                // absent and "Cancelled" to cancelled, all matched exactly. Anything else,
                // including null, maps to not taken. Detention itself must not be null here.
                if (IsDetention)
                {
                    switch (Detention.Attended)
                    {
                        case "Yes":
                            return "#" + presentMachineAttendance[1];
                        case "No":
                            return "#" + unauthorisedAbsentMachineAttendance[1];
                        case "Cancelled":
                            return "#" + cancelledMachineAttendance[1];
                        default:
                            return "#" + notTakenMachineAttendance[1];
                    }
                }
                else
                {
                    // Categories are tested in this fixed order, so if two share the same meaning
                    // text the earlier one wins. A MarkMeaning matching none falls back to not
                    // taken; e.g. a value equal to the late entry's element 0 returns "#" plus
                    // that entry's element 1.
                    if (this.MarkMeaning.Equals(presentMachineAttendance[0]))
                        return "#" + presentMachineAttendance[1];
                    else if (this.MarkMeaning.Equals(notTakenMachineAttendance[0]))
                        return "#" + notTakenMachineAttendance[1];
                    else if (this.MarkMeaning.Equals(unauthorisedAbsentMachineAttendance[0]))
                        return "#" + unauthorisedAbsentMachineAttendance[1];
                    else if (this.MarkMeaning.Equals(authorisedAbsentMachineAttendance[0]))
                        return "#" + authorisedAbsentMachineAttendance[1];
                    else if (this.MarkMeaning.Equals(lateMachineAttendance[0]))
                        return "#" + lateMachineAttendance[1];
                    else if (this.MarkMeaning.Equals(cancelledMachineAttendance[0]))
                        return "#" + cancelledMachineAttendance[1];
                    else
                        return "#" + notTakenMachineAttendance[1];
                }
            }
        }
        /// <summary>
        /// Mirrors ChipBackgroundColor branch for branch but reads element 2, so a chip's text and
        /// background colours are taken from the same category.
        /// </summary>
        public string ChipTextColor
        {
            get
            {
                IAppEnvironment _appEnvironmentService = AppFramework.Core.Extensions.WelnelorServiceProvider.ServiceProvider.GetRequiredService<IAppEnvironment>();

                var presentMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModulePresentAttendance;
                var notTakenMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleNotTakenAttendance;
                var unauthorisedAbsentMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleUnauthorisedAbsentAttendance;
                var authorisedAbsentMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleAuthorisedAbsentAttendance;
                var lateMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleLateAttendance;
                var cancelledMachineAttendance = _appEnvironmentService.SchoolConfiguration.QUALEDORAttendanceModuleCancelledAttendance;

                if (IsDetention)
                {
                    switch (Detention.Attended)
                    {
                        case "Yes":
                            return "#" + presentMachineAttendance[2];
                        case "No":
                            return "#" + unauthorisedAbsentMachineAttendance[2];
                        case "Cancelled":
                            return "#" + cancelledMachineAttendance[2];
                        default:
                            return "#" + notTakenMachineAttendance[2];
                    }
                }
                else
                {
                    if (this.MarkMeaning.Equals(presentMachineAttendance[0]))
                        return "#" + presentMachineAttendance[2];
                    else if (this.MarkMeaning.Equals(notTakenMachineAttendance[0]))
                        return "#" + notTakenMachineAttendance[2];
                    else if (this.MarkMeaning.Equals(unauthorisedAbsentMachineAttendance[0]))
                        return "#" + unauthorisedAbsentMachineAttendance[2];
                    else if (this.MarkMeaning.Equals(authorisedAbsentMachineAttendance[0]))
                        return "#" + authorisedAbsentMachineAttendance[2];
                    else if (this.MarkMeaning.Equals(lateMachineAttendance[0]))
                        return "#" + lateMachineAttendance[2];
                    else if (this.MarkMeaning.Equals(cancelledMachineAttendance[0]))
                        return "#" + cancelledMachineAttendance[2];
                    else
                        return "#" + notTakenMachineAttendance[2];
                }
            }
        }
    }
}
