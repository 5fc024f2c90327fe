/*
 * Converts one attendance summary into five percentage rates (present, authorised absent,
 * unauthorised absent, not taken and late), each paired with a title and colours from the school
 * configuration. All the work happens in the constructor. It reads five configuration entries,
 * optionally folds late marks into the present count, divides each count by the total marks and
 * builds one AttendanceRate per category. The results are exposed as named properties and as two
 * lists, rates and brushes, kept in the same category order so index i in one matches index i in
 * the other.
 */
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Attendance;
using Microsoft.Maui.Controls;

namespace ParentApp.Core.Models.Attendance
{
    public class YearToDateAttendanceModel
    {
        private readonly ISchoolConfiguration _schoolConfiguration;
        public List<AttendanceRate> AttendanceRates { get; set; }

        public AttendanceRate PresentAttendance { get; set; }
        public AttendanceRate AuthorisedAbsentAttendance { get; set; }
        public AttendanceRate UnauthorisedAbsentAttendance { get; set; }
        public AttendanceRate NotTakenAttendance { get; set; }
        public AttendanceRate LateAttendance { get; set; }

        public IList<Brush> AttendanceColors { get; set; }

        public YearToDateAttendanceModel(AttendanceSummaryDTO attendanceSummary, ISchoolConfiguration schoolConfiguration)
        {
            _schoolConfiguration = schoolConfiguration;

            // Each entry is indexed positionally and needs at least three elements: element 0
            // becomes the title, element 1 the background colour and element 2 the font colour.
            // The colours are stored without a leading '#', which is added below.
            var presentAttendanceConfig = _schoolConfiguration.QUALEDORAttendanceModulePresentAttendance;
            var authorisedAbsentConfig = _schoolConfiguration.QUALEDORAttendanceModuleAuthorisedAbsentAttendance;
            var unauthorisedAbsentConfig = _schoolConfiguration.QUALEDORAttendanceModuleUnauthorisedAbsentAttendance;
            var notTakenAttendanceConfig = _schoolConfiguration.QUALEDORAttendanceModuleNotTakenAttendance;
            var lateAttendanceConfig = _schoolConfiguration.QUALEDORAttendanceModuleLateAttendance;

            var totalMarks = attendanceSummary.TotalMarks;
            var presentMarks = attendanceSummary.PresentMarks;
            var lateMarks = attendanceSummary.LateMarks;
            var absentMarks = attendanceSummary.AbsentMarks;
            var uAbsentMarks = attendanceSummary.UAbsentMarks;
            var notTakenMarks = attendanceSummary.NotTakenMarks;

            // When this flag is set, late marks are counted as present and the late rate becomes
            // zero. Example: 170 present, 5 late and 180 total gives present 175 * 100 / 180 ≈
            // 97.22 and late 0.
            if (_schoolConfiguration.IncludeLateIntoPresentFigure)
            {
                presentMarks += lateMarks;
                lateMarks = 0;
            }

            // Multiplying by 100d makes the arithmetic floating-point even for whole-number
            // counts, so 97 of 180 gives 53.888… rather than a truncated integer. A total of zero
            // yields NaN or infinity instead of throwing.
            var presentAttendanceRate = presentMarks * 100d / totalMarks;
            var unauthorisedAbsentAttendanceRate = uAbsentMarks * 100d / totalMarks;
            var authorisedAbsentAttendanceRate = absentMarks * 100d / totalMarks;
            var lateAttendanceRate = lateMarks * 100d / totalMarks;
            var notTakenAttendanceRate = notTakenMarks * 100d / totalMarks;

            // Only element 1, the background colour, is turned into a Color. MAUI converts each
            // Color implicitly to a solid brush when it is stored in the Brush list below.
            var presentColor = Microsoft.Maui.Graphics.Color.FromArgb("#" + presentAttendanceConfig[1]);
            var authorisedAbsentColor = Microsoft.Maui.Graphics.Color.FromArgb("#" + authorisedAbsentConfig[1]);
            var unauthorisedAbsentColor = Microsoft.Maui.Graphics.Color.FromArgb("#" + unauthorisedAbsentConfig[1]);
            var notTakenAttendanceColor = Microsoft.Maui.Graphics.Color.FromArgb("#" + notTakenAttendanceConfig[1]);
            var lateAttendanceColor = Microsoft.Maui.Graphics.Color.FromArgb("#" + lateAttendanceConfig[1]);


            PresentAttendance = new AttendanceRate(presentAttendanceConfig[0], presentAttendanceRate, "#" + presentAttendanceConfig[1], "#" + presentAttendanceConfig[2]);
            AuthorisedAbsentAttendance = new AttendanceRate(authorisedAbsentConfig[0], authorisedAbsentAttendanceRate, "#" + authorisedAbsentConfig[1], "#" + authorisedAbsentConfig[2]);
            UnauthorisedAbsentAttendance = new AttendanceRate(unauthorisedAbsentConfig[0], unauthorisedAbsentAttendanceRate, "#" + unauthorisedAbsentConfig[1], "#" + unauthorisedAbsentConfig[2]);
            NotTakenAttendance = new AttendanceRate(notTakenAttendanceConfig[0], notTakenAttendanceRate, "#" + notTakenAttendanceConfig[1], "#" + notTakenAttendanceConfig[2]);
            LateAttendance = new AttendanceRate(lateAttendanceConfig[0], lateAttendanceRate, "#" + lateAttendanceConfig[1], "#" + lateAttendanceConfig[2]);

            AttendanceRates = new List<AttendanceRate>()
            {
                PresentAttendance,
                AuthorisedAbsentAttendance,
                UnauthorisedAbsentAttendance,
                NotTakenAttendance,
                LateAttendance
            };

            // These are in the same order as AttendanceRates, so a view can pair each rate with
            // its brush by index.
            AttendanceColors = new List<Brush>()
            {
                presentColor,
                authorisedAbsentColor,
                unauthorisedAbsentColor,
                notTakenAttendanceColor,
                lateAttendanceColor
            };
        }
    }

    /// <summary>
    /// Immutable display value for one attendance category. Rate is a percentage of total marks,
    /// and both colours are '#'-prefixed hex strings.
    /// </summary>
    public class AttendanceRate
    {
        public string Title { get; }

        public double Rate { get; }

        public string BackgroundColor { get; }

        public string FontColor { get; }

        public AttendanceRate(string title, double rate, string backgroundColor, string fontColor)
        {
            Title = title;
            Rate = rate;
            BackgroundColor = backgroundColor;
            FontColor = fontColor;
        }
    }
}
