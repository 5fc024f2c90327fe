namespace ParentApp.Core.Models.WebServices.Framework.Device
{
    /// <summary>
    /// Registers the phone to receive a user's notifications.
    /// </summary>
    public class RegisterDeviceRequest
    {
        public int UserID { get; set; }
        public string UniqueDeviceID { get; set; }
        public string DeviceToken { get; set; }
        public string DeviceType { get; set; }
        public string DeviceVersion { get; set; }
        public string AppVersion { get; set; }
    }
}
