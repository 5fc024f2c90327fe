/*
 * Combines the read and mutable QUALEDORAccount stores and returns the migration profile for an
 * account argument that defaults to null.
 */
using AppFramework.Core.Contracts.Environment;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Contracts.Environment
{
    public interface IAccountStore : IAccountStoreBase<QUALEDORAccount>, IMutableAccountStoreBase<QUALEDORAccount>
    {
		MigrationAccountProfile GetSelectedAccountProfile(QUALEDORAccount account = null);
	}
}
