/*
 * Shows one row per student on report and opens a details page for a tapped row. InitializeAsync
 * sets the title, loads every on-report entry once, keeps that full list, and exposes a
 * deduplicated view. The navigation command then filters the full list again instead of calling
 * the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Models.WebServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Core.PageModels.Tabs.MyChild.OnReport
{
    public partial class OnReportsPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        /// <summary>
        /// Holds the full, ungrouped result for the navigation command, while Reports exposes only
        /// the grouped view.
        /// </summary>
        private IEnumerable<OnReportDTO> _reports;
        private readonly IStudentDetailsDataServices _studentDetailsDataServices;

        private IEnumerable<OnReportDTO> _groupedReports;
        public IEnumerable<OnReportDTO> Reports
        {
            get => _groupedReports;
            set => SetProperty(ref _groupedReports, value);
        }

        private string _navigationTitle;
        public string NavigationTitle
        {
            get => _navigationTitle;
            set => SetProperty(ref _navigationTitle, value);
        }

        public OnReportsPageModel(IPageService pageService, IAppEnvironment appEnvironment, IStudentDetailsDataServices studentDetailsDataServices)
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _studentDetailsDataServices = studentDetailsDataServices;
        }

        public override async Task InitializeAsync()
        {
            var module = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("OnReport"));
            NavigationTitle = module != null ? module.Title : "Reports";

            _reports = await _studentDetailsDataServices.GetStudentOnReportDetailsAsync();

            // GroupBy keeps groups in order of first appearance, and First picks the earliest
            // entry of each group, so IDs 5, 5, 7 yield two rows.
            Reports = _reports.GroupBy(x => x.OnReportStudentID).Select(y => y.First());
        }

        /// <summary>
        /// The generator exposes this method as NavigateOnReportDetailsCommand, which takes the
        /// tapped report as its parameter.
        /// </summary>
        [RelayCommand]
        private async Task NavigateOnReportDetailsAsync(OnReportDTO report)
        {
            // This query is deferred, so it runs when the details page enumerates it, and it
            // orders that student's entries newest first.
            var selectedReportItems = _reports.Where(x => x.OnReportStudentID == report.OnReportStudentID).OrderByDescending(x => x.Date);
            var navigationParam = new Dictionary<string, object>()
            {
                { "SelectedReportItems", selectedReportItems }
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.OnReportDetails}", navigationParam);
        }
    }
}
