using Microsoft.Maui.Handlers;

namespace AppFramework.HandlerMappers;

/// <summary>
/// While on, editors drawn from then on lose the platform's own underline: the framework's inputs
/// draw their own frame around the editor.
/// </summary>
public static class EditorHandlerMapper
{
    private static bool _isEnabled;

    public static void Init(bool enable)
    {
        _isEnabled = enable;
    }

    internal static void Map(IEditorHandler handler, IEditor editor)
    {
        if (!_isEnabled)
        {
            return;
        }

#if ANDROID
        handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
#endif
    }
}
