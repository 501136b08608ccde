/*
 * Provides a read-only view of one unit-of-measure row, loaded through the faster.TLUnitGet stored
 * procedure either by its ID or by its measure text. Each public GetInfo overload hands a criteria
 * value to the CSLA data portal, which picks the private DataPortal_Fetch whose parameter type
 * matches. That fetch opens a tenant connection, reads at most the first row and passes it to
 * Fetch, which loads the properties and builds the combined UnitMeasureEx text. TLUnitInfoList
 * also builds instances straight from its own reader through the internal constructor, so any
 * reader given to Fetch must supply the UnitID, UnitMeasure and IsObsolete columns.
 */
using System;

using Csla;
using Csla.Rules;
using System.Data.SqlClient;
using System.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Object imlpementation class for TLUnit.
    /// </summary>
    [Serializable()]
    public class TLUnitInfo : ReadOnlyBase<TLUnitInfo>
    {
        #region Business Methods

        /// <summary>
        /// The data portal needs a parameterless constructor to create the object before it calls
        /// the matching DataPortal_Fetch.
        /// </summary>
        private TLUnitInfo() { }

        /// <summary>
        /// Lets TLUnitInfoList turn its reader's current row into an item directly, without a
        /// separate data portal call per row.
        /// </summary>
        internal TLUnitInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Identification

        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(typeof(TLUnitInfo), new PropertyInfo<int>("UnitID", "Unit ID"));

        /// <summary>
        /// Gets the Unit ID.
        /// </summary>
        /// <value>The Unit ID.</value>
        public int UnitID
        {
            get { return GetProperty<int>(UnitIDProperty); }
        }

        /// <summary>
        /// Returns the identifier of the current object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(UnitIDProperty);
        }

        #endregion Identification


        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(TLUnitInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        /// <summary>
        /// Gets the Unit Measure.
        /// </summary>
        public string UnitMeasure
        {
            get { return GetProperty<string>(UnitMeasureProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLUnitInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        /// <summary>
        /// Has no setter; it is filled only by Fetch from the measure text and the ID.
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureExProperty = RegisterProperty<string>(typeof(TLUnitInfo), new PropertyInfo<string>("UnitMeasureEx", "Unit Measure Extended"));

        /// <summary>
        /// Gets the Unit Measure Extended.
        /// </summary>
        public string UnitMeasureEx
        {
            get { return GetProperty<string>(UnitMeasureExProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Whether the business logic provides support to retrieve an object.
        /// </summary>
        /// <returns>True if the user is allowed to retrieve the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Retrieves an existing object.
        /// </summary>
        /// <param name="unitID"></param>
        /// <returns>TLUnitInfo</returns>
        public static TLUnitInfo GetInfo(int unitID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLUnitInfo).Name));

            // An int criteria makes the portal call DataPortal_Fetch(int), which throws when no
            // row comes back.
            return DataPortal.Fetch<TLUnitInfo>(unitID);
        }

        /// <summary>
        /// Retrieves an existing object.
        /// </summary>
        /// <param name="unitMeasure"></param>
        /// <param name="isLegacy"></param>
        /// <returns>TLUnitInfo</returns>
        public static TLUnitInfo GetInfo(string unitMeasure, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLUnitInfo).Name));

            // A literal true or false, or an omitted flag, binds to this overload rather than the
            // bool? one, because bool is an exact match. The text and flag travel together in a
            // DoubleCriteria to the DoubleCriteria fetch.
            return DataPortal.Fetch<TLUnitInfo>(new DoubleCriteria<string, bool>(unitMeasure, isLegacy));
        }

        /// <summary>
        /// Retrieves an existing object.
        /// </summary>
        /// <param name="unitMeasure"></param>
        /// <param name="isObsolete"></param>
        /// <returns>TLUnitInfo</returns>
        public static TLUnitInfo GetInfo(string unitMeasure, bool? isObsolete)
        {
            // Only a null or a nullable variable reaches this overload; the private Criteria class
            // carries the text and the optional obsolete filter to the Criteria fetch.
            return DataPortal.Fetch<TLUnitInfo>(new Criteria() { UnitMeasure = unitMeasure, IsObsolete = isObsolete});
        }
        #endregion Factory Methods

        #region Data Access

        /// <summary>
        ///Retrieves an existing object from the database.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    // Only the first row read is used; any further rows are ignored.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLUnitInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(DoubleCriteria<string, bool> criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    // Value2, the isLegacy flag, is not sent to the procedure; it only decides
                    // what happens when no row is found.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitMeasure", criteria.Value1));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // With isLegacy false, a missing row is not an error. The fetch then
                            // returns an object whose properties were never loaded, so callers
                            // have to detect that themselves instead of catching an exception.
                            if (criteria.Value2 == true)
                                throw new DataPortalException(ExceptionResources.TLUnitInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UnitMeasure", criteria.UnitMeasure));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // A null filter accepts the row whatever its obsolete state. Otherwise
                            // the row's IsObsolete must equal the filter: asking for false when
                            // the stored row holds true throws the same not-found exception as a
                            // missing row.
                            if (criteria.IsObsolete != null)
                            {
                                var isObsolete = dr.GetBoolean("IsObsolete");
                                if (isObsolete.Equals(criteria.IsObsolete.Value) )
                                {
                                    Fetch(dr);
                                }
                                else
                                    throw new DataPortalException(ExceptionResources.TLUnitInfoGet, this);
                            }
                            else
                            {
                                Fetch(dr);
                            }
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLUnitInfoGet, this);
                    }
                }
            }
        }


        /// <summary>
        ///Fetches the data reader results.
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(UnitIDProperty, dr.GetInt32("UnitID"));
            LoadProperty<string>(UnitMeasureProperty, dr.GetString("UnitMeasure"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Appends the ID in brackets to the measure text, e.g. UnitMeasure "Box" with UnitID 7
            // gives "Box [7]". Both properties are read back after loading, so this line must stay
            // last.
            LoadProperty<string>(UnitMeasureExProperty, string.Format("{0} [{1}]", ReadProperty(UnitMeasureProperty),
                ReadProperty(UnitIDProperty)));
        }
        #endregion Data Access

        /// <summary>
        /// Serializable so it can cross the data portal; its nullable IsObsolete lets a caller ask
        /// for a unit without filtering on obsolete state.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);

            public string UnitMeasure
            {
                get { return ReadProperty<string>(UnitMeasureProperty); }
                set { LoadProperty<string>(UnitMeasureProperty, value); }
            }

            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
            public bool? IsObsolete
            {
                get { return ReadProperty<bool?>(IsObsoleteProperty); }
                set { LoadProperty<bool?>(IsObsoleteProperty, value); }
            }
        }

    }
}
