/*
 * Loads the current student's reports into a bindable list for a reports page and lets a parent
 * open a report document or comment on it. InitializeAsync refreshes the school configuration,
 * fetches the reports, and, when parent comments are enabled, attaches to each report the
 * conversation whose published document ID matches it. Tapping the comment action either navigates
 * to that existing conversation or stores the report in SelectedReport for a new comment. Sending
 * uses SelectedReport and ReportComment, reloads the page data, then can open the resulting
 * conversation. ReportComment changes drive the send button's color and enabled state.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Reports;

public partial class ReportsPageModel : PageModelBase
{
	private readonly IPageServiceBase _pageService;
	private readonly IStudentDetailsDataServices _studentDetailsDataServices;
	private readonly IAppEnvironment _appEnvironment;
	private readonly IUserDataServices _userDataServices;
	private readonly IDocumentService _documentService;
	private readonly IPersonDataServices _personDataServices;
	private readonly IDashboardDataServices _dashboardDataServices;
	private ObservableCollection<ReportDTO> _reports;
	private string _navigationTitle;
	private bool _isNoData;
	private bool _isParentCommentsEnabled;
	private bool _shouldDisplaySendCommentView;
	private ReportDTO _selectedReport;
	private Color _sendButtonBackgroundColor;
    private bool _isSendButtonEnabled;
    /// <summary>
    /// Each bindable property here assigns and raises PropertyChanged only when the value differs;
    /// for the collection, static Equals falls back to reference equality, so a new collection
    /// instance always notifies.
    /// </summary>
    public ObservableCollection<ReportDTO> Reports
    {
        get => _reports;
        set
        {
            if (Equals(_reports, value))
            {
                return;
            }
            
            _reports = value;
            OnPropertyChanged(nameof(Reports));
        }
    }

    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            if (string.Equals(_navigationTitle, value))
            {
                return;
            }
            
            _navigationTitle = value;
            OnPropertyChanged(nameof(NavigationTitle));
        }
    }

    public bool IsNoData
    {
        get => _isNoData;
        set
        {
            if (_isNoData == value)
            {
                return;
            }

            _isNoData = value;
            OnPropertyChanged(nameof(IsNoData));
        }
    }

    public bool IsParentCommentsEnabled
    {
        get => _isParentCommentsEnabled;
        set
        {
            if (_isParentCommentsEnabled == value)
            {
                return;
            }
            
            _isParentCommentsEnabled = value;
            OnPropertyChanged(nameof(IsParentCommentsEnabled));
        }
    }

    public bool ShouldDisplaySendCommentView
    {
        get => _shouldDisplaySendCommentView;
        set
        {
            if (_shouldDisplaySendCommentView == value)
            {
                return;
            }
            
            _shouldDisplaySendCommentView = value;
            OnPropertyChanged(nameof(ShouldDisplaySendCommentView));
        }
    }

    public ReportDTO SelectedReport
    {
        get => _selectedReport;
        set
        {
            if (Equals(_selectedReport, value))
            {
                return;
            }
            
            _selectedReport = value;
            OnPropertyChanged(nameof(SelectedReport));
        }
    }

    public Color SendButtonBackgroundColor
    {
        get => _sendButtonBackgroundColor;
        set
        {
            if (Equals(_sendButtonBackgroundColor, value))
            {
                return;
            }
            
            _sendButtonBackgroundColor = value;
            OnPropertyChanged(nameof(SendButtonBackgroundColor));
        }
    }

    public bool IsSendButtonEnabled
    {
        get => _isSendButtonEnabled;
        set
        {
            if (_isSendButtonEnabled == value)
            {
                return;
            }
            
            _isSendButtonEnabled = value;
            OnPropertyChanged(nameof(IsSendButtonEnabled));
        }
    }

	public ReportsPageModel(IPageServiceBase pageService, IStudentDetailsDataServices studentDetailsDataServices, IAppEnvironment appEnvironment, IUserDataServices userDataServices, IDocumentService documentService, IPersonDataServices personDataServices, IDashboardDataServices dashboardDataServices)
	{
		_pageService = pageService;
		_studentDetailsDataServices = studentDetailsDataServices;
		_appEnvironment = appEnvironment;
		_userDataServices = userDataServices;
		_documentService = documentService;
		_personDataServices = personDataServices;
		_dashboardDataServices = dashboardDataServices;

        // Uses the same color and disabled state that OnReportCommentChanged applies to empty
        // text, so the send button starts disabled before anything is typed.
        SendButtonBackgroundColor = Color.FromArgb("#CBD5E1");
        IsSendButtonEnabled = false;
	}

	public override async Task InitializeAsync()
	{
		try
		{
			// The refresh runs before the parent-comment flags are read below, so those flags come
			// from the refreshed configuration.
			await _appEnvironment.SchoolConfiguration.RefreshAsync();
			
			var reports = await _studentDetailsDataServices.GetReportsAsync();
			Reports = reports.ToObservableCollection();
			// With no reports, IsNoData is set and conversations are
			// not loaded, but the title and activity steps below still run.
			if (!Reports.Any())
			{
				IsNoData = true;
			}

			var schoolConfiguration = _appEnvironment.SchoolConfiguration;
			// Both school settings must be on; a null configuration yields false.
			IsParentCommentsEnabled = schoolConfiguration != null && 
                                      schoolConfiguration.QUALEDORReportsModuleEnableParentComments && 
                                      schoolConfiguration.QUALEDORNotificationSettingsEnableContactSchool;
			if (IsParentCommentsEnabled && Reports.Any())
			{
				var conversations = await _personDataServices.FindConversations(showSchoolMessages: true);
				foreach (var report in Reports)
				{
					// A conversation attaches to a report only when its PublishedDocumentID has a
					// value equal to the report ID, e.g. 42 matches report 42. Unmatched reports
					// get null, which ParentCommentTappedAsync takes as "no conversation yet"; if
					// several match, the first wins.
					report.ReportConversation = conversations.Conversations.FirstOrDefault(x =>
						x.PublishedDocumentID != null && x.PublishedDocumentID.GetValueOrDefault() == report.ID);
				}
			}
        }
        catch (Exception e)
        {
            // Failures are logged and swallowed, so the title and activity steps below still run.
            LogException(e);
        }

		// Uses the module's configured title when a module named exactly "Reports" exists;
		// otherwise it falls back to the literal "Reports".
		var module = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("Reports"));
		NavigationTitle = module != null ? module.Title : "Reports";
		
		// Not awaited, so page initialization does not wait on activity logging; errors reach
		// LogException through the callback.
		_userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.ReportsPage)
			.SafeFireAndForget(ex => LogException(ex));
	}

	[RelayCommand]
	private async Task ReportTappedAsync(ReportDTO report)
	{
		// Declared outside the lambda so the bytes fetched inside the busy wrapper are available
		// to OpenDocument afterwards.
		byte[] data = null;
		try
		{
			await IsBusyFor(async () =>
			{
				data = await _studentDetailsDataServices.GetReportAsync(report);
			});

			// The file name is the DMS path plus the format as extension, e.g. DMSPath "term1" and
			// FormatType "pdf" give "term1.pdf".
			var name = report.DMSPath + "." + report.FormatType;
			await _documentService.OpenDocument(name, data);
		}
		catch (Exception e)
		{
			LogException(e);
		}
	}
	

	[RelayCommand]
	private async Task ParentCommentTappedAsync(ReportDTO report)
	{
		try
		{
			// Clears the previous selection and comment first; setting ReportComment to "" also
			// goes through OnReportCommentChanged and disables the send button.
			SelectedReport = null;
			ReportComment = "";
			ShouldDisplaySendCommentView = false;

			// An existing conversation opens the messaging page with the conversation as "Data"
			// and "IsReport" set; the early return leaves SelectedReport null.
			if (report.ReportConversation != null)
			{
				var parameters = new Dictionary<string, object>()
				{
					{ "Data", report.ReportConversation },
					{ "IsReport", true }
				};
				await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Messaging}", parameters);
				return;
			}

			// With no conversation yet, the report is kept as the target of the next
			// SendReportCommentAsync.
			SelectedReport = report;
		}
		catch (Exception e)
		{
			Logger.Error(e, nameof(ParentCommentTappedAsync));
		}
	}

	[RelayCommand]
	private async Task SendReportCommentAsync()
	{
		try
		{
			// Nothing is sent for null, empty or whitespace-only text such as "   ", and the
			// compose view stays as it is.
			if (string.IsNullOrEmpty(ReportComment))
			{
				return;
			}

			if (string.IsNullOrWhiteSpace(ReportComment))
			{
				return;
			}

			ShouldDisplaySendCommentView = false;
			if (SelectedReport == null)
			{
				var ex = new NullReferenceException(nameof(SelectedReport));
				Logger.Error(ex, $"{nameof(SendReportCommentAsync)} failed");
				return;
			}

			// The ID is captured first because the reload replaces Reports, so the report is found
			// again by ID rather than by object.
			var selectedReportId = SelectedReport.ID;
			await IsBusyFor(async () => 
			{
				await _dashboardDataServices.SendReportCommentAsync(SelectedReport, ReportComment);
				await InitializeAsyncCommand.ExecuteAsync(null);	// Get updated reports
			});

			var isViewMore = await _pageService.DisplayAlert("", "Thank you. Your comment has been sent to the School.", "View", "Close", AlertType.Message, "message_check.png");
			// Only the "View" answer goes on to open the conversation; otherwise the user stays on
			// the reports list.
			if (!isViewMore)
			{
				return;
			}
			
			var report = Reports.FirstOrDefault(x => x.ID == selectedReportId);
			if (report == null)
			{
				return;
			}
			
			// The reloaded report may still lack a linked conversation, in which case no
			// navigation happens.
			if (report.ReportConversation == null)
			{
				return;
			}

			var parameters = new Dictionary<string, object>()
			{
				{ "Data", report.ReportConversation },
				{ "IsReport", true }
			};
			await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Messaging}", parameters);
		}
		catch (Exception e)
		{
			Logger.Error(e, $"{nameof(SendReportCommentAsync)} failed");
		}
	}

	/// <summary>
	/// The generated ReportComment property calls OnReportCommentChanged after each change of
	/// value.
	/// </summary>
	[ObservableProperty]
    private string _reportComment;

    partial void OnReportCommentChanged(string value)
    {
        // Null, "" and whitespace such as "  " give the disabled color with sending off; any
        // visible character, e.g. "Hi", gives the active color and enables sending.
        if(string.IsNullOrEmpty(ReportComment) || string.IsNullOrWhiteSpace(ReportComment))
        {
            SendButtonBackgroundColor = Color.FromArgb("#CBD5E1");
            IsSendButtonEnabled = false;
        }
        else
        {
            SendButtonBackgroundColor = Color.FromArgb("#2563EB");
            IsSendButtonEnabled = true;
        }
    }
}
