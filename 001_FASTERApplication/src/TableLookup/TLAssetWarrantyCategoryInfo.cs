/*
 * Read-only view of one asset warranty category row. It is filled either by GetInfo through the
 * data portal for a single ID or directly from a reader row when the list class builds its items.
 * Both paths go through Fetch, which also derives a display string joining the name and the ID.
 */
using System;
using System.Data;
using System.Security;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAssetWarrantyCategoryInfo : ReadOnlyBase<TLAssetWarrantyCategoryInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty(typeof(TLAssetWarrantyCategoryInfo), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        private static readonly PropertyInfo<string> AssetWarrantyCategoryProperty = RegisterProperty(typeof(TLAssetWarrantyCategoryInfo), new PropertyInfo<string>("AssetWarrantyCategory", "Asset Warranty Category"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLAssetWarrantyCategoryInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Derived, not read from the database: it holds the name and the ID joined by a space.
        /// </summary>
        private static readonly PropertyInfo<string> AssetWarrantyCategoryExProperty = RegisterProperty(typeof(TLAssetWarrantyCategoryInfo), new PropertyInfo<string>("AssetWarrantyCategoryEx", "Asset Warranty Category Extended"));
        

        public int AssetWarrantyCategoryID
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryIDProperty);
            }
        }


        public string AssetWarrantyCategory
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryProperty);
            }
        }


        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }


        public string AssetWarrantyCategoryEx
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryExProperty);
            }
        }

        /// <summary>
        /// Uses the database ID as the identity value CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(AssetWarrantyCategoryIDProperty));
        }

        #endregion

        #region Factory Methods

        private TLAssetWarrantyCategoryInfo()
        { /* require use of factory method */
        }

        /// <summary>
        /// Internal so the list class can build items from the current row of its own reader, with
        /// no separate query per item.
        /// </summary>
        internal TLAssetWarrantyCategoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }


        /// <summary>
        /// Checks if the current user can retrieve this object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true with no check, so the SecurityException in GetInfo is not reached.
            return true;
        }


        /// <summary>
        /// Fetches the row for one ID through DataPortal_Fetch(int).
        /// </summary>
        public static TLAssetWarrantyCategoryInfo GetInfo(int assetWarrantyCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyCategoryInfo"));
            }
            return DataPortal.Fetch<TLAssetWarrantyCategoryInfo>(assetWarrantyCategoryID);
        }


        #endregion

        #region Data Access partial

        /// <summary>
        /// Loads the first row the Get procedure returns for the ID and throws with the
        /// TLAssetWarrantyCategoryInfoGet message when none comes back.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAssetWarrantyCategoryInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetWarrantyCategoryIDProperty, dr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyCategoryProperty, dr.GetString("AssetWarrantyCategory"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Must follow the name and ID loads because it reads both back; for name Extended and
            // ID 7 this yields Extended 7.
            LoadProperty(AssetWarrantyCategoryExProperty, string.Format("{0} {1}", ReadProperty(AssetWarrantyCategoryProperty), ReadProperty(AssetWarrantyCategoryIDProperty)));
        }

        #endregion

    }
}
