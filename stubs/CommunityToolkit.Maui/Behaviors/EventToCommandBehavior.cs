// Stand-in for CommunityToolkit.Maui.Behaviors (EventToCommandBehavior), which is not served here.
// When the attached view raises the event named EventName, the behaviour runs Command with the
// event's args (cast to TType in the generic form). It takes the view's BindingContext, so the
// Command binding reads the same page model as the view.
using System.Reflection;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty = BindableProperty.Create(
        nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public string EventName
    {
        get => (string)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    private EventInfo _eventInfo;
    private Delegate _eventHandler;

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));

        _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event named {EventName} on {bindable.GetType()}.");
        var handlerMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic);
        _eventHandler = handlerMethod.CreateDelegate(_eventInfo.EventHandlerType, this);
        _eventInfo.AddEventHandler(bindable, _eventHandler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _eventInfo?.RemoveEventHandler(bindable, _eventHandler);
        _eventInfo = null;
        _eventHandler = null;
        RemoveBinding(BindingContextProperty);
        base.OnDetachingFrom(bindable);
    }

    private void OnEventRaised(object sender, object eventArgs)
    {
        var parameter = GetCommandParameter(eventArgs);
        if (Command?.CanExecute(parameter) == true)
        {
            Command.Execute(parameter);
        }
    }

    protected virtual object GetCommandParameter(object eventArgs) => eventArgs;
}

public class EventToCommandBehavior<TType> : EventToCommandBehavior
{
    protected override object GetCommandParameter(object eventArgs) => eventArgs is TType typed ? typed : default(TType);
}
