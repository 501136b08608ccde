/*
 * Read-only vendor category record, loaded by ID or by name through TLVendorCategoryGet, or built
 * directly from a reader row by the list class. Fetch loads the three stored columns and then
 * derives VendorCategoryEx from the ID and the name. The ID lookup throws when no row comes back.
 * The name lookup instead returns an object whose properties keep their default values.
 */
using System;
using System.Text;
using System.Data;
using Csla;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    #region TLVendorCategoryInfo
    [Serializable()]
    public class TLVendorCategoryInfo : ReadOnlyBase<TLVendorCategoryInfo>
    {
        #region Properties and Methods
        private static readonly PropertyInfo<int> VendorCategoryIDProperty =
            RegisterProperty<int>(typeof(TLVendorCategoryInfo), new PropertyInfo<int>("VendorCategoryID", "Vendor Category ID"));

        public int VendorCategoryID
        {
            get { return GetProperty<int>(VendorCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> VendorCategoryProperty =
            RegisterProperty<string>(typeof(TLVendorCategoryInfo), new PropertyInfo<string>("VendorCategory", "Vendor Category"));

        public string VendorCategory
        {
            get { return GetProperty<string>(VendorCategoryProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLVendorCategoryInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        /// <summary>
        /// Display text built in Fetch as "ID [name]"; e.g. ID 7 and name "Freight" give "7
        /// [Freight]".
        /// </summary>
        private static readonly PropertyInfo<string> VendorCategoryExProperty =
            RegisterProperty<string>(typeof(TLVendorCategoryInfo), new PropertyInfo<string>("VendorCategoryEx", "Vendor Category Extended"));

        public string VendorCategoryEx
        {
            get { return GetProperty<string>(VendorCategoryExProperty); }
        }
        #endregion

        #region Factory Methods
        protected override object GetIdValue()
        {
            return ReadProperty<int>(VendorCategoryIDProperty);
        }

        private TLVendorCategoryInfo() { }

        /// <summary>
        /// Used by TLVendorCategoryInfoList to build one entry per reader row without a separate
        /// database call.
        /// </summary>
        internal TLVendorCategoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns true unconditionally, so both lookups always pass the check.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLVendorCategoryInfo GetInfo(int vendorCategoryID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorCategoryInfo"));
            return DataPortal.Fetch<TLVendorCategoryInfo>(vendorCategoryID);
        }

        /// <summary>
        /// Uses the string overload of DataPortal_Fetch. An unknown name yields an object with
        /// default values, such as an ID of 0, rather than an exception.
        /// </summary>
        public static TLVendorCategoryInfo GetInfoByVendorCategory(string vendorCategory)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorCategoryInfo"));
            return DataPortal.Fetch<TLVendorCategoryInfo>(vendorCategory);
        }

        /// <summary>
        /// Loads only the first row; no row raises TLVendorCategoryInfoGet.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLVendorCategoryInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the ID overload, a missing row leaves the object unloaded and throws nothing.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLVendorCategoryGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorCategory", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorCategoryIDProperty, dr.GetInt32("VendorCategoryID"));
            LoadProperty(VendorCategoryProperty, dr.GetString("VendorCategory"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Built only after the ID and name are loaded, since it reads both.
            LoadProperty(VendorCategoryExProperty, string.Format("{0} [{1}]", this.ReadProperty(VendorCategoryIDProperty), this.ReadProperty(VendorCategoryProperty)));
        }
        #endregion
    }
    #endregion
}
