/*
 * Loads the student's parental consents, decides which ones the parent may switch, and saves
 * changes. The school configuration in AppEnvironment supplies whether revoking is allowed, the
 * message shown when it is not, and the page title. Each save sends the complete lists of granted
 * and revoked consent type IDs, not only the changed item. After a save, InitializeAsyncCommand
 * reloads everything from the data service, which resets every flag. Failures are logged and not
 * rethrown to the view.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.MyChild.ParentalConsent;

public partial class ParentalConsentsPageModel(IPageService pageService, IAppEnvironment appEnvironment,
	IParentalConsentsDataServices parentalConsentsDataServices, IUserDataServices userDataServices)
	: PageModelBase
{
	private readonly IPageService _pageService = pageService;
	private readonly IParentalConsentsDataServices _parentalConsentsDataServices = parentalConsentsDataServices;
	private readonly IUserDataServices _userDataServices = userDataServices;

	public IAppEnvironment AppEnvironment { get; } = appEnvironment;

	private ObservableCollection<ParentalConsentDTO> _parentalConsents;
	public ObservableCollection<ParentalConsentDTO> ParentalConsents
	{
		get => _parentalConsents;
		set
		{
			if (Equals(_parentalConsents, value))
				return;

			_parentalConsents = value;
			OnPropertyChanged();
		}
	}

	private string _navigationTitle;
	public string NavigationTitle
	{
		get => _navigationTitle;
		set
		{
			if (string.Equals(_navigationTitle, value, StringComparison.Ordinal))
				return;

			_navigationTitle = value;
			OnPropertyChanged();
		}
	}

	private bool _isAllowAllChecked;
	public bool IsAllowAllChecked
	{
		get => _isAllowAllChecked;
		set
		{
			if (_isAllowAllChecked == value)
				return;

			_isAllowAllChecked = value;
			OnPropertyChanged();
		}
	}

	private string _schoolMessage;
	public string SchoolMessage
	{
		get => _schoolMessage;
		set
		{
			if (string.Equals(_schoolMessage, value, StringComparison.Ordinal))
				return;

			_schoolMessage = value;
			OnPropertyChanged();
		}
	}

	private bool _canParentRevokeConsent;
	public bool CanParentRevokeConsent
	{
		get => _canParentRevokeConsent;
		set
		{
			if (_canParentRevokeConsent == value)
				return;

			_canParentRevokeConsent = value;
			OnPropertyChanged();
		}
	}

	private bool _isConsentAllEnabled;
	public bool IsConsentAllEnabled
	{
		get => _isConsentAllEnabled;
		set
		{
			if (_isConsentAllEnabled == value)
				return;

			_isConsentAllEnabled = value;
			OnPropertyChanged();
		}
	}

	public override async Task InitializeAsync()
	{
		try
		{
			CanParentRevokeConsent = AppEnvironment.SchoolConfiguration.QUALEDORAllowParentToParentalConsentEnabled;

			var parentalConsents = await _parentalConsentsDataServices.StudentParentalConsentsAsync();

			ParentalConsents = parentalConsents.ToObservableCollection();
			// Start from "everything granted": the allow-all box is checked and the consent-all
			// control disabled. Any consent that is not granted flips both. With an empty list
			// they stay checked and disabled.
			IsConsentAllEnabled = false;
			IsAllowAllChecked = true;
			foreach (var consent in ParentalConsents)
			{
				// A consent that is not granted can always be switched on, while a granted one can
				// be switched off only when the school allows revoking. For example, a granted
				// consent with revoking disallowed gets false.
				consent.ShouldAllowChange = !consent.IsGranted || CanParentRevokeConsent;

				if (!consent.IsGranted)
				{
					IsConsentAllEnabled = true;
					IsAllowAllChecked = false;
				}
			}
			SchoolMessage = AppEnvironment.SchoolConfiguration.QUALEDORParentalConsentModuleRevokesAreNotAllowedMessage;

		}
		catch (Exception ex)
		{
			// A failed load is only logged, and the title and activity logging below still run.
			LogException(ex);
		}

		// string.Equals compares ordinally, so the module name must match "ParentalConsents"
		// exactly, or the fixed fallback title is used.
		var consentsModule = AppEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("ParentalConsents"));
		NavigationTitle = consentsModule != null ? consentsModule.Title : "Parental Consents";

		// Not awaited, so InitializeAsync returns before the activity is saved, and any error is
		// only logged.
		_userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.ParentalConsentsPage).SafeFireAndForget(ex =>
		{
			LogException(ex);
		});
	}

	[RelayCommand]
	async Task SaveConsentsAsync(ParentalConsentDTO parentalConsent)
	{
		try
		{
			// Looks up the item in this model's own collection by type ID. If none matches, First
			// throws, and the outer catch logs the error.
			var parentalConsentItem = ParentalConsents.First(i => i.ParentalConsentTypeID == parentalConsent.ParentalConsentTypeID);
			parentalConsentItem.IsGranted = !parentalConsentItem.IsGranted;
			parentalConsentItem.IsRevoked = !parentalConsentItem.IsRevoked;
			// Both lists cover every consent after the toggle. For example, with 1 granted and 2
			// not granted, toggling 2 sends granted [1, 2] and revoked [].
			var grantedConsents = ParentalConsents
				.Where(c => c.IsGranted)
				.Select(c => c.ParentalConsentTypeID)
				.ToList();
			var revokedConsents = ParentalConsents
				.Where(c => !c.IsGranted)
				.Select(c => c.ParentalConsentTypeID)
				.ToList();

			// The inner try exists only to undo the local toggle before the error is passed to the
			// outer catch.
			try
			{
				await IsBusyFor(async () =>
				{
					await _parentalConsentsDataServices.SaveStudentParentalConsentsAsync(grantedConsents, revokedConsents);
				});
			}
			catch
			{
				// The save did not go through, so the local flags go back to what they were.
				parentalConsentItem.IsGranted = !parentalConsentItem.IsGranted;
				parentalConsentItem.IsRevoked = !parentalConsentItem.IsRevoked;
				throw;
			}

			// Reloading replaces the collection with server state and recomputes ShouldAllowChange
			// and the all-consent flags.
			await InitializeAsyncCommand.ExecuteAsync(null);
		}
		catch (Exception ex)
		{
			LogException(ex);
		}
	}

	[RelayCommand]
	async Task ConsentRevokeAll()
	{
		try
		{
			// When the allow-all box is unchecked, every consent ID goes in the granted list.
			// Otherwise every ID goes in the revoked list. Local items are not changed here; the
			// reload below brings the new state.
			if (!IsAllowAllChecked)
			{
				var grantedConsents = ParentalConsents
				.Select(c => c.ParentalConsentTypeID)
				.ToList();
				var revokedConsents = new List<int>();

				await IsBusyFor(async () =>
				{
					await _parentalConsentsDataServices.SaveStudentParentalConsentsAsync(grantedConsents, revokedConsents);
				});
			}
			else
			{
				var grantedConsents = new List<int>();
				var revokedConsents = ParentalConsents
				.Select(c => c.ParentalConsentTypeID)
				.ToList();

				await IsBusyFor(async () =>
				{
					await _parentalConsentsDataServices.SaveStudentParentalConsentsAsync(grantedConsents, revokedConsents);
				});
			}
			// Runs only if the save did not throw; on failure the error is logged and the old
			// state stays on screen.
			await InitializeAsyncCommand.ExecuteAsync(null);
		}
		catch (Exception ex)
		{
			LogException(ex);
		}
	}
}
