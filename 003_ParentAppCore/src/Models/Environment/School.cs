using ParentApp.Core.Models.WebServices.Administration.School;

namespace ParentApp.Core.Models.Environment;

/// <summary>
/// Represents a School.
/// </summary>
public class School
{
    /// <summary>
    /// Gets a DTO object <see cref="SchoolDTO"/> of the school.
    /// </summary>
    /// <remarks>
    /// DTO object consists of data provided by the API.
    /// </remarks>
    public SchoolDTO SchoolDTO { get; }

    /// <summary>
    /// Represents a School.
    /// </summary>
    /// <param name="schoolDTO">A DTO object <see cref="SchoolDTO"/> of the school.</param>
    public School(SchoolDTO schoolDTO)
    {
        // The DTO is stored as given and held as the school's only data.
        SchoolDTO = schoolDTO;
    }
}
