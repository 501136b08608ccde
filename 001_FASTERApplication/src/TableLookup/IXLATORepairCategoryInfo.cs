/*
 * Represents one repair-category lookup row (ID and category text) as a read-only CSLA object.
 * GetInfo fetches a single category by ID through the data portal, which runs
 * DataPortal_Fetch(int). The category list builds items from its own reader through the internal
 * constructor. Both paths copy the row through the same Fetch.
 */
using System;
using Csla;
using Csla.Validation;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Note that all Property names must be unique
    /// if to be used in the GridManager
    /// See status.aspx for example
    /// </summary>
    [Serializable]
    public class IXLATORepairCategoryInfo : ReadOnlyBase<IXLATORepairCategoryInfo>
    {
        #region Properties and Methods

        //declare members
        private static readonly PropertyInfo<int> RepairCategoryIDProperty = RegisterProperty<int>(typeof(IXLATORepairCategoryInfo), new PropertyInfo<int>("RepairCategoryID", "ID"));
        /// <summary>
        /// Unlike the ID's metadata, this PropertyInfo is public, so other code can refer to the
        /// Category property through it.
        /// </summary>
        public static readonly PropertyInfo<string> CategoryProperty = RegisterProperty<string>(typeof(IXLATORepairCategoryInfo), new PropertyInfo<string>("Category", "Category"));

        //public properties
        public int RepairCategoryID
        {
            get { return GetProperty(RepairCategoryIDProperty); }
        }
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
        }

        protected override object GetIdValue()
        {
            // Returns the ID through the public getter, which goes through GetProperty, rather
            // than through ReadProperty as the other lookup types in these files do.
            return RepairCategoryID;
        }

        #endregion //Property and Methods

        #region Constructors
        private IXLATORepairCategoryInfo()
        { /* require use of factory methods */ }

        /// <summary>
        ///For internal use only
        /// </summary>
        internal IXLATORepairCategoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion // Constructors

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORepairCategoryInfo GetInfo(int repairCategoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORepairCategoryInfo"));
            // The int ID is the criteria, so the data portal picks DataPortal_Fetch(int).
            return DataPortal.Fetch<IXLATORepairCategoryInfo>(repairCategoryID);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairCategoryGet"))
                {
                    // The ID is sent as @p_RepairCategoryID. The list fetch calls the same
                    // procedure with no parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. An ID with no row raises a
                        // DataPortalException instead of returning a blank object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.IXLATORepairCategoryInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The RepairCategoryID and Category columns must be present in the result, for both the
        /// single fetch and the list fetch.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairCategoryIDProperty, rdr.GetInt32("RepairCategoryID"));
            LoadProperty(CategoryProperty, rdr.GetString("Category"));
        }
        #endregion //Data Access
    }
}
