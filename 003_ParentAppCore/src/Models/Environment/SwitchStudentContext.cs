/*
 * Holds the grouped students offered for switching and records the user's choice. Each command
 * stores the chosen student or contact profile first. It then broadcasts a
 * SwitchStudentContextMessage through the default WeakReferenceMessenger, tagged
 * "StudentDidSelect" or "ProfileDidSelect", which carries this context. Because the store happens
 * first, receivers read the new selection from the context.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace ParentApp.Core.Models.Environment;

public partial class SwitchStudentContext : ObservableObject
{
    public SwitchStudentContext(IEnumerable<GroupedStudentCollection> groupedStudentCollections)
    {
        GroupedStudentCollections = groupedStudentCollections;
    }
    
    public IEnumerable<GroupedStudentCollection> GroupedStudentCollections {get;}
    
    private GroupedStudent selectedGroupedStudent;
    public GroupedStudent SelectedGroupedStudent
    {
        get { return selectedGroupedStudent; }
        set
        {
            if (Equals(selectedGroupedStudent, value))
            {
                return;
            }
            selectedGroupedStudent = value;
            OnPropertyChanged(nameof(SelectedGroupedStudent));
        }
    }
    
    /// <summary>
    /// The RelayCommand attribute makes the toolkit generate a SelectStudentCommand property that
    /// calls this method.
    /// </summary>
    [RelayCommand]
    private void SelectStudent(GroupedStudent groupedStudent)
    {
        SelectedGroupedStudent = groupedStudent;
        // The message is sent even when the setter returned early because the same student was
        // chosen again.
        WeakReferenceMessenger.Default.Send(new SwitchStudentContextMessage("StudentDidSelect", this));
    }
    
    private GroupedStudentContact selectedGroupedStudentContact;
    public GroupedStudentContact SelectedGroupedStudentContact
    {
        get { return selectedGroupedStudentContact; }
        set
        {
            if (Equals(selectedGroupedStudentContact, value))
            {
                return;
            }
            selectedGroupedStudentContact = value;
            OnPropertyChanged(nameof(SelectedGroupedStudentContact));
        }
    }

    /// <summary>
    /// The toolkit generates SelectStudentProfileCommand from this method.
    /// </summary>
    [RelayCommand]
    private void SelectStudentProfile(GroupedStudentContact groupedStudentContact)
    {
        SelectedGroupedStudentContact = groupedStudentContact;
        WeakReferenceMessenger.Default.Send(new SwitchStudentContextMessage("ProfileDidSelect", this));
    }
}
