using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace ParentApp.Core.Models.Environment;

// Portal WebServices context object is the central context object used across the parent portal, and provides
// all of the context information required for making web service calls with security requirements
public class WebServiceContext : WebServiceContextBase
{
    /// <summary>
    /// Adds the selected student id to the base school, user and token context, so service calls
    /// carry the chosen child.
    /// </summary>
    public WebServiceContext(ServiceToken serviceToken, int schoolId, int userId, int studentId) : base(
        serviceToken, schoolId, userId)
    {
        StudentId = studentId;
    }

    // Identifies the selected student of the environment
    public int StudentId { get; }
}
