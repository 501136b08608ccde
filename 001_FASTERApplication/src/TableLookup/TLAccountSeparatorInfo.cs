/*
 * Read-only snapshot of one account separator row, with the same four values as the editable
 * object but no rules, checksum or saving. GetInfo fetches a single row by id through the data
 * portal, while the internal reader constructor lets TLAccountSeparatorInfoList build one instance
 * per row of a larger result.
 */
using System;
using System.Security;
using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	#region TLAccountSeparatorInfo



	/// <summary>
	/// TLAccountSeparatorInfo object.
	/// </summary>
	[Serializable]
	public class TLAccountSeparatorInfo : ReadOnlyBase<TLAccountSeparatorInfo>
	{
        /// <summary>
        /// Property keys registered for this read-only type; values are set only through
        /// LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> AccountSeparatorIDProperty = RegisterProperty<int>(typeof(TLAccountSeparatorInfo), new PropertyInfo<int>("AccountSeparatorID", "Account Separator ID"));
        private static readonly PropertyInfo<string> SeparatorProperty = RegisterProperty<string>(typeof(TLAccountSeparatorInfo), new PropertyInfo<string>("Separator", "Separator"));
        private static readonly PropertyInfo<string> SeparatorDescProperty = RegisterProperty<string>(typeof(TLAccountSeparatorInfo), new PropertyInfo<string>("SeparatorDesc", "Separator Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAccountSeparatorInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets the Account Separator ID value for this TLAccountSeparatorInfo.
        /// </summary>
        public int AccountSeparatorID
        {
            get { return GetProperty<int>(AccountSeparatorIDProperty); }
        }

        /// <summary>
        /// Gets the Separator value for this TLAccountSeparatorInfo.
        /// </summary>
        public string Separator
        {
            get { return GetProperty<string>(SeparatorProperty); }
        }

        /// <summary>
        /// Gets the Separator Description value for this TLAccountSeparatorInfo.
        /// </summary>
        public string SeparatorDesc
        {
            get { return GetProperty<string>(SeparatorDescProperty); }
        }

        /// <summary>
        /// Gets the Is Obsolete value for this TLAccountSeparatorInfo.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

		/// <summary>
		/// Private so that instances come only from GetInfo or from the reader constructor.
		/// </summary>
		private TLAccountSeparatorInfo()
		{ /* Required by MobileFormatter */ }

        /// <summary>
        /// Used by the list to fill an item from the reader's current row without another database
        /// call; the caller must already have advanced the reader with Read.
        /// </summary>
        internal TLAccountSeparatorInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Gets the id value for this TLAccountSeparatorInfo.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty returns the key without the authorization check that GetProperty
            // performs.
            return ReadProperty<int>(AccountSeparatorIDProperty);
        }


        /// <summary>
        /// Determines whether this user can retrieve a TLAccountSeparatorInfo object.
        /// </summary>
		public static bool CanGetObject()
		{
			// Returns true unconditionally, so GetInfo does not throw SecurityException as
			// written.
			return true;
		}

        /// <summary>
        /// Returns existing TLAccountSeparatorInfo objects.
        /// </summary>
        public static TLAccountSeparatorInfo GetInfo(int accountSeparatorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountSeparatorInfo"));

            // The id is passed as criteria to DataPortal_Fetch(int); a missing row surfaces as
            // DataPortalException.
            return DataPortal.Fetch<TLAccountSeparatorInfo>(accountSeparatorID);
        }

		#region DataPortal

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountSeparatorID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Only the first row is read; no row at all throws with the
                            // TLAccountSeparatorInfoGet message.
                            throw new DataPortalException(ExceptionResources.TLAccountSeparatorInfoGet, this);
                        }
                    }
                }
            }
        } 

        /// <summary>
        /// Reads the same four columns as the editable object's Fetch, with no original description
        /// and no checksum.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(AccountSeparatorIDProperty, dr.GetInt32("AccountSeparatorID"));
            LoadProperty<string>(SeparatorProperty, dr.GetString("Separator"));
            LoadProperty<string>(SeparatorDescProperty, dr.GetString("SeparatorDesc"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

        #endregion
	}

	#endregion
}
