// Stand-in for Syncfusion.Maui.DataSource (GroupDescriptor), which is not served here.
namespace Syncfusion.Maui.DataSource;

/// <summary>
/// How a list groups its items: by KeySelector when it is set, else by the value of the
/// property named PropertyName.
/// </summary>
public class GroupDescriptor
{
    public string PropertyName { get; set; }

    public Func<object, object> KeySelector { get; set; }

    public object GetKey(object item)
    {
        if (KeySelector is not null)
        {
            return KeySelector(item);
        }

        return item?.GetType().GetProperty(PropertyName)?.GetValue(item);
    }
}
