/*
 * Presents a single-choice picker. A transparent button lies over a label in one cell, and tapping
 * it asks the registered page service for a selection sheet over Items; the returned value becomes
 * SelectedItem. SelectedItem binds two-way. Each change to it, whether from the sheet or from a
 * binding, passes through OnSelectedItemChanged, which refreshes the label and forwards the new
 * value to SelectedItemChangedCommand. The label text also depends on IsEnabled, so the control
 * listens to its own PropertyChanged to re-run the same label logic.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Serilog;
using Serilog.Core;

namespace AppFramework.Controls.WelnelorInput;

public partial class WelnelorListInput : WelnelorInputBase
{
	/// <summary>
	/// Items is only read when a sheet opens and has no change callback, so replacing it leaves the
	/// label as it is.
	/// </summary>
	public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
		nameof(Items),
		typeof(IEnumerable),
		typeof(WelnelorListInput),
		propertyChanged: null,
		defaultBindingMode: BindingMode.OneWay,
		validateValue: null);

	public IEnumerable Items
	{
		get => (IEnumerable)GetValue(ItemsProperty);
		set
		{
			// Skips SetValue and the extra PropertyChanged notification when the new collection
			// equals the current one.
			if (Equals(Items, value))
			{
				return;
			}

			SetValue(ItemsProperty, value);
			OnPropertyChanged();
		}
	}


	/// <summary>
	/// Two-way by default, so a value chosen in the sheet flows back to the bound source.
	/// </summary>
	public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
		nameof(SelectedItem),
		typeof(object),
		typeof(WelnelorListInput),
		propertyChanged: OnSelectedItemChanged,
		defaultBindingMode: BindingMode.TwoWay,
		validateValue: null);

	public object SelectedItem
	{
		get => GetValue(SelectedItemProperty);
		set
		{
			if (Equals(SelectedItem, value))
			{
				return;
			}

			SetValue(SelectedItemProperty, value);
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Exceptions from refreshing the label or running the command are logged, not rethrown, so
	/// they do not leave the property change.
	/// </summary>
	private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
	{
		try
		{
			if (bindable is WelnelorListInput input)
			{
				// A null or empty text here makes SetPlaceholderTitle read SelectedItem itself,
				// which already holds the new value.
				input.SetPlaceholderTitle(newValue?.ToString());
				if (input.SelectedItemChangedCommand != null)
				{
					input.SelectedItemChangedCommand.Execute(newValue);
				}
			}
		}
		catch (Exception ex)
		{
			Log.Logger.ForContext<WelnelorListInput>().Error(ex, "OnSelectedItemChanged failed for {OldValue} - {NewValue}", oldValue, newValue);
		}
	}

	public static readonly BindableProperty SelectedItemChangedCommandProperty = BindableProperty.Create(
		nameof(SelectedItemChangedCommand),
		typeof(ICommand),
		typeof(WelnelorListInput),
		propertyChanged: null,
		defaultBindingMode: BindingMode.OneWay,
		validateValue: null);

	public ICommand SelectedItemChangedCommand
	{
		get => (ICommand)GetValue(SelectedItemChangedCommandProperty);
		set
		{
			if (Equals(SelectedItemChangedCommand, value))
			{
				return;
			}

			SetValue(SelectedItemChangedCommandProperty, value);
			OnPropertyChanged();
		}
	}

	private readonly Button _button;
	private readonly Label _placeholderLabel = new();
	/// <summary>
	/// This is the default label text, and SetPlaceholderTitle also compares selected text against
	/// it when the control is disabled.
	/// </summary>
	private readonly string _selectTitle = "Select";
	private ILogger _logger;

	public WelnelorListInput()
	{
		_logger = Log.Logger.ForContext<WelnelorListInput>();
		_placeholderLabel.VerticalTextAlignment = TextAlignment.Center;

		_placeholderLabel.Text = _selectTitle;

		// The label wording differs for enabled and disabled states, so an IsEnabled change has to
		// redraw it.
		PropertyChanged += HandlePropertyChanged;

		_button = new Microsoft.Maui.Controls.Button { BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent };
		_button.Clicked += async (sender, args) =>
		{
			// Broadcasts this string on the default messenger before any sheet opens, even if the
			// tap is then cancelled.
			WeakReferenceMessenger.Default.Send("WelnelorControlHideKeyboard");
			// A handler of OnTapped can set Cancel to stop the sheet from opening; State is then
			// left unchanged.
			var arg = new CancelEventArgs();
			OnTapped(arg);
			if (arg.Cancel)
			{
				return;
			}
			// State stays Active while the sheet is awaited and returns to Normal once a result
			// comes back.
			State = InputState.Active;
			// The sheet gets the current selection and its result replaces it; an equal result
			// raises no change callback.
			SelectedItem = await WelnelorServiceProvider.ServiceProvider.GetRequiredService<IPageServiceBase>().DisplaySheetSingleSelection(Items, SelectedItem, true);
			State = InputState.Normal;
		};

		// Both children sit in the same cell, and the button is added last, so it is drawn over
		// the label and takes the taps.
		var content = new Microsoft.Maui.Controls.Grid
		{
			Children = { _placeholderLabel, _button },
			HeightRequest = 20
		};

		_inputContentView.Content = content;
	}

	/// <summary>
	/// Follows the same steps as a button tap, but sends no keyboard message and offers no OnTapped
	/// cancellation.
	/// </summary>
	public async Task PresentSelectionSingleAsync()
	{
		State = InputState.Active;
		SelectedItem = await WelnelorServiceProvider.ServiceProvider.GetRequiredService<IPageServiceBase>().DisplaySheetSingleSelection(Items, SelectedItem, true);
		State = InputState.Normal;
	}

	private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
	{
		switch (args.PropertyName)
		{
			case null:
				return;
			case nameof(IsEnabled):
				SetPlaceholderTitle();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Examples: enabled with nothing selected gives "Select"; disabled with "Red" selected gives
	/// "Red"; disabled with selected text equal to "Select", or with nothing selected, gives "No
	/// Selection available".
	/// </summary>
	private void SetPlaceholderTitle(string selectedItemText = null)
	{
		try
		{
			if (string.IsNullOrEmpty(selectedItemText))
			{
				selectedItemText = SelectedItem?.ToString();
			}
			if (!string.IsNullOrEmpty(selectedItemText))
			{
				if (IsEnabled)
				{
					_placeholderLabel.Text = selectedItemText;
				}
				else
				{
					_placeholderLabel.Text = selectedItemText.Equals(_selectTitle) ? "No Selection available" : selectedItemText;
				}
			}
			else
			{
				_placeholderLabel.Text = IsEnabled ? _selectTitle : "No Selection available";
			}
		}
		catch (Exception e)
		{
			_logger.Error(e, "SetPlaceholderTitle failed");
		}
	}
}
