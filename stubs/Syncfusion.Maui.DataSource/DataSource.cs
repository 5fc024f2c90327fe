// Stand-in for Syncfusion.Maui.DataSource (DataSource and GroupResult), which is not served here.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.DataSource;

/// <summary>
/// The grouping a list applies to its items; the list regroups when GroupDescriptors changes.
/// </summary>
public class DataSource
{
    public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new();

    /// <summary>
    /// The items in groups by the first descriptor's key, in the order the keys first appear.
    /// </summary>
    public IReadOnlyList<GroupResult> GroupItems(IEnumerable<object> items)
    {
        var descriptor = GroupDescriptors.First();
        return items
            .GroupBy(descriptor.GetKey)
            .Select(group => new GroupResult(group.Key, group.ToList()))
            .ToList();
    }
}

/// <summary>
/// One group of a grouped list: the binding context of the group header.
/// </summary>
public class GroupResult
{
    public GroupResult(object key, IReadOnlyList<object> items)
    {
        Key = key;
        Items = items;
    }

    public object Key { get; }

    public IReadOnlyList<object> Items { get; }

    public int Count => Items.Count;
}
