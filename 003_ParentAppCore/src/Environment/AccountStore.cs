/*
 * Stores QUALEDOR accounts through the shared base store, and reads each user's chosen account
 * profile from the persistent object store, keyed by username.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Environment;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using System;

namespace ParentApp.Core.Environment
{
    /// <summary>
    /// Account store for QUALEDOR accounts that also keeps the chosen account profile for each user.
    /// </summary>
    public class AccountStore : AccountStoreBase<QUALEDORAccount>, IAccountStore
    {
        public AccountStore(IPersistenceService persistenceService, IPersistentObjectStore persistentObjectStore) : base(persistenceService, persistentObjectStore)
        {
        }

        /// <summary>
        /// With no account given, the currently selected account is used. Profiles are keyed per
        /// username, e.g. user jo reads KeySelectedAccountProfile_jo, and a missing entry throws
        /// instead of returning null.
        /// </summary>
        public MigrationAccountProfile GetSelectedAccountProfile(QUALEDORAccount account = null)
        {
            if (account == null)
            {
                account = GetSelectedAccount();
            }

            string key = $"KeySelectedAccountProfile_{account.Username}";

            if (PersistentObjectStore.HasObject<MigrationAccountProfile>(key) == false)
                throw new Exception("AccountProfileNotSelected");

            return PersistentObjectStore.GetObject<MigrationAccountProfile>(key);
        }
    }

    public class MigrationAccountProfile
    {
        public string SchoolId { get; set; }
        public int ContactId { get; set; }
        public int StudentId { get; set; }
    }
}
