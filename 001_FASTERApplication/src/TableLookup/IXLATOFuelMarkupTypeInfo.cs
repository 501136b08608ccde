/*
 * Holds one read-only fuel markup type row: an integer ID, its description, and a display string
 * built from both. GetInfo loads a single row by ID through the CSLA data portal, which calls
 * DataPortal_Fetch to run the stored procedure. The list class instead builds items from an
 * already positioned reader through the internal constructor. Both paths end in Fetch, so the
 * property loading lives in one place.
 */
using System;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {

    /// <summary>
    /// Get information about a Fuel Markup Type's data
    /// </summary>
    [Serializable()]
    public class IXLATOFuelMarkupTypeInfo : ReadOnlyBase<IXLATOFuelMarkupTypeInfo>
    {

        #region Business Properties/Methods

        /// <summary>
        /// Registered statically so CSLA's field manager stores the value. The getter reads through
        /// GetProperty, which applies CSLA read authorization, while Fetch writes through
        /// LoadProperty, which skips it.
        /// </summary>
        private static PropertyInfo<int> FuelMarkupTypeIDProperty = RegisterProperty<int>(typeof(IXLATOFuelMarkupTypeInfo), new PropertyInfo<int>("FuelMarkupTypeID", "Fuel Markup Type ID"));
        public int FuelMarkupTypeID
        {
            
            get { return GetProperty(FuelMarkupTypeIDProperty); }
        }

        private static PropertyInfo<string> FuelMarkupTypeDescProperty = RegisterProperty<string>(typeof(IXLATOFuelMarkupTypeInfo), new PropertyInfo<string>("FuelMarkupTypeDesc", "Fuel Markup Type Description"));
        public string FuelMarkupTypeDesc
        {
            
            get { return GetProperty(FuelMarkupTypeDescProperty); }
        }

        /// <summary>
        /// Not read from a column; Fetch derives it from the ID and description once both are
        /// loaded.
        /// </summary>
        private static PropertyInfo<string> FuelMarkupTypeDescExProperty = RegisterProperty<string>(typeof(IXLATOFuelMarkupTypeInfo), new PropertyInfo<string>("FuelMarkupTypeDescEx", "Fuel Markup Type Description Extended"));
        public string FuelMarkupTypeDescEx
        {
            
            get { return GetProperty(FuelMarkupTypeDescExProperty); }
        }


        /// <summary>
        /// Supplies the ID as the identity value CSLA uses for this object; ReadProperty avoids an
        /// authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(FuelMarkupTypeIDProperty);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Private so callers must use GetInfo or the list; the data portal can still create
        /// instances through it.
        /// </summary>
        private IXLATOFuelMarkupTypeInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Expects dr to be already positioned on a row, since Fetch never calls Read.
        /// </summary>
        internal IXLATOFuelMarkupTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CanGetObject returns true unconditionally, so the SecurityException branch is not
        /// reached as written.
        /// </summary>
        public static IXLATOFuelMarkupTypeInfo GetInfo(int fuelMarkupTypeID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelMarkupTypeInfo"));

            return DataPortal.Fetch<IXLATOFuelMarkupTypeInfo>(fuelMarkupTypeID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// The data portal calls this overload because GetInfo passed an int criteria.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOFuelMarkupTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelMarkupTypeID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing ID is an error here, not an empty object.
                            throw new DataPortalException(ExceptionResources.IXLATOFuelMarkupTypeInfoGet, this);
                        }

                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelMarkupTypeIDProperty, dr.GetInt32("FuelMarkupTypeID"));
            LoadProperty(FuelMarkupTypeDescProperty, dr.GetString("FuelMarkupTypeDesc"));
            // Must run after the two loads above, because ReadProperty reads the values they set.
            // For example, ID 7 with description ABC gives "7 [ABC]"; a null description formats
            // as empty, giving "7 []".
            LoadProperty(FuelMarkupTypeDescExProperty, String.Format("{0} [{1}]", ReadProperty(FuelMarkupTypeIDProperty), ReadProperty(FuelMarkupTypeDescProperty)));


        }

        #endregion
    }
}
