// Stand-in for Syncfusion.Maui.Core (SfBadgeView, BadgeSettings, BadgeType, BadgeIcon), which is not
// served here. The view shows its Content; its BadgeSettings share its BindingContext, so their
// bound Icon follows the page model. The badge itself is not drawn.
namespace Syncfusion.Maui.Core;

public class SfBadgeView : ContentView
{
    public static readonly BindableProperty BadgeSettingsProperty = BindableProperty.Create(
        nameof(BadgeSettings), typeof(BadgeSettings), typeof(SfBadgeView), propertyChanged: OnBadgeSettingsChanged);

    public BadgeSettings BadgeSettings
    {
        get => (BadgeSettings)GetValue(BadgeSettingsProperty);
        set => SetValue(BadgeSettingsProperty, value);
    }

    private static void OnBadgeSettingsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue is BadgeSettings badgeSettings)
        {
            SetInheritedBindingContext(badgeSettings, bindable.BindingContext);
        }
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BadgeSettings is not null)
        {
            SetInheritedBindingContext(BadgeSettings, BindingContext);
        }
    }
}

public class BadgeSettings : Element
{
    public static readonly BindableProperty TypeProperty = BindableProperty.Create(
        nameof(Type), typeof(BadgeType), typeof(BadgeSettings), BadgeType.None);

    public static readonly BindableProperty IconProperty = BindableProperty.Create(
        nameof(Icon), typeof(BadgeIcon), typeof(BadgeSettings), BadgeIcon.None);

    public BadgeType Type
    {
        get => (BadgeType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    public BadgeIcon Icon
    {
        get => (BadgeIcon)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }
}

/// <summary>
/// Only three of the library's badge types are here. Syncfusion's BadgeType also has others, such
/// as Primary and Success.
/// </summary>
public enum BadgeType
{
    None,
    Error,
    Secondary
}

public enum BadgeIcon
{
    None,
    Dot,
    ShoppingBag,
    ShoppingBagFilled
}
