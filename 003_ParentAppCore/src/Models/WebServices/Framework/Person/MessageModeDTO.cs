/*
 * Selects received, sent or all messages; Received is 0 and therefore the default value.
 */
namespace ParentApp.Core.Models.WebServices.Framework.Person
{
    public enum MessageModeDTO
    {
        Received = 0,
        Sent = 1,
        All = 2
    }
}
