/*
 * Drives the exam result page. It receives one exam result and a page title through query
 * attributes, then turns the school configuration switches into visibility flags for the view. Six
 * switches map one-to-one onto field flags. The result 1, result 2 and mark grade fields roll up
 * into the grades frame, and the forecast, coursework and board fields roll up into the main
 * frame. When neither frame has anything to show, the no-data flag is raised instead. Each
 * property raises a change notification only when its value actually changes.
 */
using System.ComponentModel.DataAnnotations;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.DataServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Exams;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Exams
{
    public class ExamResultPageModel : PageModelBase
    {
        // Fields

        private readonly IAppEnvironment _appEnvironment;

        /// <summary>
        /// Holds whatever object the navigation query supplied; nothing here checks it for null.
        /// </summary>
        private ExamResultDTO _examResult;
        private bool _isCourseworkGradeVisible;
        private bool _isForecastGradeVisible;
        private bool _isResult1Visible;
        private bool _isResult2Visible;
        private bool _isMarkGradeVisible;
        private bool _isBoardVisible;
        private string _navigationTitle;
        private bool _isMainFrameVisible;
        private bool _isGradesFrameVisible;
        private bool _isNoDataVisible;

        // Properties

        public ExamResultDTO ExamResult
        {
            get => _examResult;
            set
            {
                // Unless ExamResultDTO overrides Equals, this compares references, so assigning a
                // new instance with identical content still notifies.
                if (Equals(_examResult, value)) return;
                _examResult = value;
                OnPropertyChanged();
            }
        }

        public bool IsCourseworkGradeVisible
        {
            get => _isCourseworkGradeVisible;
            set
            {
                if (_isCourseworkGradeVisible == value) return;
                _isCourseworkGradeVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsForecastGradeVisible
        {
            get => _isForecastGradeVisible;
            set
            {
                if (_isForecastGradeVisible == value) return;
                _isForecastGradeVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsResult1Visible
        {
            get => _isResult1Visible;
            set
            {
                if (_isResult1Visible == value) return;
                _isResult1Visible = value;
                OnPropertyChanged();
            }
        }

        public bool IsResult2Visible
        {
            get => _isResult2Visible;
            set
            {
                if (_isResult2Visible == value) return;
                _isResult2Visible = value;
                OnPropertyChanged();
            }
        }

        public bool IsMarkGradeVisible
        {
            get => _isMarkGradeVisible;
            set
            {
                if (_isMarkGradeVisible == value) return;
                _isMarkGradeVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsBoardVisible
        {
            get => _isBoardVisible;
            set
            {
                if (_isBoardVisible == value) return;
                _isBoardVisible = value;
                OnPropertyChanged();
            }
        }

        public string NavigationTitle
        {
            get => _navigationTitle;
            set
            {
                // The comparison is ordinal, so titles that differ only in case count as a change
                // and notify.
                if (string.Equals(_navigationTitle, value, StringComparison.Ordinal)) return;
                _navigationTitle = value;
                OnPropertyChanged();
            }
        }

        public bool IsMainFrameVisible
        {
            get => _isMainFrameVisible;
            set
            {
                if (_isMainFrameVisible == value) return;
                _isMainFrameVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsGradesFrameVisible
        {
            get => _isGradesFrameVisible;
            set
            {
                if (_isGradesFrameVisible == value) return;
                _isGradesFrameVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsNoDataVisible
        {
            get => _isNoDataVisible;
            set
            {
                if (_isNoDataVisible == value) return;
                _isNoDataVisible = value;
                OnPropertyChanged();
            }
        }

        // Constructors

        public ExamResultPageModel(IAppEnvironment appEnvironment)
        {
            _appEnvironment = appEnvironment;
        }

        // Lifecycle

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Both keys must be present: the dictionary indexer throws KeyNotFoundException for a
            // missing key. The casts throw InvalidCastException if the stored values are not an
            // ExamResultDTO and a string.
            ExamResult = (ExamResultDTO)query[nameof(ExamResult)];
            NavigationTitle = (string)query[nameof(NavigationTitle)];
        }

        public override Task InitializeAsync()
        {
            // The six field flags copy the school switches directly, so a disabled switch hides
            // that field whatever the exam result holds.
            IsCourseworkGradeVisible = _appEnvironment.SchoolConfiguration.QUALEDORExamResultsCourseworksEnabled ;
            IsForecastGradeVisible = _appEnvironment.SchoolConfiguration.QUALEDORExamResultsForecastsEnabled;
            IsResult1Visible = _appEnvironment.SchoolConfiguration.QUALEDORExamResultsResult1Enabled;
            IsResult2Visible = _appEnvironment.SchoolConfiguration.QUALEDORExamResultsResult2Enabled;
            IsMarkGradeVisible = _appEnvironment.SchoolConfiguration.QUALEDORExamResultsMarkGradeEnabled;
            IsBoardVisible = _appEnvironment.SchoolConfiguration.QUALEDORExamResultsBoardEnabled;

            // The frame flags are only ever set to true here. For example, with result 1 enabled
            // alone, the grades frame becomes visible and the main frame keeps its default of
            // false.
            if (IsResult1Visible || IsResult2Visible || IsMarkGradeVisible)
            {
                IsGradesFrameVisible = true;
            }

            if (IsForecastGradeVisible || IsCourseworkGradeVisible || IsBoardVisible)
            {
                IsMainFrameVisible = true;
            }

            // The no-data flag is assigned in both branches, so it always mirrors the two frames.
            // With all six switches off, both frames stay false and the no-data view shows; with
            // any one switch on, it is hidden.
            if(!IsGradesFrameVisible && !IsMainFrameVisible)
            {
                IsNoDataVisible = true;
            }
            else
            {
                IsNoDataVisible = false;
            }

            // All the work is synchronous, so an already completed task is returned rather than
            // making the method async.
            return Task.CompletedTask;
        }

    }
}
