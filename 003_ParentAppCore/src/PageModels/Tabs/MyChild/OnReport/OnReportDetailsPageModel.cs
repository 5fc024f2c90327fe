/*
 * Shows a set of reports handed over by navigation, with a calendar that marks each report date
 * and a list holding the reports of one chosen day. ApplyQueryAttributes stores the reports and
 * sets the title from the first one. InitializeAsync reads that stored set, so it depends on
 * ApplyQueryAttributes having run first. It marks the calendar, selects the earliest date and
 * fills the list for that date. Tapping a calendar day refills the same list for the tapped day.
 */
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.Administration.Students;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.MyChild.OnReport;

public partial class OnReportDetailsPageModel : PageModelBase
{
	/// <summary>
	/// Full set of reports from navigation; ReportsFiltered holds only the subset for the selected
	/// day.
	/// </summary>
	private IEnumerable<OnReportDTO> _reports;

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

	private OnReportDTO _firstReport;
	public OnReportDTO FirstReport
	{
		get => _firstReport;
		set
		{
			if (Equals(_firstReport, value))
				return;

			_firstReport = value;
			OnPropertyChanged();
		}
	}

	private DateTime? _selectedDate;
	public DateTime? SelectedDate
	{
		get => _selectedDate;
		set
		{
			if (Equals(_selectedDate, value))
				return;

			_selectedDate = value;
			OnPropertyChanged();
		}
	}

	private ObservableCollection<CalendarSpecialDay> _specialDays = new();
	public ObservableCollection<CalendarSpecialDay> SpecialDays
	{
		get => _specialDays;
		set
		{
			if (Equals(_specialDays, value))
				return;

			_specialDays = value;
			OnPropertyChanged();
		}
	}

	private ObservableCollection<OnReportDTO> _reportsFiltered = new();
	public ObservableCollection<OnReportDTO> ReportsFiltered
	{
		get => _reportsFiltered;
		set
		{
			if (Equals(_reportsFiltered, value))
				return;

			_reportsFiltered = value;
			OnPropertyChanged();
		}
	}

	private bool _isNoDataVisible;
	public bool IsNoDataVisible
	{
		get => _isNoDataVisible;
		set
		{
			if (_isNoDataVisible == value)
				return;

			_isNoDataVisible = value;
			OnPropertyChanged();
		}
	}

	public override void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		// A missing "SelectedReportItems" key or a value of another type throws here, and First
		// throws on an empty sequence, so at least one report must be passed.
		_reports = (IEnumerable<OnReportDTO>)query["SelectedReportItems"];
		FirstReport = _reports.First();
		NavigationTitle = FirstReport.Reason;
	}

	public override async Task InitializeAsync()
	{
		await Task.Delay(100);
		// Min compares full DateTime values, so the earliest report, time included, decides the
		// initially selected day.
		var firstAvailableDate = _reports.Min(r => r.Date);
		SelectedDate = firstAvailableDate;

		// Grouping uses the full DateTime, time included, so reports at 09:00 and 14:00 on the
		// same day add two special-day entries for that date.
		foreach (var day in _reports.GroupBy(r => r.Date).Select(x => x.Key))
		{
			SpecialDays.Add(new CalendarSpecialDay
			{
				EventDate = day,
				ChipColors = new List<Color> { Color.FromHex("#DC2626") }
			});
		}
		// Filtering compares only the Date part, so both of those reports land in the list for
		// that day.
		foreach (var date in _reports.Where(r => r.Date.Date == firstAvailableDate.Date))
		{
			ReportsFiltered.Add(date);
		}
		IsNoDataVisible = ReportsFiltered.Count == 0;
	}

	[RelayCommand]
	async Task CalendarDayTappedAsync(DateTime dt)
	{
		// The list is cleared before refilling, so a tapped day with no reports leaves it empty
		// and the no-data state is shown.
		ReportsFiltered.Clear();
		foreach (var date in _reports.Where(r => r.Date.Date == dt.Date))
		{
			ReportsFiltered.Add(date);
		}
		IsNoDataVisible = ReportsFiltered.Count == 0;
	}
}
