/*
 * A counter control that changes an integer Value one step at a time through minus and plus taps.
 * Before each step, the bound decreasing or increasing command gets a ValueChangingEventArgs
 * holding the current value, the proposed value and CommandParameter, and it can cancel the step.
 * Any change to Value or MaxValue, and construction, calls UpdateButtons. UpdateButtons repaints
 * each button muted at its limit and active otherwise.
 */
using System.Windows.Input;
using AppFramework.Core.Models.Controls;
using AppFramework.Helpers;

namespace AppFramework.Controls;

public partial class WelnelorNumericStepper : ContentView
{
    /// <summary>
    /// Defaults to 1 and is TwoWay, so steps taken by taps flow back to the bound source; the
    /// propertyChanged callback repaints the buttons.
    /// </summary>
    public static readonly BindableProperty ValueProperty = 
        BindableProperty.Create(nameof(Value), typeof(int), typeof(WelnelorNumericStepper), 1, BindingMode.TwoWay, propertyChanged: OnValueChanged);
    public int Value
    {
        get => (int)GetValue(ValueProperty);
        set
        {
            // Returns early when unchanged. SetValue itself fires OnValueChanged, so the buttons
            // are repainted on every real change, whether it comes from a binding or a tap.
            if (Value == value) return;
            SetValue(ValueProperty, value);
            OnPropertyChanged();
        }
    }

	private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if(bindable is WelnelorNumericStepper numericStepper)
        {
            numericStepper.UpdateButtons();
        }
    }

	/// <summary>
	/// Defaults to int.MaxValue, so the plus button only reaches its muted state once a smaller
	/// limit is bound or set.
	/// </summary>
	public static readonly BindableProperty MaxValueProperty =
	    BindableProperty.Create(nameof(MaxValue), typeof(int), typeof(WelnelorNumericStepper), int.MaxValue,
	                            BindingMode.OneWay, null, OnMaxValueChanged);
	public int MaxValue
	{
		get => (int)GetValue(MaxValueProperty);
		set
		{
			if(MaxValue == value) return;
			SetValue(MaxValueProperty, value);
			OnPropertyChanged();
		}
	}

	private static void OnMaxValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if(bindable is WelnelorNumericStepper numericStepper)
        {
            numericStepper.UpdateButtons();
        }
    }

    /// <summary>
    /// Called before an increase with a ValueChangingEventArgs, not with CommandParameter directly;
    /// CanExecute is always queried with null.
    /// </summary>
    public static readonly BindableProperty ValueIncreasingCommandProperty =
        BindableProperty.Create(nameof(ValueIncreasingCommand), typeof(ICommand), typeof(WelnelorNumericStepper), null,
                                BindingMode.OneWay);
    public ICommand ValueIncreasingCommand
    {
        get => (ICommand)GetValue(ValueIncreasingCommandProperty);
        set
        {
            if (Equals(ValueIncreasingCommand, value)) return;
            SetValue(ValueIncreasingCommandProperty, value);
            OnPropertyChanged();
        }
    }
    
    public static readonly BindableProperty ValueDecreasingCommandProperty =
        BindableProperty.Create(nameof(ValueDecreasingCommand), typeof(ICommand), typeof(WelnelorNumericStepper), null,
                                BindingMode.OneWay);
    public ICommand ValueDecreasingCommand
    {
        get => (ICommand)GetValue(ValueDecreasingCommandProperty);
        set
        {
            if (Equals(ValueDecreasingCommand, value)) return;
            SetValue(ValueDecreasingCommandProperty, value);
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// Never passed to the commands on its own; it travels inside the ValueChangingEventArgs built
    /// for each tap.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(WelnelorNumericStepper), null,
                                BindingMode.OneWay);
    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set
        {
            if (Equals(CommandParameter, value)) return;
            SetValue(CommandParameterProperty, value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Value and MaxValue already hold these defaults, so both setters return early and no callback
    /// fires; the explicit UpdateButtons call paints the initial state.
    /// </summary>
    public WelnelorNumericStepper()
    {
        InitializeComponent();
        Value = 1;
        MaxValue = int.MaxValue;
        UpdateButtons();
    }

    /// <summary>
    /// Uses equality, not a range check: with MaxValue 5, Value 5 mutes plus, while Value 6 leaves
    /// it in the active colors.
    /// </summary>
    private void UpdateButtons()
    {
        if (Value == 1)
        {
            ImageMinus.Source = new FontImageSource
            {
                Glyph = "–", 
                FontFamily = "Solid",
                Size = 10,
                Color = ResourceHelper.FindResource<Color>("BlueGray400")
            };
            BorderMinus.BackgroundColor = ResourceHelper.FindResource<Color>("BlueGray200");
        }
        else
        {
            ImageMinus.Source = new FontImageSource
            {
                Glyph = "–", 
                FontFamily = "Solid",
                Size = 10,
                Color = ResourceHelper.FindResource<Color>("BlueGray00")
            };
            BorderMinus.BackgroundColor = ResourceHelper.FindResource<Color>("PrimaryBlue500");
        }
        
        if (Value == MaxValue)
        {
            ImagePlus.Source = new FontImageSource
            {
                Glyph = "+", 
                FontFamily = "Solid",
                Size = 10,
                Color = ResourceHelper.FindResource<Color>("BlueGray400")
            };
            BorderPlus.BackgroundColor = ResourceHelper.FindResource<Color>("BlueGray200");
        }
        else
        {
            ImagePlus.Source = new FontImageSource
            {
                Glyph = "+", 
                FontFamily = "Solid",
                Size = 10,
                Color = ResourceHelper.FindResource<Color>("BlueGray00")
            };
            BorderPlus.BackgroundColor = ResourceHelper.FindResource<Color>("PrimaryBlue500");
        }
    }

    /// <summary>
    /// A step needs Value not equal to 1, a command, and CanExecute(null) true. From Value 3 the
    /// args carry 3 and 2; if the handler leaves Cancel unset, Value becomes 2 and the buttons
    /// repaint.
    /// </summary>
    private void TapGestureRecognizerMinus_OnTapped(object sender, EventArgs e)
    {
        if (Value != 1 && ValueDecreasingCommand is not null && ValueDecreasingCommand.CanExecute(null))
        {
            var eventArgs =  new ValueChangingEventArgs(Value, Value - 1, CommandParameter);
            ValueDecreasingCommand.Execute(eventArgs);
            // Cancel is read as soon as Execute returns, so only a handler that sets it
            // synchronously can block the step.
            if(!eventArgs.Cancel) Value--;
        }
    }

    private void TapGestureRecognizerPlus_OnTapped(object sender, EventArgs e)
    {
        // Mirrors the minus path against MaxValue: with MaxValue 5 and Value 4, an uncancelled tap
        // sets Value to 5, and the resulting repaint mutes plus.
        if (Value != MaxValue && ValueIncreasingCommand is not null && ValueIncreasingCommand.CanExecute(null))
        {
            var eventArgs =  new ValueChangingEventArgs(Value, Value + 1, CommandParameter);
            ValueIncreasingCommand.Execute(eventArgs);
            if(!eventArgs.Cancel) Value++;
        }
    }
}
