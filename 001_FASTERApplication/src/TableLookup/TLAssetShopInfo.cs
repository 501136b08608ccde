/*
 * Loads one asset shop lookup record as a read-only CSLA business object, found by its shop code
 * or by its description. The static factories pass either a plain string or a private Criteria to
 * DataPortal, which routes it to the matching DataPortal_Fetch overload. Both overloads call the
 * TLAssetShopGet stored procedure and hand the first returned row to Fetch. Fetch copies the
 * columns into the registered properties and builds the two extended display strings. The list
 * class reuses the internal reader constructor to build one item per row.
 */
using Csla;
using Csla.Validation;
using System;
using System.Text;
using FASTER.Application.Security;
using System.ComponentModel;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Data;

namespace FASTER.Application.TableLookup
{
    #region Parent Object

    /// <summary>
    /// Read-only to callers: each property has either no setter or a private one, so values are set
    /// only inside Fetch.
    /// </summary>
    [Serializable()]
    public class TLAssetShopInfo : ReadOnlyBase<TLAssetShopInfo>
    {
        #region Constructors

        /// <summary>
        /// Private and parameterless so DataPortal can create the instance before calling a
        /// DataPortal_Fetch overload; callers go through the static factories instead.
        /// </summary>
        private TLAssetShopInfo() { }

        /// <summary>
        /// Builds an item from the row the reader is already on; the caller must have called Read
        /// first and remains responsible for disposing the reader.
        /// </summary>
        internal TLAssetShopInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Business Methods

        private static readonly PropertyInfo<int> AssetShopIDProperty = RegisterProperty<int>(typeof(TLAssetShopInfo), new PropertyInfo<int>("AssetShopID", "Asset Shop ID"));
        public int AssetShopID
        {
            get { return GetProperty(AssetShopIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(typeof(TLAssetShopInfo), new PropertyInfo<string>("AssetShop", "Asset Shop"));
        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
        }

        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(typeof(TLAssetShopInfo), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAssetShopInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Display text that joins description and code; Fetch computes it rather than reading it
        /// from a column.
        /// </summary>
        private static readonly PropertyInfo<string> AssetShopDescExProperty = RegisterProperty<string>(typeof(TLAssetShopInfo), new PropertyInfo<string>("AssetShopDescEx", "Asset Shop Desc Extended"));
        public string AssetShopDescEx
        {
            get { return GetProperty(AssetShopDescExProperty); }
        }

        /// <summary>
        /// Nullable because the maintenance shop columns are read with nullable getters; the
        /// private setter goes through LoadProperty, so only Fetch assigns it.
        /// </summary>
        public static readonly PropertyInfo<int?> MaintShopIDProperty = RegisterProperty<int?>(c => c.MaintShopID);
        public int? MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            private set { LoadProperty(MaintShopIDProperty, value); }
        }

        public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
            private set { LoadProperty(MaintShopProperty, value); }
        }

        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
            private set { LoadProperty(MaintShopDescProperty, value); }
        }

        public static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(c => c.MaintShopDescEx);
        public string MaintShopDescEx
        {
            get { return GetProperty(MaintShopDescExProperty); }
            private set { LoadProperty(MaintShopDescExProperty, value); }
        }

        /// <summary>
        /// Returns the property used to generate the Id value for this object
        /// </summary>
        /// <returns>The identity value</returns>
        protected override Object GetIdValue()
        {
            // Identity is the AssetShop code, not the numeric AssetShopID.
            return ReadProperty(AssetShopProperty);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Get user permission
        /// </summary>
        /// <returns>True if authorized</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException in GetInfo(string) is never thrown while this
            // stays unchanged.
            return true;
        }

        public static TLAssetShopInfo GetInfo(string assetShop)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShopInfo"));
            // A plain string routes to DataPortal_Fetch(string), which looks up by code only and
            // ignores the obsolete flag.
            return DataPortal.Fetch<TLAssetShopInfo>(assetShop);
        }

