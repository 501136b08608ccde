/*
 * Represents one relation-by lookup row (ID, name and priority) as a read-only CSLA object, loaded
 * either by numeric ID or by name. Each GetInfo overload passes its argument to the data portal as
 * criteria. The argument's type, int or string, decides which DataPortal_Fetch overload runs. Both
 * overloads call the same stored procedure and differ only in the parameter they set. They then
 * copy the first row through Fetch, which the internal constructor also uses to build an item from
 * a reader already on a row.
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
    public class IXLATORelationByInfo : ReadOnlyBase<IXLATORelationByInfo>
    {
        #region Properties and Methods

        private static readonly PropertyInfo<int> RelationByIDProperty = RegisterProperty<int>(typeof(IXLATORelationByInfo), new PropertyInfo<int>("RelationByID", "Relation By ID"));
        private static readonly PropertyInfo<string> RelationNameProperty = RegisterProperty<string>(typeof(IXLATORelationByInfo), new PropertyInfo<string>("RelationName", "Relation Name"));
        private static readonly PropertyInfo<int> PriorityProperty = RegisterProperty<int>(typeof(IXLATORelationByInfo), new PropertyInfo<int>("Priority", "Priority"));

        public int RelationByID
        {
            get { return GetProperty(RelationByIDProperty); }
        }

        public string RelationName
        {
            get { return GetProperty(RelationNameProperty); }
        }

        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
        }

        #endregion //Property and Methods

        #region Constructors
        /// <summary>
        /// Private so callers must go through a GetInfo overload; the data portal still creates
        /// instances with it before calling DataPortal_Fetch.
        /// </summary>
        private IXLATORelationByInfo()
        { /* require use of factory methods */ }

        /// <summary>
        ///For internal use only
        /// </summary>
        internal IXLATORelationByInfo(NullableDataReader dr)
        {
            // Fills the item from the reader's current row, so the reader must already be
            // positioned on a row.
            Fetch(dr);
        }
        #endregion // Constructors

        #region Factory Methods
        /// <summary>
        /// Used by the internal framework to obtain property name used in indexers.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty avoids the authorization check of GetProperty when the framework asks
            // for the identity value.
            return ReadProperty(RelationByIDProperty);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORelationByInfo GetInfo(int relationByID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORelationByInfo"));
            
            // Example: GetInfo(3) passes an int, so DataPortal_Fetch(int) runs and sends
            // @p_RelationByID = 3.
            return DataPortal.Fetch<IXLATORelationByInfo>(relationByID);
        }

         public static IXLATORelationByInfo GetInfo(string relationName)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORelationByInfo"));

             // A string argument routes to DataPortal_Fetch(string), which filters by
             // @p_RelationName instead of by ID.
             return DataPortal.Fetch<IXLATORelationByInfo>(relationName);
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads object fields.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Priority is loaded as a plain int alongside the ID and name. Each of the three
            // columns must exist in IXLATORelationByGet's result.
            LoadProperty(RelationByIDProperty, dr.GetInt32("RelationByID"));
            LoadProperty(RelationNameProperty, dr.GetString("RelationName"));
            LoadProperty(PriorityProperty, dr.GetInt32("Priority"));
        }
 
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The same procedure serves the ID lookup, the name lookup and the full list in
                // IXLATORelationByInfoList; only the parameters sent differ.
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORelationByGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RelationByID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is copied. When nothing matches, a
                        // DataPortalException with the IXLATORelationInfoGet message is thrown.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATORelationInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORelationByGet"))
                {
                    // Only @p_RelationName is set here, so the lookup is by name. Everything after
                    // this matches the ID overload.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RelationName", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATORelationInfoGet, this);
                        }
                    }
                }
            }
        }




        #endregion //Data Access
    }
}
