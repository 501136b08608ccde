/*
 * Holds one encumbrance adjustment row as a read-only CSLA object whose seven values are loaded
 * once from a data reader and exposed only through getters. It is built in two ways. GetInfo sends
 * an encumbrance ID through the data portal to DataPortal_Fetch, which runs the stored procedure
 * and loads the first row. EncumbranceAdjustmentsInfoList instead passes each row of its own
 * reader to the internal constructor. Both paths end in the same private Fetch, so the
 * column-to-property mapping lives in one place.
 */
using System;

using System.Text;
using Csla;


using FASTER.Application.Common;
using System.Data;
using Csla.Data;


namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Encumbrance transaction details for a Capital Project Budget
    /// </summary>
    [Serializable()]
    public class EncumbranceAdjustmentsInfo : ReadOnlyBase<EncumbranceAdjustmentsInfo>
    {
        #region Attributes

        /// <summary>
        /// Each static slot is registered once for the type and filled only by Fetch through
        /// LoadProperty; the second constructor argument is the display name.
        /// </summary>
        private static PropertyInfo<int> EncumbranceIDProperty = RegisterProperty<int>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<int>("EncumbranceID", "Encumbrance ID"));
        private static PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<int>("BudgetID", "Budget ID"));
        private static PropertyInfo<decimal> BudgetEncumbranceAmountProperty = RegisterProperty<decimal>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<decimal>("EncumbranceAmount ", "Budget Encumbrance Amount"));
        private static PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<string>("Comment", "Comment"));
        private static PropertyInfo<DateTime> DatePostedProperty = RegisterProperty<DateTime>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<DateTime>("DatePosted", "Date Posted"));
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(EncumbranceAdjustmentsInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        #endregion

        #region Properties
        /// <summary>
        /// Gets EncumbranceID
        /// </summary>
        /// <value>Database Identity</value>
        public int EncumbranceID
        {
            get { return GetProperty<int>(EncumbranceIDProperty); }
        }

        /// <summary>
        /// Gets BudgetID
        /// </summary>
        /// <value>Database Identity</value>
        public int BudgetID
        {
            get { return GetProperty<int>(BudgetIDProperty); }
        }

        /// <summary>
        /// Gets BudgetEncumbranceAmount
        /// </summary>        
        public decimal BudgetEncumbranceAmount
        {
            get { return GetProperty<decimal>(BudgetEncumbranceAmountProperty); }
        }

        /// <summary>
        /// Gets Comment
        /// </summary>        
        public string Comment
        {
            get { return GetProperty<string>(CommentProperty); }
        }

        /// <summary>
        /// Gets DatePosted
        /// </summary>        
        public DateTime DatePosted
        {
            // The stored value is passed through Function.ToLocalTime on every read, so the loaded
            // value itself stays as the reader returned it.
            get { return Function.ToLocalTime(GetProperty<DateTime>(DatePostedProperty)); }
        }

        /// <summary>
        /// Gets CreatedDate
        /// </summary>        
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets CreatedUserID
        /// </summary>        
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }
        #endregion

        #region Factory Methods

        private EncumbranceAdjustmentsInfo()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Used by EncumbranceAdjustmentsInfoList for each row its reader yields. The caller
        /// positions the reader, so this constructor reads the current row without advancing it.
        /// </summary>
        internal EncumbranceAdjustmentsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so the check in GetInfo lets each request through.
            return true;
        }

        /// <summary>
        /// Returns an instance of EncumbranceAdjustmentsInfo
        /// </summary>
        /// <returns>EncumbranceAdjustmentsInfo</returns>
        public static EncumbranceAdjustmentsInfo GetInfo(int encumbranceID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "EncumbranceAdjustmentsInfo"));

            // The int criterion makes the data portal call DataPortal_Fetch(int) on a new
            // instance.
            return DataPortal.Fetch<EncumbranceAdjustmentsInfo>(encumbranceID);
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.EncumbranceAdjustmentsGet"))
                {
                    // Filters by encumbrance ID, while the list class calls the same procedure
                    // with a budget ID parameter instead.
                    cw.Parameters.Add(cm.CreateParameter("@p_EncumbranceID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        // Only the first row is loaded and any further rows are ignored. An empty
                        // result raises DataPortalException rather than returning an object with
                        // default values.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(Application.Common.ExceptionResources.EncumbranceGet, this);
                    }

                }
            }
        }

        /// <summary>
        /// Maps the current reader row onto the seven properties through LoadProperty, which sets
        /// values without the authorization checks of a public setter; the reader is never advanced
        /// here.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(EncumbranceIDProperty, dr.GetInt32("EncumbranceID"));
            LoadProperty<int>(BudgetIDProperty, dr.GetInt32("BudgetID"));
            // The reader column is Amount, while the property is BudgetEncumbranceAmount.
            LoadProperty<decimal>(BudgetEncumbranceAmountProperty, dr.GetDecimal("Amount"));
            LoadProperty<string>(CommentProperty, dr.GetString("Comment"));
            LoadProperty<DateTime>(DatePostedProperty, dr.GetDateTime("DatePosted"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
        }

        #endregion
    }
}
