/*
 * Holds one configuration entry as a plain key and value pair of strings.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class QUALEDORConfiguration
    {
        public string KeyName { get; set; }
        public string KeyValue { get; set; }
    }
}
