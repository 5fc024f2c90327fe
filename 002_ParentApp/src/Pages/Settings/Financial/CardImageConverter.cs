using System.Globalization;

namespace ParentApp.Pages.Settings.Financial;

/// <summary>
/// Card type number to its logo file: 1 Visa, 2 American Express, any other MasterCard (the same
/// numbering the checkout uses for saved cards).
/// </summary>
public class CardImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch (value)
        {
            case 1:
                return ImageSource.FromFile("visa.png");
            case 2:
                return ImageSource.FromFile("americanExpress.png");
            default:
                return ImageSource.FromFile("masterCard.jpg");
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
