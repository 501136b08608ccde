using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLWarrantyHistoryInfo (read only object).
    /// </summary>
    /// <remarks>
    /// This is a generated <see cref="TLWarrantyHistoryInfo"/> business object.
    /// </remarks>
    [Serializable()]
    public class TLWarrantyHistoryInfo : ReadOnlyBase<TLWarrantyHistoryInfo>
    {
        #region Attributes and Properties
        #region private attribute
        
        private static PropertyInfo<int> HistoryReasonIDProperty = RegisterProperty<int>(typeof(TLWarrantyHistoryInfo), new PropertyInfo<int>("HistoryReasonID", "History Reason ID"));
        private static PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(typeof(TLWarrantyHistoryInfo), new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
        private static PropertyInfo<string> RepairReasonProperty = RegisterProperty<string>(typeof(TLWarrantyHistoryInfo), new PropertyInfo<string>("RepairReason", "Repair Reason"));
        #endregion
        
        #region public property

        /// <summary>
        /// Gets the History Reason ID.
        /// </summary>
        /// <value>The History Reason ID.</value>
        public int HistoryReasonID
        {
            get { return GetProperty(HistoryReasonIDProperty); }
        }
        
        /// <summary>
        /// Gets the Repair Reason ID.
        /// </summary>
        /// <value>The Repair Reason ID.</value>
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }
        
        /// <summary>
        /// Gets the Repair Reason.
        /// </summary>
        /// <value>The Repair Reason.</value>
        public string RepairReason
        {
            get { return GetProperty(RepairReasonProperty); }
        }
        #endregion
        #endregion

        #region Child Properties

        #endregion
        #region Factory Methods

        private TLWarrantyHistoryInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Loads from the reader's current row; the caller must have called Read first.
        /// </summary>
        internal TLWarrantyHistoryInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        /// <summary>
        /// Checks if the current user can retrieve TLWarrantyHistoryInfo's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;        // all users have permission
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLWarrantyHistoryInfo"/> object from the database.
        /// </summary>
        /// <param name="repairReasonID">The Repair Reason ID.</param>
        /// <returns>A reference to the fetched <see cref="TLWarrantyHistoryInfo"/> object.</returns>
        public static TLWarrantyHistoryInfo GetInfo(int repairReasonID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLWarrantyHistoryInfo"));

            // The key here is the repair reason, not HistoryReasonID; no match throws
            // DataPortalException.
            return DataPortal.Fetch<TLWarrantyHistoryInfo>(repairReasonID);
        }
        #endregion
        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLWarrantyHistoryInfoGet, this);
                        }
                    }
                }
            }
        }
        private void Fetch(NullableDataReader dr)
        {

            LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));

            LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));

            // The column is named Reason in the result set, not RepairReason.
            LoadProperty(RepairReasonProperty, dr.GetString("Reason"));
        }
        #endregion
    }

}
