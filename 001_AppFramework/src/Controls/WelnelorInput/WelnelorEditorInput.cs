/*
 * Wraps a multi-line Editor in the base input's content view and binds its text, placeholder and
 * length limit by path. Editor focus events set State to Active or Default and mirror the focus
 * into HasFocus, while a HasFocus change from outside calls Focus or Unfocus on the editor, so
 * focus can be driven from both sides. Each text edit runs TextChangedCommand with the event args,
 * and a tap anywhere on the control focuses the editor.
 */
using System.Windows.Input;
using AppFramework.Core.Models.Controls;

namespace AppFramework.Controls.WelnelorInput;

public class WelnelorEditorInput : WelnelorInputBase
{
	#region [Properties]
	public static readonly BindableProperty TextProperty = BindableProperty.Create(
		propertyName: nameof(Text),
		returnType: typeof(string),
		declaringType: typeof(WelnelorEditorInput),
		defaultValue: string.Empty,
		defaultBindingMode: BindingMode.TwoWay);

	public string Text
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

	public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
		propertyName: nameof(PlaceholderText),
		returnType: typeof(string),
		declaringType: typeof(WelnelorEditorInput),
		defaultValue: string.Empty,
		defaultBindingMode: BindingMode.OneWay);

	public string PlaceholderText
	{
		get => (string)GetValue(PlaceholderTextProperty);

		set
		{
			if (string.Equals(PlaceholderText, value, StringComparison.Ordinal))
			{
				return;
			}

			SetValue(PlaceholderTextProperty, value);
			OnPropertyChanged(nameof(PlaceholderText));
		}
	}

	/// <summary>
	/// Defaults to int.MaxValue, so no practical limit applies until a smaller value is set.
	/// </summary>
	public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(
		propertyName: nameof(MaxLength),
		returnType: typeof(int),
		declaringType: typeof(WelnelorEditorInput),
		defaultValue: int.MaxValue,
		defaultBindingMode: BindingMode.OneWay);

	public int MaxLength
	{
		get => (int)GetValue(MaxLengthProperty);

		set
		{
			if (MaxLength == value)
			{
				return;
			}

			SetValue(MaxLengthProperty, value);
			OnPropertyChanged(nameof(MaxLength));
		}
	}

	public static readonly BindableProperty HasFocusProperty = BindableProperty.Create(
		propertyName: nameof(HasFocus),
		returnType: typeof(bool),
		declaringType: typeof(WelnelorEditorInput),
		defaultValue: false,
		defaultBindingMode: BindingMode.TwoWay,
		propertyChanged: OnHasFocusChanged);

	public bool HasFocus
	{
		get => (bool)GetValue(HasFocusProperty);

		set
		{
			if (HasFocus == value)
			{
				return;
			}

			SetValue(HasFocusProperty, value);
			OnPropertyChanged(nameof(HasFocus));
		}
	}

	/// <summary>
	/// Returns early when the editor's focus already matches. Without this, a Focused event that
	/// sets HasFocus to true would lead this callback to call Focus again.
	/// </summary>
	private static void OnHasFocusChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if(bindable is not WelnelorEditorInput input)
		{
			return;
		}

		if((bool)newValue == input._editor.IsFocused)
		{
			return;
		}

		if((bool)newValue)
		{
			input._editor.Focus();
		}
		else
		{
			input._editor.Unfocus();
		}
	}

	public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(
		propertyName: nameof(TextChangedCommand),
		returnType: typeof(ICommand),
		declaringType: typeof(WelnelorEditorInput),
		defaultBindingMode: BindingMode.OneWay);

	public ICommand TextChangedCommand
	{
		get => (ICommand)GetValue(TextChangedCommandProperty);

		set
		{
			if (Equals(TextChangedCommand, value))
			{
				return;
			}

			SetValue(TextChangedCommandProperty, value);
			OnPropertyChanged(nameof(TextChangedCommand));
		}
	}
	#endregion

	#region [Field Declarations]
	private readonly Editor _editor;
	#endregion

	public WelnelorEditorInput()
	{
		_editor = new Editor
		{
			FontSize = 14,
			FontFamily = "Inter-500",
			TextColor = Color.FromArgb("#475568"),
			PlaceholderColor = Color.FromArgb("#CBD5E0"),
			IsSpellCheckEnabled = false,
			IsTextPredictionEnabled = false,
		};

		// No source is set, so these paths resolve against the editor's inherited BindingContext,
		// not this control's own properties unless that context is the control itself.
		_editor.SetBinding(Editor.TextProperty, nameof(Text), BindingMode.TwoWay);
		_editor.SetBinding(Editor.PlaceholderProperty, nameof(PlaceholderText), BindingMode.OneWay);
		_editor.SetBinding(Editor.MaxLengthProperty, nameof(MaxLength), BindingMode.OneWay);
		// Fixed height, so the editor scrolls rather than grows as lines are added.
		_editor.HeightRequest = 100;
		_editor.Focused += (sender, args) =>
		{
			State = InputState.Active;
		};

		_editor.Unfocused += (sender, args) =>
		{
			State = InputState.Default;
		};

        // Subscribed after the State handlers, so on focus State is already Active when HasFocus
        // turns true, and two-way bindings see both values.
        _editor.Focused += (sender, args) =>
        {
            HasFocus = true;
        };

        _editor.Unfocused += (sender, args) =>
        {
            HasFocus = false;
        };

        // The args carry both the old and the new text, so the command can compare them.
        _editor.TextChanged += (sender, args) =>
		{
			// Notify TextChanged to subscribers if any
			TextChangedCommand?.Execute(args);
		};

		_inputContentView.Content = _editor;

		// Tapped comes from the base control. Focusing here raises the Focused handlers above,
		// which then set State and HasFocus.
		Tapped += (sender, args) =>
		{
			_editor.Focus();
		};
	}
}
