using AppFramework.Core.Classes;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Contracts.Managers.DataCollection;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.DataServices.DataCollection;
using ParentApp.Core.Extensions;
using ParentApp.Core.Globalization;
using ParentApp.Core.Models.Common.Student;
using ParentApp.Core.Models.Common.Student.DataCollection;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.ParentCare.DataCollection;
using ParentApp.Core.Models.ParentCare.DataCollection.Requests;

namespace ParentApp.Core.Managers
{
	/// <summary>
	/// Carries only the caller's message and no field data, so handlers must read the text to know
	/// which required field was missing.
	/// </summary>
	public class DataCollectionRequiredFieldException : System.Exception
	{
		public DataCollectionRequiredFieldException(string message) : base(message)
		{
		}
	}
}
