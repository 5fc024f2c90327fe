/*
 * Plays the platform's part for MAUI's alert, action sheet and prompt. WindowServices builds a
 * service provider that answers MAUI's keyed lookups for the three dialog delegates and passes
 * every other request to the app's services. Each delegate records an open dialog with its buttons
 * and returns a task that stays pending. Read puts every open dialog on the screen tree. Tapping a
 * button removes its dialog and completes the task with that button's answer, which resumes the
 * app code awaiting it.
 */
using System.Reflection;
using Microsoft.Maui.Controls.Internals;

namespace PhoneHost;

/// <summary>
/// The platform's own dialogs: what MAUI's DisplayAlert, DisplayActionSheet and DisplayPrompt
/// show. MAUI hands them to the platform through delegates it looks up in the window's services
/// (AlertManager's delegate convention); here they stay open until a tap answers them.
/// </summary>
public sealed class PhoneDialogs
{
    /// <summary>
    /// Dialogs in the order they were shown; AnyOpen is true while any of them still awaits an
    /// answer.
    /// </summary>
    readonly List<Dialog> _open = new();

    public bool AnyOpen => _open.Count > 0;

    /// <summary>The services of the window: the app's, plus the three dialog delegates.</summary>
    public IServiceProvider WindowServices(IServiceProvider appServices)
    {
        // The keys are read from AlertManager's static fields, public or not, so they are the ones
        // MAUI itself looks up; throwOnError makes a missing type fail at once.
        var keys = typeof(Window).Assembly.GetType("Microsoft.Maui.Controls.Platform.AlertManager", throwOnError: true)!;
        string Key(string name) => (string)keys.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.GetValue(null)!;
        return new Services(appServices, new Dictionary<(Type, object), object>
        {
            [(typeof(Func<Page, AlertArguments, Task<bool>>), Key("DisplayAlertServiceKey"))] = (Func<Page, AlertArguments, Task<bool>>)ShowAlert,
            [(typeof(Func<Page, ActionSheetArguments, Task<string>>), Key("DisplayActionSheetServiceKey"))] = (Func<Page, ActionSheetArguments, Task<string>>)ShowActionSheet,
            [(typeof(Func<Page, PromptArguments, Task<string>>), Key("DisplayPromptServiceKey"))] = (Func<Page, PromptArguments, Task<string>>)ShowPrompt,
        });
    }

    /// <summary>Adds each open dialog, with its buttons, to the screen.</summary>
    public void Read(ScreenNode screen, ScreenReader reader)
    {
        // Walks a copy because a button's Tap removes its dialog from _open.
        foreach (var dialog in _open.ToList())
        {
            var node = screen.Add(new ScreenNode("alert") { WaitsForUser = true });
            // A null or empty title or message adds no label.
            foreach (var text in new[] { dialog.Title, dialog.Message }.Where(text => !string.IsNullOrEmpty(text)))
            {
                reader.Walk(new Label { Text = text }, node);
            }
            if (dialog.Input is not null)
            {
                reader.Walk(dialog.Input, node);
            }
            foreach (var (text, answer) in dialog.Buttons)
            {
                // The node text carries the quoted button text, and the plain text is added to
                // Names so the button can also be found by it.
                var button = node.Add(new ScreenNode($"button {ScreenNode.Quote(text)}")
                {
                    Tap = () =>
                    {
                        // Removed before the answer is set, so the dialog is already gone when the
                        // awaiting code resumes.
                        _open.Remove(dialog);
                        answer();
                        return "tapped";
                    },
                });
                button.Names.Add(text);
            }
        }
    }

    Task<bool> ShowAlert(Page page, AlertArguments arguments)
    {
        var answer = new TaskCompletionSource<bool>();
        var buttons = new List<(string, Action)>();
        // With an Accept text the alert has two buttons answering true and false; without one only
        // the cancel button remains, labelled OK when Cancel is null.
        if (!string.IsNullOrEmpty(arguments.Accept))
        {
            buttons.Add((arguments.Accept, () => answer.TrySetResult(true)));
        }
        buttons.Add((arguments.Cancel ?? "OK", () => answer.TrySetResult(false)));
        _open.Add(new Dialog(arguments.Title, arguments.Message, null, buttons));
        return answer.Task;
    }

    Task<string> ShowActionSheet(Page page, ActionSheetArguments arguments)
    {
        var answer = new TaskCompletionSource<string>();
        // Buttons run destruction, the others, then cancel, dropping null or empty texts; the
        // answer is the tapped text. With Destruction "Delete", Buttons ["Edit"] and Cancel null,
        // the buttons are Delete and Edit.
        var buttons = new[] { arguments.Destruction }.Concat(arguments.Buttons ?? Array.Empty<string>()).Append(arguments.Cancel)
            .Where(text => !string.IsNullOrEmpty(text))
            .Select(text => (text, (Action)(() => answer.TrySetResult(text))))
            .ToList();
        _open.Add(new Dialog(arguments.Title, null, null, buttons));
        return answer.Task;
    }

    Task<string> ShowPrompt(Page page, PromptArguments arguments)
    {
        var answer = new TaskCompletionSource<string>();
        // A negative MaxLength is taken as no limit.
        var input = new Entry
        {
            Placeholder = arguments.Placeholder,
            Text = arguments.InitialValue,
            MaxLength = arguments.MaxLength < 0 ? int.MaxValue : arguments.MaxLength,
            Keyboard = arguments.Keyboard,
        };
        // Accept answers with the entry's text at the moment of the tap, cancel with null.
        var buttons = new List<(string, Action)>
        {
            (arguments.Accept, () => answer.TrySetResult(input.Text)),
            (arguments.Cancel, () => answer.TrySetResult(null!)),
        };
        _open.Add(new Dialog(arguments.Title, arguments.Message, input, buttons));
        return answer.Task;
    }

    sealed record Dialog(string? Title, string? Message, Entry? Input, List<(string Text, Action Answer)> Buttons);

    sealed class Services(IServiceProvider inner, Dictionary<(Type, object), object> keyed) : IServiceProvider, IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => inner.GetService(serviceType);

        /// <summary>
        /// Answered here only for one of the three dialog keys with its exact delegate type; any
        /// other key goes to the app's provider, and yields null when that provider is not keyed.
        /// </summary>
        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            serviceKey is not null && keyed.TryGetValue((serviceType, serviceKey), out var service)
                ? service
                : (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        /// <summary>
        /// Throws only when neither this table nor the app's provider has the keyed service.
        /// </summary>
        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType} keyed {serviceKey}");
    }
}
