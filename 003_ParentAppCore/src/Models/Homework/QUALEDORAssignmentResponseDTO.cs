namespace ParentApp.Core.Models.Homework;
/// <summary>
/// Data Transfet Object that models the response from GetQUALEDORAssignment
/// 
/// ./ParentApp.Core/Models/Homework/QUALEDORAssignmentResponseDTO.cs
/// </summary>
public class QUALEDORAssignmentResponseDTO
{
    public bool Success { get; set; }
    public string Message { get; set; } = default!;
    public List<HomeworkAssignmentModel> Assignments { get; set; } = default!;
}
