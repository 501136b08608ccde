/*
 * Loads fuel markup records as read-only CSLA objects, either by markup ID or as the current
 * markup for a fuel and markup type description. GetInfo and GetCurrentMarkup each check
 * CanGetObject and then call DataPortal.Fetch. The data portal routes an int to
 * DataPortal_Fetch(int), which uses faster.FuelMarkupGet, and the private Criteria to
 * DataPortal_Fetch(Criteria), which uses faster.FuelCurrentMarkupGet. Both fetch paths, like the
 * reader constructor used by FuelMarkupInfoList, finish in Fetch, which maps the columns onto
 * properties.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// Every property has only a getter, so values can be set only by LoadProperty inside Fetch.
    /// </summary>
    [Serializable]
    public class FuelMarkupInfo : ReadOnlyBase<FuelMarkupInfo>
    {

        #region DataProperties

        /// <summary>
        /// Each property pairs a static PropertyInfo registration with a getter-only accessor. The
        /// first string is the field name CSLA keys the value under, and the second is its display
        /// name.
        /// </summary>
        private static PropertyInfo<int> FuelMarkupIDProperty = RegisterProperty<int>(typeof(FuelMarkupInfo), new PropertyInfo<int>("FuelMarkupID", "Fuel Markup ID"));
        public int FuelMarkupID
        {
            get { return GetProperty<int>(FuelMarkupIDProperty); }
        }
        private static PropertyInfo<int> FuelMarkupTypeIDProperty = RegisterProperty<int>(typeof(FuelMarkupInfo), new PropertyInfo<int>("FuelMarkupTypeID", "Fuel Markup Type ID"));
        public int FuelMarkupTypeID
        {
            get { return GetProperty<int>(FuelMarkupTypeIDProperty); }
        }

        private static PropertyInfo<string> FuelMarkupTypeDescProperty = RegisterProperty<string>(typeof(FuelMarkupInfo), new PropertyInfo<string>("FuelMarkupTypeDesc", "Fuel Markup Type Description"));
        public string FuelMarkupTypeDesc
        {
            get { return GetProperty<string>(FuelMarkupTypeDescProperty); }
        }
        private static PropertyInfo<int> FuelMarkupValueIDProperty = RegisterProperty<int>(typeof(FuelMarkupInfo), new PropertyInfo<int>("FuelMarkupValueID", "Fuel Markup Value ID"));
        public int FuelMarkupValueID
        {
            get { return GetProperty<int>(FuelMarkupValueIDProperty); }
        }
        private static PropertyInfo<string> FuelMarkupValueDescProperty = RegisterProperty<string>(typeof(FuelMarkupInfo), new PropertyInfo<string>("FuelMarkupValueDesc", "Fuel Markup Value Description"));
        public string FuelMarkupValueDesc
        {
            get { return GetProperty<string>(FuelMarkupValueDescProperty); }
        }
        /// <summary>
        /// Read with GetDecimal. A database null here is not turned into a nullable value the way
        /// FuelReferenceID is.
        /// </summary>
        private static PropertyInfo<decimal> FuelMarkupValueProperty = RegisterProperty<decimal>(typeof(FuelMarkupInfo), new PropertyInfo<decimal>("FuelMarkupValue", "Fuel Markup Value"));
        public decimal FuelMarkupValue
        {
            get { return GetProperty<decimal>(FuelMarkupValueProperty); }
        }
        /// <summary>
        /// This is the class's only nullable property. Fetch reads it with GetNullableInt32, so a
        /// null column stays null and does not become zero.
        /// </summary>
        private static PropertyInfo<int?> FuelReferenceIDProperty = RegisterProperty<int?>(typeof(FuelMarkupInfo), new PropertyInfo<int?>("FuelReferenceID", "Fuel Reference ID"));
        public int? FuelReferenceID
        {
            get { return GetProperty<int?>(FuelReferenceIDProperty); }
        }

        private static PropertyInfo<bool> IsCurrentProperty = RegisterProperty<bool>(typeof(FuelMarkupInfo), new PropertyInfo<bool>("IsCurrent", "Is Current"));
        public bool IsCurrent
        {
            get { return GetProperty<bool>(IsCurrentProperty); }
        }
        #endregion
        #region Criteria
        /// <summary>
        /// Holds the two lookup values for GetCurrentMarkup. It is serializable so it can cross the
        /// data portal, and its fields are readonly once constructed.
        /// </summary>
        [Serializable()]
        private class Criteria
        {


            private readonly int? _fuelID;
            public int? FuelID
            {
                get { return _fuelID; }
            }
            /// <summary>
            /// The string.Empty initializer is always overwritten by the constructor, so a null
            /// argument leaves this field null.
            /// </summary>
            private readonly string _fuelMarkUpTypeDesc = string.Empty;
            public string FuelMarkUpTypeDesc
            {
                get { return _fuelMarkUpTypeDesc; }
            }
            /// <summary>
            /// The parameter names match the property names, so inside this constructor FuelID and
            /// FuelMarkUpTypeDesc refer to the arguments, not to the properties.
            /// </summary>
            public Criteria(int? FuelID, string FuelMarkUpTypeDesc)
            {
                _fuelID = FuelID;
                _fuelMarkUpTypeDesc = FuelMarkUpTypeDesc;
            }
        }

        #endregion

        #region Factory Methods


        private FuelMarkupInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Builds an item from the reader's current row for FuelMarkupInfoList. It does not call
        /// Read, so the caller must already have positioned the reader on a row.
        /// </summary>
        internal FuelMarkupInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Authorization hook checked by both factory methods. As written, it returns true.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static FuelMarkupInfo GetInfo(int fuelMarkupID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(FuelMarkupInfo).Name));

            return DataPortal.Fetch<FuelMarkupInfo>(fuelMarkupID);
        }

        public static FuelMarkupInfo GetCurrentMarkup(int? fuelID, string fuelMarkUpTypeDesc)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(FuelMarkupInfo).Name));

            return DataPortal.Fetch<FuelMarkupInfo>(new Criteria (fuelID, fuelMarkUpTypeDesc));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Looks up a single markup by its ID. A missing row throws DataPortalException with the
        /// FuelMarkupInfoGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.FuelMarkupGet"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FuelMarkupID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. With zero rows, the object is never loaded
                        // and the exception below is raised.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.FuelMarkupInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Uses a different procedure from the by-ID path. Only its first row is read, and an empty
        /// result throws the same FuelMarkupInfoGet exception.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.FuelCurrentMarkupGet"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FuelID", criteria.FuelID));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_FuelMarkupTypeDesc", criteria.FuelMarkUpTypeDesc));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.FuelMarkupInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Both fetch procedures, and the list's query, must return these column names. Otherwise
        /// the reader lookups here cannot find their columns.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(FuelMarkupIDProperty, rdr.GetInt32("FuelMarkupID"));
            LoadProperty(FuelMarkupTypeIDProperty, rdr.GetInt32("FuelMarkupTypeID"));
            LoadProperty(FuelMarkupTypeDescProperty, rdr.GetString("FuelMarkupTypeDesc"));
            LoadProperty(FuelMarkupValueIDProperty, rdr.GetInt32("FuelMarkupValueID"));
            LoadProperty(FuelMarkupValueDescProperty, rdr.GetString("FuelMarkupValueDesc"));
            LoadProperty(FuelMarkupValueProperty, rdr.GetDecimal("FuelMarkupValue"));
            LoadProperty(FuelReferenceIDProperty, rdr.GetNullableInt32("FuelReferenceID"));
            LoadProperty(IsCurrentProperty, rdr.GetBoolean("IsCurrent"));

        }
        #endregion
    }
}
