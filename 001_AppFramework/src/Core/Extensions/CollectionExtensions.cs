/*
 * Wraps any sequence in an ObservableCollection that holds its items in enumeration order.
 */
using System.Collections.ObjectModel;

namespace AppFramework.Core.Extensions;

public static class CollectionExtensions
{
    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
    {
        return new ObservableCollection<T>(source);
    }
}