        public static TLAssetShopInfo GetInfo(string assetShop, bool? isObsolete)
        {
            // Wrapping the values in Criteria routes to DataPortal_Fetch(Criteria); a null
            // isObsolete accepts the row whatever its flag.
            return DataPortal.Fetch<TLAssetShopInfo>(new Criteria() { AssetShop = assetShop, IsObsolete = isObsolete });
        }

        public static TLAssetShopInfo GetInfoByDesc(string assetShopDesc)
        {
            // Looks up by description alone; with IsObsolete left null, no flag filter applies.
            return DataPortal.Fetch<TLAssetShopInfo>(new Criteria() { AssetShopDesc = assetShopDesc });
        }

        public static TLAssetShopInfo GetInfoByDesc(string assetShopDesc, bool? isObsolete)
        {
            return DataPortal.Fetch<TLAssetShopInfo>(new Criteria() { AssetShopDesc = assetShopDesc, IsObsolete = isObsolete });
        }

          #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
           // The nested using blocks dispose the reader, command and context in reverse order,
           // whether the fetch ends normally or throws.
           using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShop", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; an empty result throws a DataPortalException
                        // instead of leaving an empty object behind.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLAssetShopInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    // Parameters are added only for non-empty values. A null or empty code and
                    // description therefore send no filters, and the first row the procedure
                    // returns is taken.
                    if (!string.IsNullOrEmpty(criteria.AssetShop))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShop", criteria.AssetShop));
                    }
                    if (!string.IsNullOrEmpty(criteria.AssetShopDesc))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShopDesc", criteria.AssetShopDesc));
                    }

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The obsolete filter runs here, on the first row only. With
                            // IsObsolete = false and a first row flagged true, control falls
                            // through to the throw without reading further rows.
                            if (criteria.IsObsolete == null || dr.GetBoolean("IsObsolete") == criteria.IsObsolete.Value)
                            {
                                Fetch(dr);
                                // Returning skips the throw below, which is reached both when
                                // there is no row and when the flag does not match.
                                return;
                            }
                        }

                        throw new DataPortalException(ExceptionResources.TLAssetShopInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetShopIDProperty, dr.GetInt32("AssetShopID"));
            LoadProperty(AssetShopProperty, dr.GetString("AssetShop"));
            LoadProperty(AssetShopDescProperty, dr.GetString("AssetShopDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // Built from the two values just loaded, so it must come after them: description
            // "Paint Shop" and code "PS" give "Paint Shop [PS]".
            LoadProperty(AssetShopDescExProperty, string.Format("{0} [{1}]", ReadProperty(AssetShopDescProperty), ReadProperty(AssetShopProperty)));

            // The maintenance shop columns may be NULL, which is why nullable getters and an int?
            // property are used.
            this.MaintShopID = dr.GetNullableInt32("MaintShopID");
            this.MaintShop = dr.GetNullableString("MaintShop");
            this.MaintShopDesc = dr.GetNullableString("MaintShopDesc");

            // The extended text is empty when both parts are null or either one is an empty
            // string. If one part is null and the other is filled, it still formats: code null and
            // description "Body" give "Body []".
            if ((this.ReadProperty(MaintShopProperty) == null && this.ReadProperty(MaintShopDescProperty) == null)
              || (this.ReadProperty(MaintShopProperty) == string.Empty || this.ReadProperty(MaintShopDescProperty) == string.Empty))
            {
                this.MaintShopDescEx = string.Empty;
            }
            else
                this.MaintShopDescEx = string.Format("{0} [{1}]", this.ReadProperty(MaintShopDescProperty), this.ReadProperty(MaintShopProperty));
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Carries the filters for the code and description lookups and is serializable so it can
        /// cross the data portal; a null IsObsolete means no flag check.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(c => c.AssetShop);
            public string AssetShop
            {
                get { return ReadProperty(AssetShopProperty); }
                set { LoadProperty(AssetShopProperty, value); }
            }

            public static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(c => c.AssetShopDesc);
            public string AssetShopDesc
            {
                get { return ReadProperty(AssetShopDescProperty); }
                set { LoadProperty(AssetShopDescProperty, value); }
            }

            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
            public bool? IsObsolete
            {
                get { return ReadProperty(IsObsoleteProperty); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }
        }

        #endregion
    }

    #endregion

}
