namespace ParentApp.Core.Models.WebServices.Framework.Person;

/// <summary>
/// A message from a parent to the school. The ids are sent as text; RecipientIDs starts empty,
/// and "0" means the school itself.
/// </summary>
public class SendMessageRequestDTO
{
    public string StudentID { get; set; }
    public string SenderID { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public List<string> RecipientIDs { get; set; } = new List<string>();
}
