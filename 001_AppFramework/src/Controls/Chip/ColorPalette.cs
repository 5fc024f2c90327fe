namespace AppFramework.Controls.Chip
{
    /// <summary>
    /// Color palette options for chips
    /// </summary>
    public enum ColorPalette
    {
        /// <summary>
        /// Listed first, so it is zero and any unset value.
        /// </summary>
        Default,

        Red,

        Emerald,

        Blue,

        Amber,

        /// <summary>
        /// Keeps the chip's own colours.
        /// </summary>
        Inherit,

        Success,

        Warning,

        Danger
    }
}
