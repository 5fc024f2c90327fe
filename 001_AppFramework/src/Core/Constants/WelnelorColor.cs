/*
 * Colour lookups by string key are gathered here. A colour renamed in WelnelorColors.xaml must be
 * renamed here too, or lookups by the old key find nothing.
 */
namespace AppFramework.Core.Constants;

/// <summary>
/// Resource keys of the colours in WelnelorColors.xaml.
/// </summary>
public static class WelnelorColor
{
    public const string PrimaryBlue500 = "PrimaryBlue500";
    public const string BlueGray500 = "BlueGray500";
    public const string BlueGray600 = "BlueGray600";
    public const string SecondaryEmerald500 = "SecondaryEmerald500";
    public const string TertiaryAmber500 = "TertiaryAmber500";
    public const string TertiaryRed500 = "TertiaryRed500";
}
