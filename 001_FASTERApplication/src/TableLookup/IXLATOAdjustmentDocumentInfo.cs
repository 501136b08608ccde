/*
 * Loads one read-only adjustment document row, either through the factory methods (by integer ID
 * or by description, both calling the same stored procedure) or from a reader row that a list
 * object has already positioned. Every path ends in Fetch, which copies the reader's columns into
 * the registered properties. The ID also serves as the object's identity value.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAdjustmentDocumentInfo : ReadOnlyBase<IXLATOAdjustmentDocumentInfo>
    {
        #region Business Methods

        /// <summary>
        /// Private registration with an explicit friendly name, so callers reach the ID only
        /// through the read-only getter. GetIdValue also reads this field.
        /// </summary>
        private static readonly PropertyInfo<int> AdjustmentDocumentIDProperty = RegisterProperty<int>(typeof(IXLATOAdjustmentDocumentInfo), new PropertyInfo<int>("AdjustmentDocumentID", "Adjustment Document ID"));
        public int AdjustmentDocumentID
        {
            get { return GetProperty(AdjustmentDocumentIDProperty); }
        }

        private static readonly PropertyInfo<string> AdjustmentDocumentDescProperty = RegisterProperty<string>(typeof(IXLATOAdjustmentDocumentInfo), new PropertyInfo<string>("AdjustmentDocumentDesc", "Adjustment Document Description"));
        public string AdjustmentDocumentDesc
        {
            get { return GetProperty(AdjustmentDocumentDescProperty); }
        }

        /// <summary>
        /// Registered by lambda, so the property name comes from SpecialUse1 itself. The private
        /// setter means only code in this class, in practice Fetch, can load a value.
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

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Since this business object is readonly, adding or removing this method doesn't matter
        /// This is the value of the identity field, used in Equals to determine if objects are the same
        /// </summary>
        /// <returns>Unique Identifier for object instance</returns>
        protected override Object GetIdValue()
        {
            // ReadProperty returns the stored value without the per-property authorization check
            // that GetProperty performs.
            return (ReadProperty(AdjustmentDocumentIDProperty));
        }
        #endregion

        #region Constructor & Factory Methods

        /// <summary>
        /// Hidden constructor to prevent inappropriate instantiation
        /// </summary>
        IXLATOAdjustmentDocumentInfo() { }

        /// <summary>
        /// Used by the list's fetch loop for each row. It does not call Read itself, so the caller
        /// must already have advanced the reader to a valid row.
        /// </summary>
        internal IXLATOAdjustmentDocumentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Factory method: Retrieves the IXLATOAdjustmentDocumentInfo object from the database
        /// </summary>
        /// <returns>IXLATOAdjustmentDocumentInfo</returns>
        public static IXLATOAdjustmentDocumentInfo GetInfo(int adjustmentDocumentID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAdjustmentDocumentInfo"));

            // The data portal picks DataPortal_Fetch(int) because the criteria argument is an int.
            // Changing the argument's type would route the call to a different overload.
            return DataPortal.Fetch<IXLATOAdjustmentDocumentInfo>(adjustmentDocumentID);
        }

        /// <summary>
        /// Factory method: Retrieves the IXLATOAdjustmentDocumentInfo object from the database
        /// </summary>
        /// <returns>IXLATOAdjustmentDocumentInfo</returns>
        public static IXLATOAdjustmentDocumentInfo GetInfo(string adjustmentDocumentDesc)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAdjustmentDocumentInfo"));

            // The string argument routes to DataPortal_Fetch(string), which looks the row up by
            // description instead of ID.
            return DataPortal.Fetch<IXLATOAdjustmentDocumentInfo>(adjustmentDocumentDesc);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to retrieve information from the database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAdjustmentDocumentGet"))
                {
                    // Only the ID parameter is supplied here. The description parameter is set
                    // only by the string overload.
                    cwrap.Parameters.Add(zennotiaManager.CreateParameter("@p_AdjustmentDocumentID", criteria));

                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        // Only the first returned row is used; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // When no row matches the ID, the call fails with a
                            // DataPortalException instead of returning an empty object.
                            throw new DataPortalException(ExceptionResources.IXLATOAdjustmentDocumentInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAdjustmentDocumentGet"))
                {
                    // This lookup uses the same stored procedure as the ID lookup, but passes only
                    // the description parameter.
                    cwrap.Parameters.Add(zennotiaManager.CreateParameter("@p_AdjustmentDocumentDesc", criteria));

                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        // Unlike the ID lookup, this path throws nothing when no row is found. The
                        // returned object then has none of its properties loaded from the
                        // database.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, is called by the server-side DataPortal to retrieve information from the data source using the default data access stream.
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // The ID and description are read with the non-nullable getters. The four special-use
            // columns go through GetNullableString, so each of those properties can come back
            // null.
            LoadProperty(AdjustmentDocumentIDProperty, dr.GetInt32("AdjustmentDocumentID"));
            LoadProperty(AdjustmentDocumentDescProperty, dr.GetString("AdjustmentDocumentDesc"));
            // Assigning through the private setters calls LoadProperty, the same loading path used
            // for the two lines above.
            SpecialUse1 = dr.GetNullableString("SpecialUse1");
            SpecialUse2 = dr.GetNullableString("SpecialUse2");
            SpecialUse3 = dr.GetNullableString("SpecialUse3");
            SpecialUse4 = dr.GetNullableString("SpecialUse4");

        }

        #endregion
    }
}
