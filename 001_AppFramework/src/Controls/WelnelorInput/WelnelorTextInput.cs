/*
 * Wraps a single Entry in the base input's content area and exposes its text, placeholder,
 * keyboard, password and length settings as bindable properties that the entry reads through path
 * bindings. Focus flows both ways: the entry's Focused and Unfocused events set State and
 * HasFocus, while changing HasFocus from outside focuses or unfocuses the entry. Optional trailing
 * buttons use the base class's right-hand slots, a clear button in the third slot and a password
 * eye in the primary slot, each wired or unwired when its flag changes. A messenger registration
 * lets any sender dismiss the keyboard by broadcasting a fixed string.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using AppFramework.Core.Constants;
using AppFramework.Core.Models.Controls;
using AppFramework.Helpers;
using System.Windows.Input;

namespace AppFramework.Controls.WelnelorInput;

public class WelnelorTextInput : WelnelorInputBase
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text),
        typeof(string), typeof(WelnelorTextInput), string.Empty, BindingMode.TwoWay);
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set
        {
            // Ordinal comparison skips equal writes, so OnPropertyChanged fires only on a real
            // change; null and empty count as different values here.
            if (string.Equals(Text, value, StringComparison.Ordinal))
            {
                return;
            }
            SetValue(TextProperty, value);
            OnPropertyChanged();
        }
    }
    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(WelnelorTextInput),
        string.Empty, BindingMode.OneWay);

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
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty KeyboardTypeProperty = BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(WelnelorTextInput),
        Keyboard.Default, BindingMode.OneWay);
    public Keyboard KeyboardType
    {
        get => (Keyboard)GetValue(KeyboardTypeProperty);
        set
        {
            if (Equals(KeyboardType, value))
            {
                return;
            }
            SetValue(KeyboardTypeProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty KeyboardReturnKeyProperty = BindableProperty.Create(nameof(KeyboardReturnKey), typeof(ReturnType), typeof(WelnelorTextInput), 
        ReturnType.Default, BindingMode.OneWay);
    public ReturnType KeyboardReturnKey
    {
        get => (ReturnType)GetValue(KeyboardReturnKeyProperty);
        set
        {
            if (KeyboardReturnKey == value)
            {
                return;
            }
            SetValue(KeyboardReturnKeyProperty, value);
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(WelnelorTextInput),
        false, BindingMode.OneWay, propertyChanged: OnIsPasswordChanged);
    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set
        {
            if (IsPassword == value)
            {
                return;
            }
            SetValue(IsPasswordProperty, value);
            SetPasswordEyeIcon(value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Runs for every change of the value, including ones from bindings or styles that never go
    /// through the CLR setter, so the eye icon follows IsPassword however it is set.
    /// </summary>
    private static void OnIsPasswordChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorTextInput welnelorInput)
        {
            welnelorInput.SetPasswordEyeIcon((bool)newValue);
        }
    }

    public static readonly BindableProperty IsClearButtonEnabledProperty = BindableProperty.Create(
        nameof(IsClearButtonEnabled), typeof(bool), typeof(WelnelorTextInput), default(bool), BindingMode.OneWay,
        propertyChanged: OnIsClearButtonEnabledChanged);

    public bool IsClearButtonEnabled
    {
        get => (bool)GetValue(IsClearButtonEnabledProperty);
        set
        {
            if (IsClearButtonEnabled == value)
            {
                return;
            }
            SetValue(IsClearButtonEnabledProperty, value);
            SetClearButton(value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Runs on every value change, including binding-driven ones that skip the setter, so the clear
    /// button follows the flag however it is set.
    /// </summary>
    private static void OnIsClearButtonEnabledChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is WelnelorTextInput welnelorInput)
        {
             welnelorInput.SetClearButton((bool)newValue);
        }
    }

    /// <summary>
    /// Enabling assigns the icon, hooks the tap and starts tracking text so the button shows only
    /// while the entry holds text; for example, enabling with empty text leaves it hidden until the
    /// first character is typed. Disabling hides it and detaches both handlers.
    /// </summary>
    private void SetClearButton(bool isVisible)
    {
        if (isVisible)
        {
            RightThirdImage = new FontImageSource
            {
                Glyph = "\ue59b",
                FontFamily = "Regular",
                Size = 12,
                Color = ResourceHelper.FindResource<Color>(WelnelorColor.BlueGray600)
            };
            RightThirdTapped += HandleClearButtonTapped;
            if (!string.IsNullOrEmpty(_entry.Text))
            {
                IsRightThirdVisible = true;
            }
            _entry.TextChanged += EntryTextChanged;
            return;
        }
        IsRightThirdVisible = false;
        RightThirdTapped -= HandleClearButtonTapped;
        _entry.TextChanged -= EntryTextChanged;

    }

    private void EntryTextChanged(object sender, EventArgs args)
    {
        // Any non-empty text shows the clear button; going back to empty, including through the
        // clear tap, hides it again.
        IsRightThirdVisible = !string.IsNullOrEmpty(_entry.Text);
    }

    private void HandleClearButtonTapped(object sender, EventArgs args)
    {
        // Writing the entry text raises its TextChanged, so EntryTextChanged hides the button, and
        // the empty string flows out through the entry's two-way Text binding.
        _entry.Text = "";
    }

    public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(
        nameof(MaxLength), typeof(int), typeof(WelnelorTextInput), int.MaxValue, BindingMode.OneWay);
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
            OnPropertyChanged();
        }
    }

    public static readonly BindableProperty HasFocusProperty =
        BindableProperty.Create(nameof(HasFocus), typeof(bool), typeof(WelnelorTextInput), false, BindingMode.TwoWay, propertyChanged: OnHasFocusChanged);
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
            OnPropertyChanged();
        }
    }

    private static void OnHasFocusChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not WelnelorTextInput welnelorTextInput)
        {
            return;
        }
        // Returning when the entry already matches stops a loop with the Focused and Unfocused
        // handlers, which write HasFocus back: a user tap focuses the entry, HasFocus becomes
        // true, and this callback finds IsFocused already true and returns.
        if ((bool)newValue == welnelorTextInput._entry.IsFocused)
        {
            return;
        }
        if ((bool)newValue)
        {
            welnelorTextInput._entry.Focus();
            return;
        }
        welnelorTextInput._entry.Unfocus();
    }

    public static readonly BindableProperty TextChangedCommandProperty =
        BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(WelnelorTextInput), default(ICommand), BindingMode.OneWay);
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
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The text box's own TextChanged, for behaviours that run a command on each change.
    /// </summary>
    public event EventHandler<TextChangedEventArgs> TextChanged
    {
        add => _entry.TextChanged += value;
        remove => _entry.TextChanged -= value;
    }

    /// <summary>
    /// The single Entry created in the constructor; every bound property, forwarded event and
    /// keyboard call in this class goes through it.
    /// </summary>
    private readonly Entry _entry;

    public WelnelorTextInput()
    {
        _entry = new Entry()
        {
            FontSize = 14,
            FontFamily = "Inter-500",
            IsSpellCheckEnabled = false,
            IsTextPredictionEnabled = false,
            Style = (Style)Resources["InputEntryStyle"]
        };

        // Each binding names only a path, so it resolves against the entry's binding context; the
        // paths match this control's property names.
        _entry.SetBinding(Entry.TextProperty, nameof(Text), BindingMode.TwoWay);
        _entry.SetBinding(Entry.PlaceholderProperty, nameof(PlaceholderText));
        _entry.SetBinding(Entry.KeyboardProperty, nameof(KeyboardType));
        _entry.SetBinding(Entry.ReturnTypeProperty, nameof(KeyboardReturnKey));
        _entry.SetBinding(Entry.IsPasswordProperty, nameof(IsPassword));
        _entry.SetBinding(Entry.MaxLengthProperty, nameof(MaxLength));

        // Any control can broadcast the "WelnelorControlHideKeyboard" string to dismiss the
        // keyboard in every registered input; the weak registration does not keep this control
        // alive.
        WeakReferenceMessenger.Default.Register<WelnelorTextInput, string>(this, async (r, m) =>
        {
            // Exceptions from the keyboard check or hide are swallowed here, so a failed hide
            // leaves the keyboard as it was and never reaches the sender.
            try
            {
                if (m.Equals("WelnelorControlHideKeyboard"))
                {
                    // The keyboard is hidden only when it is showing, so inputs without a visible
                    // keyboard ignore the broadcast.
                    if (r._entry.IsSoftKeyboardShowing())
                    {
                        await r._entry.HideKeyboardAsync(CancellationToken.None);
                    }
                }
            }
            catch { }
        });

        // Focus changes are mirrored into two places: the base State here and HasFocus in the
        // handlers below.
        _entry.Focused += (sender, args) =>
        {
            State = InputState.Focused;
        };

        _entry.Unfocused += (sender, args) =>
        {
            State = InputState.Unfocused;
        };

        // Writing HasFocus from the entry's own events keeps a two-way bound view model in step
        // with real focus; OnHasFocusChanged then finds the entry already matching and does
        // nothing.
        _entry.Focused += (sender, args) =>
        {
            HasFocus = true;
        };

        _entry.Unfocused += (sender, args) =>
        {
            HasFocus = false;
        };

        _entry.TextChanged += (sender, args) =>
        {
            // Runs on every text change, including programmatic ones and the clear tap, with the
            // event args as the parameter; a null command is skipped and CanExecute is not
            // checked.
            TextChangedCommand?.Execute(args);
        };


        // Places the entry inside the content view supplied by WelnelorInputBase.
        _inputContentView.Content = _entry;

        Tapped += (sender, args) =>
        {
            // Tapping anywhere on the control, not only the text area, moves focus into the entry.
            _entry.Focus();
        };
    }

    public async Task ShowKeyboardAsync()
    {
        // Only asks for the keyboard; it does not focus the entry itself.
        await _entry.ShowKeyboardAsync(CancellationToken.None);
    }

    public async Task HideKeyboardAsync()
    {
        await _entry.HideKeyboardAsync(CancellationToken.None);
        // Unfocusing after the hide raises Unfocused, which sets State to Unfocused and HasFocus
        // to false.
        _entry.Unfocus();
    }



    /// <summary>
    /// Unlike SetClearButton, passing true again removes the earlier tap handler first, so one tap
    /// toggles only once.
    /// </summary>
    private void SetPasswordEyeIcon(bool isVisible)
    {
        if (isVisible)
        {
            RightPrimaryImage = new FontImageSource
            {
                Glyph = "\uf06e",
                FontFamily = "Regular",
                Size = 12,
                Color = ResourceHelper.FindResource<Color>(WelnelorColor.BlueGray500)
            };
            IsRightPrimaryVisible = true;
            RightPrimaryTapped -= HandlePasswordEyeTapped;
            RightPrimaryTapped += HandlePasswordEyeTapped;
        }
        else
        {
            IsRightPrimaryVisible = false;
            RightPrimaryTapped -= HandlePasswordEyeTapped;
        }
    }


    private void HandlePasswordEyeTapped(object sender, EventArgs args)
    {
        // Flips the entry's own IsPassword directly, so the text is masked or shown without
        // changing the control's IsPassword property or its icon.
        _entry.IsPassword = !_entry.IsPassword;
    }

}
