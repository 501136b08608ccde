/*
 * Read-only view of one other-charge-type row. It is loaded by ID or by name through the
 * faster.TLOtherChargeTypeGet procedure, or built directly from a reader row by the info list. It
 * carries the same four columns as the editable type but has no name snapshot or checksum, because
 * it is never saved.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Derives from ReadOnlyBase, so its properties only have getters and their values are set
    /// solely by Fetch.
    /// </summary>
    [Serializable]
    public class TLOtherChargeTypeInfo : ReadOnlyBase<TLOtherChargeTypeInfo>
    {
		#region Business Methods
		#region Properties
        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty =
			RegisterProperty<int>(
				typeof(TLOtherChargeTypeInfo), 
				new PropertyInfo<int>("OtherChargeTypeID", "OtherChargeTypeID"));
		public int OtherChargeTypeID
		{
		  get { return GetProperty<int>(OtherChargeTypeIDProperty); }
		}
        private static readonly PropertyInfo<string> OtherChargeTypeProperty =
			RegisterProperty<string>(
				typeof(TLOtherChargeTypeInfo), 
				new PropertyInfo<string>("OtherChargeType", "OtherChargeType"));
		public string OtherChargeType
		{
		  get { return GetProperty<string>(OtherChargeTypeProperty); }
		}
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
			RegisterProperty<bool>(
				typeof(TLOtherChargeTypeInfo), 
				new PropertyInfo<bool>("IsObsolete", "IsObsolete"));
		public bool IsObsolete
		{
		  get { return GetProperty<bool>(IsObsoleteProperty); }
		}
        private static readonly PropertyInfo<bool> IsCoreDepositProperty =
    RegisterProperty<bool>(c => c.IsCoreDeposit);
        public bool IsCoreDeposit
        {
            get { return GetProperty<bool>(IsCoreDepositProperty); }
        }
        #endregion

		#region Factory Methods
        
        private TLOtherChargeTypeInfo()
        { /* require use of factory methods */ }
        /// <summary>
        /// Internal so the info list can build one item per reader row without a DataPortal round
        /// trip. The reader must already be positioned on a row.
        /// </summary>
        internal TLOtherChargeTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        
        public static bool CanGetObject()
        {
            return true;
        }
        
		/// <summary>
		/// The int argument routes to DataPortal_Fetch(int), which looks the row up by ID.
		/// </summary>
		public static TLOtherChargeTypeInfo GetInfo(int otherChargeTypeID)
		{
		    if (!CanGetObject())
		        throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherChargeTypeInfo"));
		    return DataPortal.Fetch<TLOtherChargeTypeInfo>(otherChargeTypeID);
		}
        
        public static TLOtherChargeTypeInfo GetInfo(string otherChargeType)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherChargeTypeInfo"));
            return DataPortal.Fetch<TLOtherChargeTypeInfo>(otherChargeType);
        }
		#endregion

		#region Data Access
        /// <summary>
        /// Called by the server-side DataPortal to retrieve
        /// An existing object from the database, based on
        /// an ID stored in criteria.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Add parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeTypeID", criteria));

                    // Get data from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row raises a DataPortalException rather than returning an
                        // empty object. The name overload below behaves the same way.
                        if (rdr.Read())
                            Fetch(rdr);// Create data object
                        else
                            throw new DataPortalException(ExceptionResources.TLOtherChargeTypeInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Add parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeType", criteria));

                    // Get data from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);// Create data object
                        else
                            throw new DataPortalException(ExceptionResources.TLOtherChargeTypeInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Loads a OtherChargeType object from the database.
        /// </summary>
        /// <param name="dr">NullableDataReader which contains the values</param>
        private void Fetch(NullableDataReader dr)
        {
            // Load data
            LoadProperty<int>(OtherChargeTypeIDProperty, dr.GetInt32("OtherChargeTypeID"));
            // Reads the same four columns by name as the editable type does, so every result set
            // passed in must contain each of them.
            LoadProperty<string>(OtherChargeTypeProperty, dr.GetString("OtherChargeType"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty<bool>(IsCoreDepositProperty, dr.GetBoolean("IsCoreDeposit"));
        }
		#endregion
		#endregion
    }
}
