/*
 * Outcome of a password change; members take implicit values 0 to 2, so Success is the default.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public enum ChangePasswordResult
    {
        Success,
        Error,
        CurrentPasswordInvalid
    }
}
