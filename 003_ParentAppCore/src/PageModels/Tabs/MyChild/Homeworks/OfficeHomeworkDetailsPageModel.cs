/*
 * Holds one homework assignment for a details page; the value arrives only through navigation
 * query parameters, and InitializeAsync does no work.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Models.Homework;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Homeworks
{
    public class OfficeHomeworkDetailsPageModel : PageModelBase
    {
        private HomeworkAssignmentModel _homework;
        public HomeworkAssignmentModel Homework
        {
            get => _homework;
            set => SetProperty(ref _homework, value);
        }

        public override async Task InitializeAsync()
        {
        }
        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // The indexer throws if the key is absent, and the cast throws if the value is of
            // another type.
            Homework = (HomeworkAssignmentModel)query["HomeworkAssignmentModel"];
        }
    }
}
