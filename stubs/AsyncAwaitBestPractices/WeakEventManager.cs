// Stand-in for AsyncAwaitBestPractices (WeakEventManager<TEventArgs>), which is not served here.
using System.Reflection;
using System.Runtime.CompilerServices;

namespace AsyncAwaitBestPractices;

/// <summary>
/// Holds event handlers by weak reference to their targets, so a subscriber can be collected
/// without unsubscribing; handlers of collected targets are dropped when the event is raised.
/// </summary>
public class WeakEventManager<TEventArgs>
{
    private readonly Dictionary<string, List<Subscription>> _subscriptions = new();

    /// <summary>
    /// An empty or blank eventName is kept here as a key like any other, in adding and in removing;
    /// the package throws ArgumentNullException for it.
    /// </summary>
    public void AddEventHandler(EventHandler<TEventArgs> handler, [CallerMemberName] string eventName = "")
    {
        ArgumentNullException.ThrowIfNull(handler);

        lock (_subscriptions)
        {
            if (!_subscriptions.TryGetValue(eventName, out var subscriptions))
            {
                subscriptions = new List<Subscription>();
                _subscriptions.Add(eventName, subscriptions);
            }

            var target = handler.Target is null ? null : new WeakReference(handler.Target);
            subscriptions.Add(new Subscription(target, handler.GetMethodInfo()));
        }
    }

    public void RemoveEventHandler(EventHandler<TEventArgs> handler, [CallerMemberName] string eventName = "")
    {
        ArgumentNullException.ThrowIfNull(handler);

        lock (_subscriptions)
        {
            if (!_subscriptions.TryGetValue(eventName, out var subscriptions))
            {
                return;
            }

            var method = handler.GetMethodInfo();
            var index = subscriptions.FindLastIndex(s => s.Method == method && ReferenceEquals(s.Target?.Target, handler.Target));
            if (index >= 0)
            {
                subscriptions.RemoveAt(index);
            }
        }
    }

    public void RaiseEvent(object sender, TEventArgs eventArgs, string eventName)
    {
        var toRaise = new List<(object Target, MethodInfo Method)>();

        lock (_subscriptions)
        {
            if (!_subscriptions.TryGetValue(eventName, out var subscriptions))
            {
                return;
            }

            subscriptions.RemoveAll(s => s.Target is not null && !s.Target.IsAlive);
            foreach (var subscription in subscriptions)
            {
                var target = subscription.Target?.Target;
                if (subscription.Target is null || target is not null)
                {
                    toRaise.Add((target, subscription.Method));
                }
            }
        }

        foreach (var (target, method) in toRaise)
        {
            method.Invoke(target, new[] { sender, eventArgs });
        }
    }

    private sealed record Subscription(WeakReference Target, MethodInfo Method);
}
