/*
 * Holds one read-only fuel markup value row: an integer ID, a description, and a display string
 * combining the two. GetInfo asks the CSLA data portal for one row by ID, and DataPortal_Fetch
 * runs the stored procedure and passes the row to Fetch. The list class builds items from its own
 * open reader through the internal constructor, which also ends in Fetch.
 */
using System;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {

    /// <summary>
    /// Get information about a Fuel Markup Value's data
    /// </summary>
    [Serializable()]
    public class IXLATOFuelMarkupValueInfo : ReadOnlyBase<IXLATOFuelMarkupValueInfo>
    {

        #region Business Properties/Methods

        /// <summary>
        /// The static registration lets CSLA's field manager hold the value. Reads go through
        /// GetProperty, which checks read authorization; writes in Fetch use LoadProperty, which
        /// does not.
        /// </summary>
        private static PropertyInfo<int> FuelMarkupValueIDProperty = RegisterProperty<int>(typeof(IXLATOFuelMarkupValueInfo), new PropertyInfo<int>("FuelMarkupValueID", "Fuel Markup Value ID"));
        public int FuelMarkupValueID
        {
            
            get { return GetProperty(FuelMarkupValueIDProperty); }
        }

        private static PropertyInfo<string> FuelMarkupValueDescProperty = RegisterProperty<string>(typeof(IXLATOFuelMarkupValueInfo), new PropertyInfo<string>("FuelMarkupValueDesc", "Fuel Markup Value Description"));
        public string FuelMarkupValueDesc
        {
            
            get { return GetProperty(FuelMarkupValueDescProperty); }
        }

        /// <summary>
        /// Not a column; it is computed in Fetch from the two values loaded before it.
        /// </summary>
        private static PropertyInfo<string> FuelMarkupValueDescExProperty = RegisterProperty<string>(typeof(IXLATOFuelMarkupValueInfo), new PropertyInfo<string>("FuelMarkupValueDescEx", "Fuel Markup Value Description Extended"));
        public string FuelMarkupValueDescEx
        {
            
            get { return GetProperty(FuelMarkupValueDescExProperty); }
        }


        /// <summary>
        /// Returns the ID as the identity value CSLA uses for this object, read without an
        /// authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(FuelMarkupValueIDProperty);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Blocks direct construction; the data portal still reaches it when creating instances.
        /// </summary>
        private IXLATOFuelMarkupValueInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// The reader must already be on a row; this constructor does not advance it.
        /// </summary>
        internal IXLATOFuelMarkupValueInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATOFuelMarkupValueInfo GetInfo(int fuelMarkupValueID)
        {

            // CanGetObject is hard-wired to true, so the exception is not thrown as written.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelMarkupValueInfo"));

            return DataPortal.Fetch<IXLATOFuelMarkupValueInfo>(fuelMarkupValueID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// The data portal picks this overload because GetInfo passed an int.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOFuelMarkupValueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelMarkupValueID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Reads at most one row; any extra rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No matching ID raises a DataPortalException carrying this object.
                            throw new DataPortalException(ExceptionResources.IXLATOFuelMarkupValueInfoGet, this);
                        }

                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelMarkupValueIDProperty, dr.GetInt32("FuelMarkupValueID"));
            LoadProperty(FuelMarkupValueDescProperty, dr.GetString("FuelMarkupValueDesc"));
            // The order of these loads matters, because this line reads back the ID and
            // description set above. For example, ID 12 with description XYZ becomes "12 [XYZ]"; a
            // null description yields "12 []".
            LoadProperty(FuelMarkupValueDescExProperty, String.Format("{0} [{1}]", ReadProperty(FuelMarkupValueIDProperty), ReadProperty(FuelMarkupValueDescProperty)));


        }

        #endregion
    }
}
