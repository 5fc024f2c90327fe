/*
 * Exception type that adds nothing to System.Exception beyond its own type and a message-only
 * constructor.
 */
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Extensions;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Managers
{
	public class DataCollectionRequiredFieldException : System.Exception
	{
		public DataCollectionRequiredFieldException(string message) : base(message)
		{
		}
	}
}
