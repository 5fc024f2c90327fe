/*
 * Lists quick-checkout modes; None is zero, so it is the default.
 */
namespace ParentApp.Core.Models.Environment
{
    public enum QuickCheckOut
    {
        None = 0,
        DinnerMenu,
        WraparoundCare

    }
}
