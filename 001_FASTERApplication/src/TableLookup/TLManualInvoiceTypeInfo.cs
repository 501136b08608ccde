/*
 * Read-only snapshot of one manual invoice type, filled either by DataPortal_Fetch for a single ID
 * through GetInfo or row by row from a reader that TLManualInvoiceTypeInfoList passes to the
 * internal constructor. Both paths copy the same four columns through Fetch; unlike the editable
 * type it keeps no original description or checksum and has no write methods.
 */
#region Using Directives

using System;
using System.Security;

using Csla;
using Csla.Serialization;
using Csla.Serialization.Mobile;
using Csla.Validation;

using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

using FASTER.Application.Security;
#endregion

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLManualInvoiceTypeInfo : ReadOnlyBase<TLManualInvoiceTypeInfo>
    {
#region Method

        /// <summary>
        /// Properties expose getters only; values are set solely through LoadProperty in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> ManualInvoiceTypeIDProperty = RegisterProperty<int>(c => c.ManualInvoiceTypeID);


        public int ManualInvoiceTypeID
        {
            get { return GetProperty(ManualInvoiceTypeIDProperty); }
        }


        private static readonly PropertyInfo<string> ManualInvoiceTypeDescProperty = RegisterProperty<string>(c => c.ManualInvoiceTypeDesc);


        public string ManualInvoiceTypeDesc
        {
            get { return GetProperty(ManualInvoiceTypeDescProperty); }
        }

      private static readonly PropertyInfo<string> SpecialUseProperty = RegisterProperty<string>(c => c.SpecialUse);

        public string SpecialUse
        {
            get { return GetProperty(SpecialUseProperty); }
        }

      private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private TLManualInvoiceTypeInfo()
        {
            /* Require use of factory method */
        }

        /// <summary>
        /// Used by TLManualInvoiceTypeInfoList for each row of its result set; the caller has
        /// already advanced the reader to that row.
        /// </summary>
        internal TLManualInvoiceTypeInfo(Csla.Data.SafeDataReader dr)
        {
            this.Fetch(dr);
        }

#endregion

#region Authorization Rules

        /// <summary>
        /// Always returns true, so GetInfo's security check never throws as the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

#endregion

#region Factory Methods

        /// <summary>
        /// Passes the ID as criteria, which selects DataPortal_Fetch(int).
        /// </summary>
        public static TLManualInvoiceTypeInfo GetInfo(int manualInvoiceTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLManualInvoiceTypeInfo"));

            return DataPortal.Fetch<TLManualInvoiceTypeInfo>(manualInvoiceTypeID);
        }

#endregion

#region Data Access

        /// <summary>
        /// Calls the same Get procedure as the editable type with the ID; no row throws a
        /// DataPortalException carrying the Info-specific message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeGet"))
                {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeID", criteria));
                using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    if (dr.Read())
                        this.Fetch(dr);
                    else
                        throw new Csla.DataPortalException(FASTER.Application.Common.ExceptionResources.TLManualInvoiceTypeInfoGet, this);
                }
        }

      /// <summary>
      /// Column names must match what faster.TLManualInvoiceTypeGet returns for both the single-ID
      /// and list calls.
      /// </summary>
      private void Fetch(Csla.Data.SafeDataReader dr)
       {		
            LoadProperty(ManualInvoiceTypeIDProperty, dr.GetInt32("ManualInvoiceTypeID"));
            LoadProperty(ManualInvoiceTypeDescProperty, dr.GetString("ManualInvoiceTypeDesc"));
            LoadProperty(SpecialUseProperty, dr.GetString("SpecialUse"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
       }

#endregion
}
}
