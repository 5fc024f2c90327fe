// Stand-in for CommunityToolkit.Maui.Core.Platform (KeyboardExtensions), which is not served here.
// There is no soft keyboard on this machine (no platform view behind the text input), so, as the
// toolkit does without a platform view, showing and hiding do nothing and report false.
namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        return Task.FromResult(false);
    }

    public static Task<bool> ShowKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        return Task.FromResult(false);
    }

    public static bool IsSoftKeyboardShowing(this ITextInput targetView) => false;
}
