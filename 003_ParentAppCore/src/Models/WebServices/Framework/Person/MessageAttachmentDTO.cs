/*
 * Names one attachment file and ties it to its message through MessageID.
 */
namespace ParentApp.Core.Models.WebServices.Framework.Person
{
    public class MessageAttachmentDTO
    {
        public int MessageID { get; set; }
        public int AttachmentID { get; set; }
        public string FileName { get; set; }
    }
}
