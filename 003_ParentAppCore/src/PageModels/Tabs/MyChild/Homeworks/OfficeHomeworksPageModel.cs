/*
 * Loads the homework assignment list for the homework page, newest first, and opens a detail page
 * for a chosen assignment. InitializeAsync takes the page title from the school's module
 * configuration and then awaits the data service for the assignments. The generated command passes
 * the chosen assignment to the detail route as a navigation parameter.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Homework;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Homeworks
{
    public partial class OfficeHomeworksPageModel : PageModelBase
    {
        // Fields

        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        private readonly IHomeworkDataServices _homeworkDataServices;

        private string _navigationTitle = string.Empty;
        /// <summary>
        /// Starts as an empty list so bindings have something to enumerate before InitializeAsync
        /// finishes.
        /// </summary>
        private IEnumerable<HomeworkAssignmentModel> _homeworkAssignmentModels = new List<HomeworkAssignmentModel>();

        // Properties

        public string NavigationTitle
        {
            get => _navigationTitle;
            set
            {
                if (string.Equals(_navigationTitle, value, StringComparison.Ordinal)) return;
                _navigationTitle = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<HomeworkAssignmentModel> HomeworkAssignmentModels
        {
            get => _homeworkAssignmentModels;
            set
            {
                if (Equals(_homeworkAssignmentModels, value)) return;
                _homeworkAssignmentModels = value;
                OnPropertyChanged();
            }
        }

        // Constructor

        public OfficeHomeworksPageModel(
            IPageService pageService,
            IAppEnvironment appEnvironment,
            IHomeworkDataServices homeworkDataServices)
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _homeworkDataServices = homeworkDataServices;
        }

        // Lifecycle

        public override async Task InitializeAsync()
        {
            // Get module title from environment configuration
            var homeworkModule = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("Homework"));
            // Falls back to the literal "Homework" when no module has exactly that name;
            // string.Equals here is ordinal and case-sensitive.
            NavigationTitle = homeworkModule != null ? homeworkModule.Title : "Homework";

            var result = await _homeworkDataServices.GetHomeworkAssignmentListAsync();
            // OrderByDescending is deferred, so the property holds a query that sorts again on
            // each enumeration. An assignment created later is listed above an earlier one.
            HomeworkAssignmentModels = result.Assignments.OrderByDescending(x => x.CreatedDateTime);
        }

        /// <summary>
        /// The toolkit generator builds NavigateHomeworkDetailsCommand from this method, which is
        /// why the class is declared partial.
        /// </summary>
        [RelayCommand]
        private async Task NavigateHomeworkDetailsAsync(HomeworkAssignmentModel homeworkAssignmentModel)
        {
            // The key is the type-name string "HomeworkAssignmentModel", so a receiving page reads
            // the assignment under that same key.
            var parameters = new Dictionary<string, object>
            {
                {nameof(HomeworkAssignmentModel), homeworkAssignmentModel}
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.OfficeHomeworkDetails}",
                parameters);
        }
    }
}
