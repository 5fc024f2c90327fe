/*
 * Shows one detention record to a parent, turning the raw record's fields into display text with a
 * placeholder wherever a field is null or empty. Navigation supplies the record and page title
 * through ApplyQueryAttributes, and setting Details re-announces every derived text property so
 * the bound view refreshes at once. InitializeAsync then refreshes the school configuration and
 * derives two flags from it: whether an enabled attendance page exists and whether the comment
 * column is switched on in the tooltip XML.
 */
using System.Linq;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models;
using System.Threading.Tasks;
using System.Xml;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Detentions
{
    public class DetentionDetailsPageModel : PageModelBase
    {
        readonly IAppEnvironment _appEnvironment;

        #region Observable Properties

        /// <summary>
        /// Starts with an empty record because every bound getter dereferences Details, which could
        /// otherwise be read before navigation supplies a record.
        /// </summary>
        private DetentionDetail details = new DetentionDetail();
        public DetentionDetail Details
        {
            get { return details; }
            set
            {
                // The static Equals uses DetentionDetail's own Equals, or reference equality if it
                // has none, so assigning the same record raises no notifications.
                if (Equals(details, value))
                    return;

                details = value;

                // The text properties below have no setters and no fields of their own, so each is
                // announced here by name; a new derived property must be added to this list or the
                // view will keep showing old text.
                OnPropertyChanged(nameof(Teacher));
                OnPropertyChanged(nameof(Date));
                OnPropertyChanged(nameof(Subject));
                OnPropertyChanged(nameof(Session));
                OnPropertyChanged(nameof(Room));
                OnPropertyChanged(nameof(Time));
                OnPropertyChanged(nameof(DetentionType));
                OnPropertyChanged(nameof(DetentionTrigger));
                OnPropertyChanged(nameof(Attended));
                OnPropertyChanged(nameof(Comment));
                OnPropertyChanged(nameof(Details));
            }
        }

        string _navigationTitle;
        public string NavigationTitle
        {
            get { return _navigationTitle; }
            set
            {
                if (string.Equals(_navigationTitle, value))
                    return;

                _navigationTitle = value;
                OnPropertyChanged();
            }
        }

        bool _isCommentVisible;
        public bool IsCommentVisible
        {
            get { return _isCommentVisible; }
            set
            {
                if (_isCommentVisible == value)
                    return;

                _isCommentVisible = value;
                OnPropertyChanged();
            }
        }

        bool _isAttendanceEnabled;
        public bool IsAttendanceEnabled
        {
            get { return _isAttendanceEnabled; }
            set
            {
                if (_isAttendanceEnabled == value)
                    return;

                _isAttendanceEnabled = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Bound Properties

        public string Teacher
        {
            // Null and empty both show the placeholder; DetentionType alone falls back to an empty
            // string instead of a message.
            get { return string.IsNullOrEmpty(Details.Teacher) ? "Not known" : Details.Teacher; }
        }
        public string Date
        {
            // Two-digit day, full month name in the current culture, four-digit year.
            get { return Details.Date.ToString("dd MMMM yyyy"); }
        }
        public string Subject
        {
            get { return string.IsNullOrEmpty(Details.Subject) ? "Not available" : Details.Subject; }
        }
        public string Session
        {
            get { return string.IsNullOrEmpty(Details.Session) ? "Not known" : Details.Session; }
        }
        public string Room
        {
            get { return string.IsNullOrEmpty(Details.Room) ? "Not known" : Details.Room; }
        }
        public string Time
        {
            get { return string.IsNullOrEmpty(Details.Time) ? "Not known" : Details.Time; }
        }
        public string DetentionType
        {
            get { return string.IsNullOrEmpty(Details.DetentionType) ? "" : Details.DetentionType; }
        }
        public string DetentionTrigger
        {
            get { return string.IsNullOrEmpty(Details.DetentionTrigger) ? "Not known" : Details.DetentionTrigger; }
        }
        public string Attended
        {
            get { return string.IsNullOrEmpty(Details.Attended) ? "Attendance not taken" : Details.Attended; }
        }
        public string Comment
        {
            get { return string.IsNullOrEmpty(Details.Comment) ? "No comment." : Details.Comment; }
        }
               
        #endregion
        
        #region Constructors

        public DetentionDetailsPageModel(IAppEnvironment appEnvironment)
        {
            _appEnvironment = appEnvironment;
        }

        public override void ApplyQueryAttributes(System.Collections.Generic.IDictionary<string, object> query)
        {
            var detentionDetail = query["detentionDetail"];
            // Both keys are read directly and cast, so the navigation that opens this page must
            // pass a DetentionDetail under "detentionDetail" and a string under "NavigationTitle".
            Details = (DetentionDetail) query["detentionDetail"];
            NavigationTitle = (string) query["NavigationTitle"];
        }

        public override async Task InitializeAsync()
        {
            // Refresh the school configuration so the tooltip XML field is up to date
            await this._appEnvironment.SchoolConfiguration.RefreshAsync();

            // Check attendance is available in QUALEDOR configuration
            var AttendanceModule = this._appEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => (m.Name != null) && m.Name.Equals("Attendance"));

            // A missing page and a disabled page both leave attendance off.
            this.IsAttendanceEnabled = ((AttendanceModule != null) && (AttendanceModule.Enabled));

            var QUALEDORModuleTooltipXMLDocument = new XmlDocument();
            // LoadXml throws on malformed XML, which stops this method before IsCommentVisible is
            // set, so it keeps its previous value.
            QUALEDORModuleTooltipXMLDocument.LoadXml(this._appEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTooltipInformation);

            bool ParsedValue;
            // If the attribute reads "true" or "True" the comment shows; a missing node gives
            // null, which TryParse rejects, and "yes" also fails, so both hide it.
            var ParseResult = bool.TryParse(QUALEDORModuleTooltipXMLDocument.SelectSingleNode("/Columns/Comment/Active/@value")?.Value, out ParsedValue);
            this.IsCommentVisible = ParseResult && ParsedValue;
        }
        #endregion
    }
}
