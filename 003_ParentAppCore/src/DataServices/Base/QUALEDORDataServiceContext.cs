/*
 * Holds the service token, school id, contact id and student id that web service calls need, all
 * set once in the constructor.
 */
using AppFramework.Core.Models.WebServices.Authentication;

namespace ParentApp.Core.DataServices.Base
{
    public class QUALEDORDataServiceContext
    {
        #region Public Properties
        public ServiceToken ServiceToken { get; }
        public string SchoolId { get; }
        public int ContactId { get; }
        public int StudentId { get; }
        #endregion
        #region Constructors
        /// <summary>
        /// No argument is validated; a null token or school id is stored as given.
        /// </summary>
        public QUALEDORDataServiceContext(ServiceToken serviceToken, string schoolId, int contactId, int studentId)
        {
            ServiceToken = serviceToken;
            SchoolId = schoolId;
            ContactId = contactId;
            StudentId = studentId;
        }
        #endregion
    }
}
