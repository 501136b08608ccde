using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// The other cost category lookup table
    /// </summary>
    [Serializable()]
    public class IXLATOOtherCostCategoryInfo : ReadOnlyBase<IXLATOOtherCostCategoryInfo>
    {
        #region Business Methods

        #region Business Object variables (set at database)

        /// <summary>
        /// Define the business object variables, should be identical to those on the 
        /// database
        /// </summary>

        /// <summary>
        /// The identity for the record
        /// </summary>
        public int OtherCostCategoryID
        {
            // Filled only by Fetch; there is no setter, so the value is the one read from the row.
            get { return GetProperty(OtherCostCategoryIDProperty); }
        }

        /// <summary>
        /// The other cost category description
        /// </summary>
        public string OtherCostCategoryDesc
        {
            get { return GetProperty(OtherCostCategoryDescProperty); }
        }
        #endregion

        #region Property Definitions

        /// <summary>
        /// Define the property values
        /// </summary>
        private static readonly PropertyInfo<int> OtherCostCategoryIDProperty = RegisterProperty<int>(typeof(IXLATOOtherCostCategoryInfo), 
                                            new PropertyInfo<int>("OtherCostCategoryID", "Other Cost Category ID"));
        /// <summary>
        /// Registered by type and friendly name; the SpecialUse properties below are registered by
        /// lambda instead, and both ways give CSLA the property name.
        /// </summary>
        private static readonly PropertyInfo<string> OtherCostCategoryDescProperty = RegisterProperty<string>(typeof(IXLATOOtherCostCategoryInfo), 
                                            new PropertyInfo<string>("OtherCostCategoryDesc", "Other Cost Category Description"));
        #endregion

        #region ID Management

        /// <summary>
        /// Returns the Id of the object.
        /// </summary>
        /// <returns>The Id value.</returns>
        protected override object GetIdValue()
        {
            // Goes through the public getter rather than ReadProperty as the other lookups do, so
            // any authorization rule on the property also applies when the id is read here.
            return OtherCostCategoryID;
        }
        #endregion

        #endregion

        #region Factory Methods
        /// <summary>
        /// used to verify if the current principle if authorized to view this object
        /// </summary>
        /// <returns></returns>
       public static bool CanGetObject()
        {

            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Gets an existing <see cref="IXLATOOtherCostCategoryInfo"/> object.
        /// </summary>
        /// <param name="otherCostCategoryID">The Id of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOOtherCostCategoryInfo"/> object.</returns>
        public static IXLATOOtherCostCategoryInfo GetInfo(int otherCostCategoryID)
        {

            // Always passes as written, since CanGetObject returns true.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOtherCostCategoryInfo"));

            // Only lookup by key is offered for this table; there is no lookup by description.
            return DataPortal.Fetch<IXLATOOtherCostCategoryInfo>(otherCostCategoryID);
        }
        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Called to Create a new <see cref="IXLATOOtherCostCategoryInfo"/> object.
        /// </summary>
        private IXLATOOtherCostCategoryInfo() { /* require use of factory method */ }

        /// <summary>
        /// Creates a <see cref="IXLATOOtherCostCategoryInfo"/> object from the current row of the reader.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal IXLATOOtherCostCategoryInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; this constructor does not advance it.
            Fetch(dr);
        }

        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOtherCostCategoryGet"))
                {
                    // Without this parameter the same procedure returns every category for the
                    // list load.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostCategoryID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row at all raises the error below.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOOtherCostCategoryInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOOtherCostCategoryInfo"/> object from the database, based on the given parameters.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(OtherCostCategoryIDProperty, rdr.GetInt32("OtherCostCategoryID"));
            LoadProperty(OtherCostCategoryDescProperty, rdr.GetString("OtherCostCategoryDesc"));
            // Read as nullable strings, so a database NULL in these columns leaves the property
            // null instead of failing the read.
            SpecialUse1 = rdr.GetNullableString("SpecialUse1");
            SpecialUse2 = rdr.GetNullableString("SpecialUse2");
            SpecialUse3 = rdr.GetNullableString("SpecialUse3");
            SpecialUse4 = rdr.GetNullableString("SpecialUse4");

        }

        #endregion

        #region Added for Status Selecter

        /// <summary>
        /// Public and set only through the private setter during Fetch, so callers can read but not
        /// change the value.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            private set { LoadProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            private set { LoadProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            private set { LoadProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            private set { LoadProperty(SpecialUse4Property, value); }
        }

        #endregion
    }

    /// <summary>
    /// the list of Other Cost Category lookup
    /// </summary>
    [Serializable]
    public class IXLATOOtherCostCategoryInfoList : ReadOnlyListBase<IXLATOOtherCostCategoryInfoList, IXLATOOtherCostCategoryInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Always true, so the security exception in GetInfoList never fires as written.
        /// </summary>
        public static bool CanGetObject()
        {

            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOOtherCostCategoryInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOOtherCostCategoryInfoList"/> collection.</returns>
        public static IXLATOOtherCostCategoryInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOtherCostCategoryInfoList"));

            // A plain fetch, not cached, so each call goes to the database again.
            return DataPortal.Fetch<IXLATOOtherCostCategoryInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by Csla to Create a new <see cref="IXLATOOtherCostCategoryInfoList"/> collection.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private IXLATOOtherCostCategoryInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Called by Csla to load the collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Holds back change events and opens the list while rows are added; both are restored
            // once the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOtherCostCategoryGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // With no rows the list comes back empty, not as an error.
                        while (dr.Read())
                        {
                            IXLATOOtherCostCategoryInfo x = new IXLATOOtherCostCategoryInfo(dr);
                            this.Add(x);
                        }
                    }
                }
            }
            // Put back to read-only only after the load, so callers cannot add to or remove from
            // the list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
