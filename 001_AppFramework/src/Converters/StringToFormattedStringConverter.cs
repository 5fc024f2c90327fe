/*
 * Turns plain text into a FormattedString in which each web address becomes a blue, underlined,
 * tappable span and the text between stays plain. Convert strips [url] markers and finds addresses
 * with ExtractUrls' regex. It then walks them in order, using lastIndex as a cursor to emit the
 * gap before each link and the tail after the last. Tapping a link calls OpenUrl, which resolves
 * the page service from a static service provider.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace AppFramework.Converters;

public class StringToFormattedStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var text = (string)value;
        
        text = text.Replace("[url]", "");
        text = text.Replace("[/url]", "");

        FormattedString formattedString = new FormattedString();
        int lastIndex = 0;

        var urls = ExtractUrls(text);

        foreach(var url in urls)
        {
            var startIndex = text.IndexOf(url, lastIndex);
            if(startIndex > lastIndex)
            {
                formattedString.Spans.Add(new Span
                {
                    Text = text.Substring(lastIndex, startIndex - lastIndex)
                });
            }


            formattedString.Spans.Add(new Span
            {
                Text = url,
                TextColor = Colors.Blue,
                TextDecorations = TextDecorations.Underline,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = new Command(() => OpenUrl(url)),
                    }
                }
            });
            // Moves the cursor past the link so the next gap starts right after it.
            lastIndex = startIndex + url.Length;
        }

        if(lastIndex < text.Length)
        {
            formattedString.Spans.Add(new Span()
            {
                Text = text.Substring(lastIndex)
            });
        }

        return formattedString;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    public void OpenUrl(string url)
    {
        var pageService = WelnelorServiceProvider.ServiceProvider.GetRequiredService<IPageServiceBase>();

        pageService.OpenWebUriAsync(url);
    }

    private List<string> ExtractUrls(string text)
    {
        var urlPattern = new Regex(@"(http|https)\:\/\/[^\s/$.?#].[^\s]*|www\.[^\s/$.?#].[^\s]*", RegexOptions.Compiled);

        var urls = new List<string>();

        foreach(Match match in urlPattern.Matches(text))
        {
            urls.Add(match.Value);
        }

        return urls;
    }
}
