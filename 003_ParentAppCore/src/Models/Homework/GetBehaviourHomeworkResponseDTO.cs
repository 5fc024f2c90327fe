namespace ParentApp.Core.Models.Homework;
/// <summary>
/// Data Transfet Object that models the response from 
/// 
/// ./ParentApp.Core/Models/Homework/GetBehaviourHomeworkResponseDTO.cs
/// </summary>
public class GetBehaviourHomeworkResponseDTO
{
    /// <summary>
    /// This stays null until deserialisation or assignment fills it, despite the non-nullable type.
    /// </summary>
    public List<GetBehaviourHomeworkResponseModel> HomeworkList { get; set; } = default!;

    /// <summary>
    /// The total can exceed HomeworkList.Count when the server returns a page of results.
    /// </summary>
    public int TotalRecordCount { get; set; }
}
