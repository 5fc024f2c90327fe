using Microsoft.Maui.Handlers;

namespace AppFramework.HandlerMappers;

/// <summary>
/// While on, entries drawn from then on lose the platform's own underline/border: the framework's
/// inputs draw their own frame around the entry.
/// </summary>
public static class EntryHandlerMapper
{
    private static bool _isEnabled;

    public static void Init(bool enable)
    {
        _isEnabled = enable;
    }

    internal static void Map(IEntryHandler handler, IEntry entry)
    {
        if (!_isEnabled)
        {
            return;
        }

#if ANDROID
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
#elif IOS || MACCATALYST
        handler.PlatformView.BorderStyle = UIKit.UITextBorderStyle.None;
#endif
    }
}
