/*
 * Loads one account activity row, identified by its integer id, into a read-only CSLA object whose
 * four values can only be read after loading. GetInfo hands the id to the CSLA data portal, which
 * calls the private DataPortal_Fetch(int). That method runs the faster.IXLATOAccountActivityGet
 * stored procedure and copies the first row into the properties through Fetch.
 * IXLATOAccountActivityInfoList reuses Fetch through the internal reader constructor, so both
 * paths fill an object from the same column names.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Diagnostics;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Single account activity read from faster.IXLATOAccountActivityGet, identified by
    /// AccountActivityID.
    /// </summary>
    [Serializable()]
    public class IXLATOAccountActivityInfo : ReadOnlyBase<IXLATOAccountActivityInfo>
    {
        #region Properities

        /// <summary>
        /// Each PropertyInfo pairs a property name with a display label. The getters and the
        /// LoadProperty calls below reach the values only through these static fields.
        /// </summary>
        private static readonly PropertyInfo<int> AccountActivityIDProperty = RegisterProperty<int>(typeof(IXLATOAccountActivityInfo), new PropertyInfo<int>("AccountActivityID", "Account Activity ID"));
        public Int32 AccountActivityID
        {
            get { return GetProperty(AccountActivityIDProperty); }
        }

        private static readonly PropertyInfo<string> ActivityTypeProperty = RegisterProperty<string>(typeof(IXLATOAccountActivityInfo), new PropertyInfo<string>("ActivityType", "Activity Type"));
        public string ActivityType
        {
            get { return GetProperty(ActivityTypeProperty); }
        }

        private static readonly PropertyInfo<string> ActivityTypeDescProperty = RegisterProperty<string>(typeof(IXLATOAccountActivityInfo), new PropertyInfo<string>("ActivityTypeDesc", "Activity Type Description"));
        public string ActivityTypeDesc
        {
            get { return GetProperty(ActivityTypeDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(IXLATOAccountActivityInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// AccountActivityID serves as the identity that CSLA's base class uses for this object.
        /// ReadProperty reads the stored value directly rather than through the public getter.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AccountActivityIDProperty);
        }


        #endregion

        #region Constructors

        private IXLATOAccountActivityInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by IXLATOAccountActivityInfoList to build one entry from the reader's current row
        /// without a separate database call.
        /// </summary>
        internal IXLATOAccountActivityInfo(NullableDataReader dr)
        {
            // Fetch reads the current row's columns, so the caller must already have advanced the
            // reader with a Read that returned true.
            Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static Boolean CanGetObject()
        {
            // This returns true unconditionally, so the guard in GetInfo lets every caller through
            // as written.
            return true;

        }

        /// <summary>
        /// Gets a AccountActivity by accountActivityID 
        /// </summary>
        /// <param Name="accountActivityID">accountActivityID</param>
        /// <returns>IXLATOAccountActivityInfo</returns>
        public static IXLATOAccountActivityInfo GetInfo(int accountActivityID)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountActivityInfo"));

            // The int argument makes the data portal choose DataPortal_Fetch(int) below. For
            // example, GetInfo(7) runs the procedure with @p_AccountActivityID set to 7.
            return DataPortal.Fetch<IXLATOAccountActivityInfo>(accountActivityID);
        }
        #endregion

        #region Server-side Code


        /// <summary>
        /// Load by accountActivityID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountActivityGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AccountActivityID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used and any further rows are ignored. If there is
                        // no row at all, a DataPortalException carrying the
                        // IXLATOAccountActivityInfoGet resource message is raised instead of
                        // returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAccountActivityInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Load a IXLATOAccountActivityInfo object from the datastore.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // These column names must match what faster.IXLATOAccountActivityGet returns. The list
            // class depends on the same names through the reader constructor.
            LoadProperty<Int32>(AccountActivityIDProperty, dr.GetInt32("AccountActivityID"));
            LoadProperty<string>(ActivityTypeProperty, dr.GetString("ActivityType"));
            LoadProperty<string>(ActivityTypeDescProperty, dr.GetString("ActivityTypeDesc"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

        #endregion
    }
}
