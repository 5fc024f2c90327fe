/*
 * Presents a multi-choice picker whose label sums up the current selection. Tapping the overlaid
 * button opens a multi-selection sheet through the page service. When the control is editable,
 * that sheet shows Items together with SelectedItems. Otherwise it shows only the existing
 * selections, with editing off. The label is refreshed when SelectedItems is replaced, when that
 * collection raises CollectionChanged, and when IsEditable changes, and all three paths go through
 * SetPlaceholderText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Extensions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Serilog;
using Serilog.Core;

namespace AppFramework.Controls.WelnelorInput;

public partial class WelnelorListMultipleInput : WelnelorInputBase
{
	public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
		nameof(Items),
		typeof(IEnumerable),
		typeof(WelnelorListMultipleInput),
		propertyChanged: null,
		defaultBindingMode: BindingMode.OneWay,
		validateValue: null);

	public IEnumerable Items
	{
		get => (IEnumerable)GetValue(ItemsProperty);
		set
		{
			if (Equals(Items, value))
			{
				return;
			}

			SetValue(ItemsProperty, value);
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Bound one way, and the control never assigns this property itself, so the label updates
	/// while selecting depend on CollectionChanged from the assigned instance.
	/// </summary>
	public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(
		nameof(SelectedItems),
		typeof(ObservableCollection<object>),
		typeof(WelnelorListMultipleInput),
		propertyChanged: OnSelectedItemsChanged,
		defaultBindingMode: BindingMode.OneWay,
		validateValue: null);

	public ObservableCollection<object> SelectedItems
	{
		get => (ObservableCollection<object>)GetValue(SelectedItemsProperty);
		set
		{
			if (Equals(SelectedItems, value))
			{
				return;
			}

			SetValue(SelectedItemsProperty, value);
			OnPropertyChanged();
		}
	}

	private static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
	{
		try
		{
			if (bindable is WelnelorListMultipleInput listMultipleInput)
			{
				if (newValue is INotifyCollectionChanged t)
				{
					// Each newly assigned observable collection gets its own handler, which
					// captures the control and redraws the label from the collection that raised
					// the event.
					t.CollectionChanged += (sender, args) =>
					{
						try
						{
							listMultipleInput.SetPlaceholderText((IEnumerable)sender);
						}
						catch (Exception ex)
						{
							listMultipleInput._logger.Error(ex, "CollectionChanged failed");
						}
					};
					listMultipleInput.SetPlaceholderText((IEnumerable)newValue);
				}
				else
				{
					// A non-observable sequence is drawn once; later changes to its contents are
					// not seen.
					listMultipleInput.SetPlaceholderText((IEnumerable)newValue);
				}
			}
		}
		catch (Exception ex)
		{
			Log.Logger.ForContext<WelnelorListMultipleInput>().Error(ex, "OnSelectedItemsChanged failed for {OldValue} - {NewValue}", oldValue, newValue);
		}
	}

	/// <summary>
	/// A null argument falls back to SelectedItems; if both are null the label is left as it is.
	/// Null entries are dropped before counting, so {null, "A"} shows "A", {"A", "B", "C"} shows "3
	/// items selected", and an empty set shows "Please select" when editable.
	/// </summary>
	private void SetPlaceholderText(IEnumerable selectedItems = null)
	{
		try
		{
			if (selectedItems == null && SelectedItems == null)
			{
				return;
			}

			selectedItems ??= SelectedItems;

			var list = new List<object>();
			foreach (var item in selectedItems)
			{
				if (item != null)
				{
					list.Add(item);
				}
			}

			if (!list.Any())
			{
				_placeholderLabel.Text = IsEditable ? "Please select" : "No selection available";
			}
			else if (list.Count() == 1)
			{
				var item = list.First();
				_placeholderLabel.Text = item.ToString();
			}
			else
			{
				_placeholderLabel.Text = $"{list.Count()} items selected";
			}
		}
		catch (Exception e)
		{
			_logger.Error(e, "SetPlaceholderText failed for {SelectedItems}", selectedItems);
		}
	}


	private readonly Button _button;
	private readonly Label _placeholderLabel = new();
	private ILogger _logger;

	public WelnelorListMultipleInput()
	{
		// The label starts without text and stays empty until SetPlaceholderText runs with a
		// non-null collection.
		_logger = Log.Logger.ForContext<WelnelorListMultipleInput>();
		_placeholderLabel.VerticalTextAlignment = TextAlignment.Center;

		PropertyChanged += HandlePropertyChanged;

		_button = new Microsoft.Maui.Controls.Button { BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent };
		_button.Clicked += async (sender, args) =>
		{
			WeakReferenceMessenger.Default.Send("WelnelorControlHideKeyboard");
			// Editable: the sheet lists every item in Items and receives the SelectedItems
			// instance as the current selection.
			if (IsEditable)
			{
				await WelnelorServiceProvider.ServiceProvider.GetRequiredService<IPageServiceBase>().DisplaySheetMultiSelection(Items, SelectedItems, IsEditable);
			}
			else
			{
				// Read-only: only the existing selections are shown, with no selection collection
				// and editing off; a null or empty selection makes the tap do nothing beyond the
				// keyboard message.
				if (SelectedItems?.Any() == true)
				{
					await WelnelorServiceProvider.ServiceProvider.GetRequiredService<IPageServiceBase>().DisplaySheetMultiSelection(SelectedItems, default, false);
				}
			}
		};

		var content = new Microsoft.Maui.Controls.Grid
		{
			Children = { _placeholderLabel, _button },
			HeightRequest = 20
		};

		_inputContentView.Content = content;
	}

	/// <summary>
	/// The empty-selection wording depends on IsEditable, so changing it redraws the label.
	/// </summary>
	private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
	{
		switch (args.PropertyName)
		{
			case null:
				return;
			case nameof(IsEditable):
				SetPlaceholderText();
				break;
			default:
				break;
		}
	}
}
