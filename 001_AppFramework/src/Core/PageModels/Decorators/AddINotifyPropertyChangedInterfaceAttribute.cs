namespace AppFramework.Core.PageModels.Decorators;

/// <summary>
/// Marks a page model whose properties notify their changes. The marked page models derive from
/// PageModelBase, which already implements INotifyPropertyChanged, so the mark adds nothing else.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class AddINotifyPropertyChangedInterfaceAttribute : Attribute
{
}
