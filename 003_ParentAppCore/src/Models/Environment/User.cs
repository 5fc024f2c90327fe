/*
 * Pairs a QUALEDORUserDTO with its selected student; both are set once in the constructor and
 * cannot change.
 */
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Models.Environment;

public class User
{
    public User(QUALEDORUserDTO userDTO, Student selectedStudent)
    {
        UserDTO = userDTO;
        SelectedStudent = selectedStudent;
    }
    
    public QUALEDORUserDTO UserDTO { get; }
    public Student SelectedStudent { get; }
}
