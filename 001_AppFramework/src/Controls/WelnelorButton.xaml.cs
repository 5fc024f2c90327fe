/*
 * A content view that wraps an inner button named ButtonMain and exposes bindable properties for
 * its text, colour, font, side images and icons, badge, mark and command. Each property setter
 * returns early when the new value equals the current one; otherwise it stores the value and
 * raises a change notification. The Badge and IsMarked callbacks toggle GridBadge and EllipseMark.
 * Whichever of the two was most recently turned on hides the other. Assigning a Command moves the
 * CanExecuteChanged subscription to the new command. Clicks on ButtonMain run the command first
 * and then raise Clicked, and presses switch the visual state.
 */
using System.Windows.Input;

namespace AppFramework.Controls
{
    public partial class WelnelorButton : ContentView
    {
        /// <summary>
        /// Defaults to an empty string rather than null, so a fresh control reads Text as "".
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(WelnelorButton),
            string.Empty,
            BindingMode.OneWay,
            propertyChanged: OnTextChanged);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Uses an ordinal comparison, so "OK" and "ok" count as different values and both
                // get stored. An equal value skips both SetValue and OnPropertyChanged.
                if (string.Equals(Text, value, StringComparison.Ordinal))
                    return;
                SetValue(TextProperty, value);
                OnPropertyChanged();
            }
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// No default colour is supplied, so TextColor reads null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor),
            typeof(Color),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay,
            defaultValue: null);

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set
            {
                if (object.Equals(TextColor, value))
                    return;
                SetValue(TextColorProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to -1.0. The setter compares doubles exactly, so only a bit-identical value is
        /// skipped.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize),
            typeof(double),
            typeof(WelnelorButton),
            -1.0,
            BindingMode.OneWay);

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set
            {
                if (FontSize == value)
                    return;
                SetValue(FontSizeProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
            nameof(FontFamily),
            typeof(string),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay);

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set
            {
                if (string.Equals(FontFamily, value, StringComparison.Ordinal))
                    return;
                SetValue(FontFamilyProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty LeftImageProperty = BindableProperty.Create(
            nameof(LeftImage),
            typeof(ImageSource),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay);

        public ImageSource LeftImage
        {
            get => (ImageSource)GetValue(LeftImageProperty);
            set
            {
                if (object.Equals(LeftImage, value))
                    return;
                SetValue(LeftImageProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// OneTime mode means that a binding on this property takes the source value once, and
        /// later source changes do not reach the icon.
        /// </summary>
        public static readonly BindableProperty LeftIconProperty = BindableProperty.Create(
            nameof(LeftIcon),
            typeof(string),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneTime);

        public string LeftIcon
        {
            get => (string)GetValue(LeftIconProperty);
            set
            {
                if (string.Equals(LeftIcon, value, StringComparison.Ordinal))
                    return;
                SetValue(LeftIconProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty RightImageProperty = BindableProperty.Create(
            nameof(RightImage),
            typeof(ImageSource),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay);

        public ImageSource RightImage
        {
            get => (ImageSource)GetValue(RightImageProperty);
            set
            {
                if (object.Equals(RightImage, value))
                    return;
                SetValue(RightImageProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Like LeftIcon, this property uses OneTime binding, so only the first bound value is
        /// applied.
        /// </summary>
        public static readonly BindableProperty RightIconProperty = BindableProperty.Create(
            nameof(RightIcon),
            typeof(string),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneTime);

        public string RightIcon
        {
            get => (string)GetValue(RightIconProperty);
            set
            {
                if (string.Equals(RightIcon, value, StringComparison.Ordinal))
                    return;
                SetValue(RightIconProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(
            nameof(BackgroundColor),
            typeof(Color),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The new modifier hides the inherited BackgroundColor. Code holding this control through
        /// a base-type reference reads and writes the base property, not this one.
        /// </summary>
        public new Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set
            {
                if (object.Equals(BackgroundColor, value))
                    return;
                SetValue(BackgroundColorProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty BadgeProperty = BindableProperty.Create(
            nameof(Badge),
            typeof(string),
            typeof(WelnelorButton),
            string.Empty,
            BindingMode.OneWay,
            propertyChanged: OnBadgeChanged);

        public string Badge
        {
            get => (string)GetValue(BadgeProperty);
            set
            {
                if (string.Equals(Badge, value, StringComparison.Ordinal))
                    return;
                SetValue(BadgeProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shows the badge only for a non-empty string other than "0". For example, "3" shows it
        /// and "0" or "" hides it. Showing the badge also hides the mark, but hiding the badge
        /// never brings the mark back.
        /// </summary>
        private static void OnBadgeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not WelnelorButton brmcButton) 
                return;

            if (newValue is string s)
            {
                brmcButton.GridBadge.IsVisible = !string.IsNullOrEmpty(s) && s != 0.ToString();
                if (brmcButton.GridBadge.IsVisible)
                    brmcButton.EllipseMark.IsVisible = false;
            }
            else
            {
                // A null or non-string value hides the badge and leaves the mark as it is.
                brmcButton.GridBadge.IsVisible = false;
            }
        }

        public static readonly BindableProperty IsMarkedProperty = BindableProperty.Create(
            nameof(IsMarked),
            typeof(bool),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay,
            defaultValue: false,
            propertyChanged: OnIsMarkedChanged);

        public bool IsMarked
        {
            get => (bool)GetValue(IsMarkedProperty);
            set
            {
                if (IsMarked == value)
                    return;

                SetValue(IsMarkedProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keeps the mark and the badge from both showing after the mark is switched on. For
        /// example, with Badge "5", setting IsMarked to true hides the badge. Setting IsMarked back
        /// to false then shows neither, even though Badge still holds "5".
        /// </summary>
        private static void OnIsMarkedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not WelnelorButton brmcButton)
                return;


            // Any non-bool value, such as null, hides the mark and leaves the badge untouched.
            if (newValue is not bool newMarked)
            {
                brmcButton.EllipseMark.IsVisible = false;
                return;
            }

            brmcButton.EllipseMark.IsVisible = newMarked;
            if (brmcButton.EllipseMark.IsVisible)
                brmcButton.GridBadge.IsVisible = false;
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(ICommand),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnCommandChanged);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set
            {
                if (object.Equals(Command, value))
                    return;
                SetValue(CommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Detaches the handler from the previous command before clearing the field. Without this,
        /// the old command would keep toggling this button's enabled state after being replaced.
        /// </summary>
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not WelnelorButton welnelorButton)
                return;

            if (oldValue is ICommand oldCommand && welnelorButton._canExecuteChangedHandler is not null)
                oldCommand.CanExecuteChanged -= welnelorButton._canExecuteChangedHandler;
            welnelorButton._canExecuteChangedHandler = null;

            if (newValue is not ICommand newCommand)
                return;

            // The handler captures the new command and reads CommandParameter each time the event
            // fires. A parameter changed later is therefore used on the next CanExecuteChanged.
            // The enabled state is copied to ButtonMain so that the inner button follows the outer
            // view.
            welnelorButton._canExecuteChangedHandler = (sender, args) =>
            {
                welnelorButton.IsEnabled = newCommand.CanExecute(welnelorButton.CommandParameter);
                welnelorButton.ButtonMain.IsEnabled = welnelorButton.IsEnabled;
            };
            newCommand.CanExecuteChanged += welnelorButton._canExecuteChangedHandler;
        }

        /// <summary>
        /// Holds the exact delegate that was subscribed, because the same instance is needed to
        /// unsubscribe when Command changes.
        /// </summary>
        private EventHandler? _canExecuteChangedHandler;

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(WelnelorButton),
            defaultBindingMode: BindingMode.OneWay);

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set
            {
                if (object.Equals(CommandParameter, value))
                    return;
                SetValue(CommandParameterProperty, value);
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Raised after every click of ButtonMain, whether or not a command ran.
        /// </summary>
        public event EventHandler? Clicked;

        protected virtual void OnClicked(EventArgs e)
        {
            Clicked?.Invoke(this, e);
        }

        /// <summary>
        /// InitializeComponent creates the named children ButtonMain, GridBadge and EllipseMark
        /// from the XAML part. The property callbacks and click handlers rely on those children.
        /// </summary>
        public WelnelorButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks CanExecute with the current CommandParameter before executing, so a command that
        /// refuses is skipped silently. Clicked is raised afterwards in every case, including when
        /// Command is null.
        /// </summary>
        private void ButtonMain_OnClicked(object sender, EventArgs e)
        {
            if (Command is not null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }

            OnClicked(e);
        }

        private void ButtonMain_OnPressed(object sender, EventArgs e)
        {
            // Puts this whole view, not just ButtonMain, into the "Pressed" visual state.
            VisualStateManager.GoToState(this, "Pressed");
        }

        private void ButtonMain_OnReleased(object sender, EventArgs e)
        {
            // Returns the view to the "Normal" state when the inner button is released.
            VisualStateManager.GoToState(this, "Normal");
        }
    }
}
