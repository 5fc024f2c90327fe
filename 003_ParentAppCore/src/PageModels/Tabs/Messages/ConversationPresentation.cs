using System.ComponentModel;
using ParentApp.Core.Models.WebServices.Framework.Person;

namespace ParentApp.Core.PageModels.Tabs.Messages;

/// <summary>
/// One entry in the list of conversations. The photo arrives after the list is shown, so it raises
/// a change.
/// </summary>
public class ConversationPresentation : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private ConversationDTO conversationDTO;
    public ConversationDTO ConversationDTO
    {
        get => conversationDTO;
        set
        {
            if (object.Equals(conversationDTO, value))
                return;
            conversationDTO = value;
            // The background follows the unread count of the conversation.
            OnPropertyChanged(nameof(CellBackgroundColor));
            OnPropertyChanged(nameof(ConversationDTO));
        }
    }

    private ImageSource personPhoto;
    public ImageSource PersonPhoto
    {
        get => personPhoto;
        set
        {
            if (object.Equals(personPhoto, value))
                return;
            personPhoto = value;
            OnPropertyChanged(nameof(PersonPhoto));
        }
    }

    /// <summary>
    /// A conversation with unread messages is shown on light blue #EFF6FF, the others on no colour.
    /// </summary>
    public Color CellBackgroundColor => ConversationDTO?.UnreadCount > 0 ? Color.FromArgb("#EFF6FF") : Colors.Transparent;
}
