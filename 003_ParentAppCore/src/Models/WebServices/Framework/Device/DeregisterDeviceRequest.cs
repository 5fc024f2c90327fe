namespace ParentApp.Core.Models.WebServices.Framework.Device
{
    /// <summary>
    /// Stops the phone receiving a user's notifications.
    /// </summary>
    public class DeregisterDeviceRequest
    {
        public int UserID { get; set; }
        public string UniqueDeviceID { get; set; }
    }
}
