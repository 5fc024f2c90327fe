/*
 * Shows an on/off input made of a text label with a Switch to its right. IsSelected and the switch
 * stay in step in both directions: toggling the switch writes IsSelected, and a change to
 * IsSelected, for example from a two-way binding, sets IsToggled and resets State to Normal. The
 * round trip stops because IsSelected ignores equal values.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Serilog;
using Serilog.Core;

namespace AppFramework.Controls.WelnelorInput;

public partial class WelnelorSwitchInput : WelnelorInputBase
{
	/// <summary>
	/// Defaults to an empty string rather than null.
	/// </summary>
	public static readonly BindableProperty TextProperty = BindableProperty.Create(
		nameof(Text),
		typeof(string),
		typeof(WelnelorSwitchInput),
		defaultBindingMode: BindingMode.OneWay,
		defaultValue: string.Empty);

	public string Text
	{
		get => (string)GetValue(TextProperty);
		set
		{
			if (Text == value)
			{
				return;
			}

			SetValue(TextProperty, value);
			OnPropertyChanged();
		}
	}

	public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
		nameof(IsSelected),
		typeof(bool),
		typeof(WelnelorSwitchInput),
		defaultValue: false,
		defaultBindingMode: BindingMode.TwoWay,
		propertyChanged: OnIsSelectedChanged);

	public bool IsSelected
	{
		get => (bool)GetValue(IsSelectedProperty);
		set
		{
			if (IsSelected == value)
			{
				return;
			}

			SetValue(IsSelectedProperty, value);
			OnPropertyChanged();
		}
	}

	private static void OnIsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is WelnelorSwitchInput input)
		{
			// Setting IsToggled to the value it already has is how a toggle made by the user ends,
			// since _switch_Toggled triggered this change.
			input._switch.IsToggled = (bool)newValue;
			input.State = Core.Models.Controls.InputState.Normal;
		}
	}

	private Label _placeholderLabel;
	private Switch _switch;


	public WelnelorSwitchInput()
	{
		_placeholderLabel = new Label
		{
			VerticalTextAlignment = TextAlignment.Center,
			FontFamily = "Inter-500",
			TextColor = Microsoft.Maui.Graphics.Color.FromHex("475568"),
			FontSize = 12
		};

		// The path "Text" is resolved against the label's BindingContext, which it inherits
		// through the visual tree.
		_placeholderLabel.SetBinding(Label.TextProperty, "Text");

		_switch = new Switch();
		_switch.Toggled += _switch_Toggled;
		_switch.VerticalOptions = LayoutOptions.Center;

		// The first column takes the remaining width for the label, and the second sizes itself to
		// the switch.
		var content = new Grid
		{
			HeightRequest = 20,
			ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = GridLength.Auto } }
		};
		content.Add(_placeholderLabel, 0, 0);
		content.Add(_switch, 1, 0);

		_inputContentView.Content = content;
	}

	/// <summary>
	/// Writing IsSelected raises OnIsSelectedChanged, which sets the switch back to the same value
	/// and puts State back to Normal.
	/// </summary>
	private void _switch_Toggled(object? sender, ToggledEventArgs e)
	{
		IsSelected = e.Value;
	}
}
