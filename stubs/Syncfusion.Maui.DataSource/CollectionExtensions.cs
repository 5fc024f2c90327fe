// Stand-in for Syncfusion.Maui.DataSource.Extensions (ToObservableCollection), which is not
// served here.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.DataSource.Extensions;

public static class CollectionExtensions
{
    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
}
