/*
 * Read-only vendor lookup record with an ID, a code, a name and a combined display text, kept in
 * CSLA managed fields. The list class builds each record from a positioned reader through the
 * internal constructor. Fetch loads the fields and then derives the display text from two of them.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class AssetVendorInfo : ReadOnlyBase<AssetVendorInfo>
    {
        #region Properties

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }
        /// <summary>
        /// Registered with an explicit name and a friendly label rather than a lambda. The name
        /// string must match the property name for CSLA to tie the two together.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(AssetVendorInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(AssetVendorInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(AssetVendorInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));

        public string VendorDescEx
        {
            get { return GetProperty(VendorDescExProperty); }
        }
        private static readonly PropertyInfo<string> VendorDescExProperty = RegisterProperty<string>(typeof(AssetVendorInfo), new PropertyInfo<string>("VendorDescEx", "Vendor Description Extended"));
        #endregion

        #region Constructor

        private AssetVendorInfo() { }
        internal AssetVendorInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        
        #region PK
        protected override object GetIdValue()
        {
            return ReadProperty(VendorIDProperty);
        }
        #endregion
       
        /// <summary>
        /// LoadProperty sets the values without authorization checks or change tracking, which
        /// suits a read-only object.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, rdr.GetString("VendorCode"));
            LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
            // Reads back the name and code loaded just above, so it must stay after them. Name
            // "Acme" and code "V01" give "Acme [V01]", and a null name gives " [V01]".
            LoadProperty(VendorDescExProperty, string.Format("{0} [{1}]", ReadProperty(VendorNameProperty),ReadProperty(VendorCodeProperty)));

        }
    }
}
