/*
 * Builds the homework tab's list of assignments by merging homework and quiz data into one
 * collection of ExtendedHomeworkPresentation items. InitializeAsync sets the page title from the
 * school's module configuration and records a page-visit activity without waiting for it. It then
 * loads homework and quiz details for the current time and converts each record. The conversion
 * attaches the resources whose id matches the record, and SetAssignmentStatus adds a status text
 * and colours. Homeworks are added first, then quizzes, in the order the services return them.
 * Selecting an item navigates to the details page, passing the item under the key that
 * HomeworkDetailsPageModel reads.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Homework;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;
using System.Collections.ObjectModel;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;

public partial class HomeworksPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IHomeworkDataServices _homeworkDataServices;
    private readonly IQuizDataServices _quizDataServices;
    private readonly IUserDataServices _userDataServices;

    private string navigationTitle;
    public string NavigationTitle
    {
        get => navigationTitle;
        set => SetProperty(ref navigationTitle, value);
    }

    private ObservableCollection<ExtendedHomeworkPresentation> extendedHomeworks;
    public ObservableCollection<ExtendedHomeworkPresentation> ExtendedHomeworks
    {
        get => extendedHomeworks;
        set => SetProperty(ref extendedHomeworks, value);
    }

    public HomeworksPageModel(IPageService pageService, 
                              IAppEnvironment appEnvironment,
                              IHomeworkDataServices homeworkDataServices, 
                              IQuizDataServices quizDataServices,
                              IUserDataServices userDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _homeworkDataServices = homeworkDataServices;
        _quizDataServices = quizDataServices;
        _userDataServices = userDataServices;
    }

    public override async Task InitializeAsync()
    {
        try
        {            
            // The name match is exact and case-sensitive. If no module is named "Homework", the
            // fixed title "Homework" is used.
            var appModule = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("Homework"));
            NavigationTitle = appModule != null ? appModule.Title : "Homework";

            // This call is not awaited. SafeFireAndForget lets the save run in the background and
            // sends any exception to LogException, so a failed save never stops the list from
            // loading.
            _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.HomeworkExtendedPage)
                             .SafeFireAndForget(ex =>
                             {
                                 LogException(ex);
                             });

            // The two loads run one after the other, and each reads DateTime.Now on its own. If
            // either throws, the catch below runs before ExtendedHomeworks is replaced.
            var homeworkDetails = await _homeworkDataServices.FindExtendedHomeworkDetailsAsync(DateTime.Now);
            var quizDetails = await _quizDataServices.FindExtendedQuizDetailsAsync(DateTime.Now);
            // The new collection is assigned before it is filled. Each later Add raises a
            // collection-change notification rather than a property change.
            ExtendedHomeworks = new ObservableCollection<ExtendedHomeworkPresentation>();

            foreach (var extendedHomeworkData in homeworkDetails.Homeworks)
            {
                // Numeric flags become bools by comparing with zero. A null Score shows as "N/A".
                // Otherwise it is cast to int, so a fractional score such as 7.9 would display as
                // "7".
                var extendedHomeworkPresentation = new ExtendedHomeworkPresentation
                {
                    Title = extendedHomeworkData.HomeworkTitle,
                    CollectionName = extendedHomeworkData.CollectionDescription,
                    DueDate = extendedHomeworkData.DueDate,
                    AssignedDate = extendedHomeworkData.AvailableFrom,
                    StaffName = extendedHomeworkData.AssignedBy,
                    AssignmentType = "Homework",
                    Description = extendedHomeworkData.HomeworkDescription,
                    IsHomeworkReviewedByTeacher = extendedHomeworkData.IsHomeworkReviewedByTeacher != 0,
                    ShowTeacherReviewedIndicator = extendedHomeworkData.ShowTeacherReviewedIndicator,
                    TeacherComment = extendedHomeworkData.TeacherComment,
                    StudentComment = extendedHomeworkData.StudentComment,
                    Score = extendedHomeworkData.Score == null ? "N/A" : ((int)extendedHomeworkData.Score).ToString(),
                    AssignedBy = extendedHomeworkData.AssignedBy,
                    SubmissionFileName = extendedHomeworkData.SubmissionFileName,
                };
                SetAssignmentStatus(extendedHomeworkPresentation, extendedHomeworkData.IsHomeworkSubmitted != 0, extendedHomeworkData.DueDate);
                // Starting with an empty list keeps AssignmentResources non-null even when nothing
                // matches, and the details page filters it without a null check.
                extendedHomeworkPresentation.AssignmentResources = [];
                // Every homework scans the full resource list, so the work grows as homeworks
                // times resources. Only the exact text "FileType" maps to File, and any other
                // value, including null, maps to Url.
                foreach (var homeworkResourceData in homeworkDetails.Resources)
                {
                    if (homeworkResourceData.HomeworkID == extendedHomeworkData.HomeworkID)
                    {
                        extendedHomeworkPresentation.AssignmentResources.Add(new()
                        {
                            AssignmentId = homeworkResourceData.HomeworkID,
                            ResourceId = homeworkResourceData.HomeworkResourceID,
                            ResourceName = homeworkResourceData.ResourceFileName,
                            ResourceType = homeworkResourceData.ResourceType == "FileType" ? AssignmentResourceType.File : AssignmentResourceType.Url,
                            AssignmentType = AssignmentType.Homework,
                        });
                    }
                }
                ExtendedHomeworks.Add(extendedHomeworkPresentation);
            }

            foreach (var quizData in quizDetails.Quizzes)
            {
                // Quizzes get no review flags, comments or score, so those properties keep their
                // defaults.
                var quizPresentation = new ExtendedHomeworkPresentation
                {
                    Title = quizData.QuizTitle,
                    CollectionName = quizData.CollectionDescription,
                    DueDate = quizData.DueDate,
                    AssignedDate = quizData.AvailableFrom,
                    StaffName = quizData.AssignedBy,
                    AssignmentType = "Quiz",
                    Description = quizData.QuizDescription,
                };
                SetAssignmentStatus(quizPresentation, quizData.IsQuizSubmitted != 0, quizData.DueDate);
                quizPresentation.AssignmentResources = [];
                // Quiz resources are always typed as File, so on the details page they all land in
                // FileResources.
                foreach (var quizResourceData in quizDetails.Resources)
                {
                    if (quizResourceData.QuizID == quizData.QuizID)
                    {
                        quizPresentation.AssignmentResources.Add(new()
                        {
                            AssignmentId = quizResourceData.QuizID,
                            ResourceId = quizResourceData.QuizResourceID,
                            ResourceName = quizResourceData.ResourceFileName,
                            ResourceType = AssignmentResourceType.File,
                            AssignmentType = AssignmentType.Quiz,
                        });
                    }
                }
                ExtendedHomeworks.Add(quizPresentation);
            }
        }
        catch (Exception ex)
        {
            // Errors here go straight to the static Serilog logger rather than LogException.
            // Whatever was added before the failure stays in the list.
            Serilog.Log.Error(ex, "Init Homeworks failed");
        }
    }
    /// <summary>
    /// Adds a leading "#" when it is missing, so "FF0000" becomes "#FF0000" before Color.FromArgb
    /// parses it. A null input throws on StartsWith.
    /// </summary>
    private Color ColorFromString(string colorStr)
    {
        if (!colorStr.StartsWith("#"))
        {
            colorStr = colorStr.Insert(0, "#");
        }
        return Color.FromArgb(colorStr);
    }
    /// <summary>
    /// Picks one of three configured styles. A submitted assignment is Completed whatever its due
    /// date. An unsubmitted one is Missed once the current time is past dueDate, and Not Completed
    /// up to and including dueDate. For example, an unsubmitted item due one minute ago is Missed.
    /// The text colour is stored as a parsed Color, while the background stays a string that is
    /// only given a "#" prefix.
    /// </summary>
    private void SetAssignmentStatus(ExtendedHomeworkPresentation homeworkPresentation, bool isAssignmentSubmitted, DateTime dueDate)
    {
        // set the homework status

        if (isAssignmentSubmitted) // Completed
        {
            homeworkPresentation.StatusTextColor = ColorFromString(_appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_Completed_TextColour);
            homeworkPresentation.StatusBackgroundColor = _appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_Completed_BackgroundColour;

            if (!homeworkPresentation.StatusBackgroundColor.StartsWith("#"))
            {
                homeworkPresentation.StatusBackgroundColor = homeworkPresentation.StatusBackgroundColor.Insert(0, "#");
            }

            homeworkPresentation.Status = _appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_Completed_Text;

        }
        else if (!isAssignmentSubmitted && DateTime.Now > dueDate) // Missed
        {
            homeworkPresentation.StatusTextColor = ColorFromString(_appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_Missed_TextColour);
            homeworkPresentation.StatusBackgroundColor = _appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_Missed_BackgroundColour;

            if (!homeworkPresentation.StatusBackgroundColor.StartsWith("#"))
            {
                homeworkPresentation.StatusBackgroundColor = homeworkPresentation.StatusBackgroundColor.Insert(0, "#");
            }

            homeworkPresentation.Status = _appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_Missed_Text;
        }
        else if (!isAssignmentSubmitted && DateTime.Now <= dueDate) // Not Completed
        {

            homeworkPresentation.StatusTextColor = ColorFromString(_appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_TextColour);
            homeworkPresentation.StatusBackgroundColor = _appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_BackgroundColour;

            if (!homeworkPresentation.StatusBackgroundColor.StartsWith("#"))
            {
                homeworkPresentation.StatusBackgroundColor = homeworkPresentation.StatusBackgroundColor.Insert(0, "#");
            }

            homeworkPresentation.Status = _appEnvironment.SchoolConfiguration.QUALEDORHomeworkModule_HomeworkStatusType_NotCompleted_Text;

        }
    }
    /// <summary>
    /// Passes the item by reference under the key HomeworkDetailsPageModel.ApplyQueryAttributes
    /// reads, so both pages must keep the key in step.
    /// </summary>
    [RelayCommand]
    private async Task NavigateHomeworkDetailsAsync(ExtendedHomeworkPresentation extendedHomeworkPresentation)
    {
        var parameters = new Dictionary<string, object>
        {
            ["ExtendedHomeworkPresentation"] = extendedHomeworkPresentation
        };

        // The leading "/" is part of the route string built from the constant.
        await _pageService.NavigateToAsync($"/{Constants.BRANELORNavigationRoute.HomeworkDetails}", parameters);
    }
}
