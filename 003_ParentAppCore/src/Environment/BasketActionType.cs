/*
 * Lists basket actions: adding, removing one item, or removing all.
 */
namespace ParentApp.Core.Environment
{
    public enum BasketActionType
    {
        Add,
        Remove,
        RemoveAll
    }
}
