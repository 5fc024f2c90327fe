/*
 * Shows a single homework or quiz passed in through navigation, and lets the user open its web
 * links and attached files. ApplyQueryAttributes stores the passed item in ExtendedHomework.
 * InitializeAsync reads that item's AssignmentResources, so it depends on ApplyQueryAttributes
 * having run first. InitializeAsync splits the resources into UrlResources and FileResources for
 * the two lists on the page. The two commands open a link in the browser, or download a file's
 * bytes from the homework or quiz service and hand them to the document service. Failures in
 * either command are logged and not rethrown.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Homework;
using System.Collections.ObjectModel;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;

public partial class HomeworkDetailsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IHomeworkDataServices _homeworkDataServices;
    private readonly IQuizDataServices _quizDataServices;
    private readonly IDocumentService _documentService;

    public IAppEnvironment AppEnvironment { get; }

    private ExtendedHomeworkPresentation extendedHomework;
    public ExtendedHomeworkPresentation ExtendedHomework
    {
        get => extendedHomework;
        set => SetProperty(ref extendedHomework, value);
    }

    private ObservableCollection<AssignmentResource> urlResources;
    public ObservableCollection<AssignmentResource> UrlResources
    {
        get => urlResources;
        set => SetProperty(ref urlResources, value);
    }

    private ObservableCollection<AssignmentResource> fileResources;
    public ObservableCollection<AssignmentResource> FileResources
    {
        get => fileResources;
        set => SetProperty(ref fileResources, value);
    }

    public HomeworkDetailsPageModel(IPageService pageService, 
                                    IAppEnvironment appEnvironment, 
                                    IHomeworkDataServices homeworkDataServices, 
                                    IQuizDataServices quizDataServices,
                                    IDocumentService documentService)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _homeworkDataServices = homeworkDataServices;
        _quizDataServices = quizDataServices;
        _documentService = documentService;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The key must match the one HomeworksPageModel uses when it navigates here. A missing key
        // throws KeyNotFoundException, and a value of another type throws InvalidCastException.
        ExtendedHomework = (ExtendedHomeworkPresentation)query["ExtendedHomeworkPresentation"];
    }

    public override Task InitializeAsync()
    {
        // The two filters don't overlap, so each resource appears in at most one list. A resource
        // whose type is neither Url nor File is shown in neither.
        UrlResources = ExtendedHomework.AssignmentResources.Where(r => r.ResourceType == AssignmentResourceType.Url).ToObservableCollection();
        FileResources = ExtendedHomework.AssignmentResources.Where(r => r.ResourceType == AssignmentResourceType.File).ToObservableCollection();

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenWebResourceAsync(AssignmentResource resource)
    {
        try
        {
            // ResourceName is treated as an absolute address. A relative or malformed value makes
            // the Uri constructor throw, and the catch below only logs it, so the tap has no
            // visible effect.
            await _pageService.OpenWebUriAsync(new Uri(resource.ResourceName));
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    [RelayCommand]
    private async Task OpenFileResourceAsync(AssignmentResource resource)
    {
        try
        {
            // If the download throws, control jumps to the catch and OpenDocument is never
            // reached.
            byte[] resourceFileData = null;
            // Only the download runs inside IsBusyFor. Opening the document happens after it
            // returns.
            await IsBusyFor(async () =>
            {
                // Homework files are fetched by resource id alone, while quiz files need both the
                // quiz id and the resource id. Every AssignmentType other than Homework goes to
                // the quiz service.
                if (resource.AssignmentType == AssignmentType.Homework)
                {
                    resourceFileData = await _homeworkDataServices.GetHomeworkResourceFileAsync(resource.ResourceId);
                }
                else
                {
                    resourceFileData = await _quizDataServices.GetQuizResourceFileAsync(resource.AssignmentId, resource.ResourceId);
                }
            });
            await _documentService.OpenDocument(resource.ResourceName, resourceFileData);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
}
