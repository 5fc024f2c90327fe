/*
 * Loads the behaviour homework list for a page: it sets a navigation title from the school's
 * module configuration, fetches the list of years from the timetable service, and then requests
 * homework data for the first year returned. InitializeAsync must finish before Homeworks holds
 * any data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Homework;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Homeworks
{
    public class BehaviourHomeworksPageModel : PageModelBase
    {
        private readonly IAppEnvironment _appEnvironment;
        private readonly ITimetableDataServices _timetableDataServices;
        private readonly IHomeworkDataServices _homeworkDataServices;
        private string _navigationTitle;
        public string NavigationTitle
        {
            get => _navigationTitle;
            set => SetProperty(ref _navigationTitle, value);
        }

        private IEnumerable<GetBehaviourHomeworkResponseModel> _homeworks;

        public IEnumerable<GetBehaviourHomeworkResponseModel> Homeworks
        {
            get => _homeworks;
            set => SetProperty(ref _homeworks, value);
        }

        public BehaviourHomeworksPageModel(IAppEnvironment appEnvironment, ITimetableDataServices timetableDataServices, IHomeworkDataServices homeworkDataServices)
        {
            _appEnvironment = appEnvironment;
            _timetableDataServices = timetableDataServices;
            _homeworkDataServices = homeworkDataServices;
        }

        public override async Task InitializeAsync()
        {
            // The name match is an exact, case-sensitive comparison; when no module matches, the
            // title falls back to the literal text.
            var module = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("Homework"));
            NavigationTitle = module != null ? module.Title : "Homework";

            var (years, _) = await _timetableDataServices.GetYearsAsync();
            // First() takes whichever year the service lists first and throws if the list is
            // empty, so homework loading stops there.
            var currentYear = years.First();

            this.Homeworks = await _homeworkDataServices.GetHomeworkBehaviorDataAsync(currentYear.YearID);
        }
    }
}
