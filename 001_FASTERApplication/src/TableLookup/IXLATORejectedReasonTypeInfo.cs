/*
 * Loads rejected-reason lookup rows into read-only CSLA objects: one reason matched by its text,
 * or the whole table as a list. GetInfo asks the data portal to build an instance and run the
 * string DataPortal_Fetch. GetInfoList runs the parameterless list fetch, which creates one item
 * per reader row through the item's internal constructor. Both paths go through the item's private
 * Fetch, so both stored procedures must return ReasonID and Description columns.
 */
using System;
using System.Security;
using Csla;
using System.Text;
using FASTER.Application.Common;
using FASTER.Application;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATORejectedReasonTypeInfo
        : ReadOnlyBase<IXLATORejectedReasonTypeInfo>
    {
        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<int> ReasonIDProperty = RegisterProperty<int>(typeof(IXLATORejectedReasonTypeInfo), new PropertyInfo<int>("ReasonID", "Reason ID"));
        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(typeof(IXLATORejectedReasonTypeInfo), new PropertyInfo<string>("Description", "Description"));

        //public properties
        public int ReasonID
        {
            get { return GetProperty(ReasonIDProperty); }
        }
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }

        #endregion //Properties and Methods
        #region Constructors

        /// <summary>
        /// Private so callers must use GetInfo; the data portal still creates instances through it
        /// before running DataPortal_Fetch.
        /// </summary>
        private IXLATORejectedReasonTypeInfo()
        { /* require use of factory methods */ }

        /// <summary>
        ///For internal use only
        /// </summary>
        internal IXLATORejectedReasonTypeInfo(NullableDataReader dr)
        {
            // The list loader calls this to copy the row the reader already points at, so the
            // caller must have called Read and got true first.
            Fetch(dr);
        }

        #endregion //Constructors
        #region Factory Methods

        /// <summary>
        /// Used by the internal framework to obtain property name used in indexers.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty skips the authorization check that GetProperty makes, so the framework
            // can get ReasonID as this object's identity.
            return ReadProperty(ReasonIDProperty);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Looks a reason up by its text, not its ID. The string becomes the data-portal criteria,
        /// which selects DataPortal_Fetch(string).
        /// </summary>
        public static IXLATORejectedReasonTypeInfo GetInfo(string reason)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORejectedReasonTypeInfo"));

            return DataPortal.Fetch<IXLATORejectedReasonTypeInfo>(reason);
        }

        #endregion //Factory Methods
        #region Data Access
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORejectedReasonTypeGetByReason"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Reason", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first returned row is used. An unknown reason text raises a
                        // DataPortalException instead of giving an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.IXLATORejectedReasonTypeInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Both load paths use this, so the result sets must name their columns ReasonID and
        /// Description exactly.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ReasonIDProperty, dr.GetInt32("ReasonID"));
            LoadProperty(DescriptionProperty, dr.GetString("Description"));
        }
        #endregion //Data Access
    }

     [Serializable()]
    public class IXLATORejectedReasonTypeInfoList
        : ReadOnlyListBase<IXLATORejectedReasonTypeInfoList, IXLATORejectedReasonTypeInfo>
    {
        #region Constructors

        private IXLATORejectedReasonTypeInfoList()
        { /* require use of factory methods */ }

        #endregion
        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORejectedReasonTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORejectedReasonTypeInfoList"));

            return DataPortal.Fetch<IXLATORejectedReasonTypeInfoList>();
        }

        #endregion //Factory Methods
        #region Data Access

        private void DataPortal_Fetch()
        {
            // Stops ListChanged listeners from being told about each row as it is added; events
            // are turned back on after loading.
            this.RaiseListChangedEvents = false;
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the lock is lifted only
            // for the reader loop and set again at the end.
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORejectedReasonTypeGet"))
                {

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes one item. A procedure that returns no rows gives an
                        // empty list, not an error.
                        while (dr.Read())
                        {
                            this.Add(new IXLATORejectedReasonTypeInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
      
}
