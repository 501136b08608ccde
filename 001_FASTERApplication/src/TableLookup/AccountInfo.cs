/*
 * Holds one read-only account lookup row: an ID, a code, a description and a combined display
 * text. Rows arrive in one of two ways. The list fetch uses the internal reader constructor, and
 * GetInfo goes through the CSLA data portal to DataPortal_Fetch. Both paths end in Fetch, which
 * copies the reader's current row into the private backing fields. The getters then only check
 * read permission and return those fields.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;


namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class AccountInfo : ReadOnlyBase<AccountInfo>
    {
        /// <summary>
        /// Registered so CanReadProperty can check read rights for this property. The value itself
        /// lives in _accountID, not in the CSLA field manager.
        /// </summary>
        private static readonly PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(c => c.AccountID);
        #region Properties

        [System.ComponentModel.DataObjectField(false, false, false)]
        public int AccountID
        {
            get 
            {
                // With true as the second argument, a caller without read permission gets an
                // exception rather than a false result.
                CanReadProperty(AccountIDProperty, true);
                return _accountID; 
            }
        }
        private int _accountID;

        private static readonly PropertyInfo<string> AccountProperty = RegisterProperty<string>(c => c.Account);
        private string _account = string.Empty;

        [System.ComponentModel.DataObjectField(false, false, false, 20)]
        public string Account
        {
            get 
            {
                CanReadProperty(AccountProperty, true);
                return _account; 
            }
         }

        private static readonly PropertyInfo<string> AccountDescProperty = RegisterProperty<string>(c => c.AccountDesc);
        private string _accountDesc = string.Empty;

        [System.ComponentModel.DataObjectField(false, false, false, 60)]
        public string AccountDesc 
        {
            get 
            {
                CanReadProperty(AccountDescProperty, true);
                return _accountDesc; 
            }
        }

        /// <summary>
        /// AccountDescEx is built in Fetch, not read from the database. For description "Office
        /// Supplies" and account "6100" it holds "Office Supplies [6100]".
        /// </summary>
        private static readonly PropertyInfo<string> AccountDescExProperty = RegisterProperty<string>(c => c.AccountDescEx);
        private string _accountDescEx = string.Empty;

        [System.ComponentModel.DataObjectField(false, false, false, 80)]
        public string AccountDescEx
        {
            get 
            {
                CanReadProperty(AccountDescExProperty, true);
                return _accountDescEx; 
            }
        }

        #endregion

        #region Constructor

        private AccountInfo()
        {
        }

        /// <summary>
        /// Used by the list fetch. The reader must already be positioned on a row by a successful
        /// Read.
        /// </summary>
        internal AccountInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion


        #region PK
        /// <summary>
        /// Supplies the account ID as the identity CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return _accountID;
        }
        #endregion 

       
        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Method
        public static AccountInfo GetInfo()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfo"));
            }
            return DataPortal.Fetch<AccountInfo>();
        }
        #endregion

        #region DataAccess

        /// <summary>
        /// Runs the same stored procedure as the list but loads only the first row. An empty result
        /// throws a DataPortalException instead of returning an object with blank fields.
        /// </summary>
        private void DataPortal_Fetch()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AccountGetAll"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AccountInfoList, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            _accountID = dr.GetInt32("AccountID");
            _account = dr.GetString("Account");
            _accountDesc = dr.GetString("AccountDesc");
            // Must stay after the two assignments above, since it reads _accountDesc and _account.
            _accountDescEx = String.Format("{0} [{1}]", _accountDesc, _account);
        }
        #endregion
    }
}
