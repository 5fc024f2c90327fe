/*
 * Shows a label with a transparent button stacked above it in a grid, so a tap on the input area
 * lands on the button. A click runs Command with a null parameter when one is set and then raises
 * InputTapped, so callers can react through a bound command, an event handler, or both.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace AppFramework.Controls.WelnelorInput;

/// <summary>
/// Welnelor button input which contains button to trigger click 
/// </summary>
public class WelnelorButtonInput : WelnelorInputBase
{
	#region  [Properties]
	public static readonly BindableProperty TextProperty = BindableProperty.Create(propertyName: nameof(Text),
	returnType: typeof(string),
	declaringType: typeof(WelnelorButtonInput),
	defaultValue: "Please select",
	defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Hides an inherited Text member. The ordinal equality check skips SetValue when the new
	/// string is identical, so an unchanged value raises no change.
	/// </summary>
	public new string Text
	{
		get => (string)GetValue(TextProperty);

		set
		{
			if (string.Equals(Text, value, StringComparison.Ordinal))
			{
				return;
			}

			SetValue(TextProperty, value);
			OnPropertyChanged(nameof(Text));
		}
	}
	public static readonly BindableProperty CommandProperty = BindableProperty.Create(
	propertyName: nameof(Command),
	returnType: typeof(ICommand),
	declaringType: typeof(WelnelorButtonInput),
	defaultBindingMode: BindingMode.TwoWay);

	public ICommand Command
	{
		get => (ICommand)GetValue(CommandProperty);

		set
		{
			if (Equals(Command, value))
			{
				return;
			}

			SetValue(CommandProperty, value);
			OnPropertyChanged(nameof(Command));
		}
	}
	#endregion

	#region [Field Declaration]
	private readonly Label _placeholderLabel;
	private readonly Button _button;
	public event EventHandler InputTapped;
	#endregion

	public WelnelorButtonInput()
	{
		_placeholderLabel = new Label
		{
			VerticalTextAlignment = TextAlignment.Center,
			FontFamily = "Inter-500",
			TextColor = Color.FromHex("475568"),
			FontSize = 12,
		};

		// No binding source is given, so the "Text" path resolves against the label's inherited
		// BindingContext, not against this control's Text unless that context is the control
		// itself.
		_placeholderLabel.SetBinding(Label.TextProperty, nameof(Text));

		_button = new Button
		{
			BackgroundColor = Colors.Transparent
		};

		_button.Clicked += async (sender, args) =>
		{
			if (Command is not null)
			{
				Command.Execute(null);
			}

			// Runs after Command, so InputTapped handlers see any state the command has already
			// changed.
			OnInputTapped(null);
		};

		_inputContentView.Content = new Grid
		{
			Children =
			{
				_placeholderLabel,
				_button
			},
			HeightRequest = 20,
		};
	}

	protected virtual void OnInputTapped(EventArgs e)
	{
		InputTapped?.Invoke(this, e);
	}
}
