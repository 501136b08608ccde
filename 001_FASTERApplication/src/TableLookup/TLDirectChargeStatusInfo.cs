/*
 * Holds a read-only view of one direct charge status: code, description, obsolete flag and a
 * combined display text. GetInfo fetches one row by code through the data portal. The internal
 * reader constructor lets TLDirectChargeStatusInfoList build one item per row of its own query,
 * and both paths fill the properties through Fetch.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLDirectChargeStatusInfo : ReadOnlyBase<TLDirectChargeStatusInfo>
    {
        #region Business Properties

        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(typeof(TLDirectChargeStatusInfo), new PropertyInfo<string>("Status", "Status"));
        public string Status
        {
            get { return GetProperty(StatusProperty); }
        }
        

        public static readonly PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(typeof(TLDirectChargeStatusInfo), new PropertyInfo<string>("StatusDesc", "Status Description"));
        public string StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
        }
       

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLDirectChargeStatusInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
      
     
        /// <summary>
        /// Display text built once in Fetch as the description followed by the code in brackets.
        /// For example, StatusDesc "Pending" and Status "P" give "Pending [P]".
        /// </summary>
        public static readonly PropertyInfo<string> StatusDescExProperty = RegisterProperty<string>(typeof(TLDirectChargeStatusInfo), new PropertyInfo<string>("StatusDescEx", "Status With Description"));
        public string StatusDescEx
        {
            get 
            {
                return GetProperty(StatusDescExProperty);
            }
        }
               
        #endregion
          
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Constructor

        private TLDirectChargeStatusInfo() { }

        /// <summary>
        /// Called by TLDirectChargeStatusInfoList for each row; the reader must already be
        /// positioned on a row, since Fetch reads columns without calling Read.
        /// </summary>
        internal TLDirectChargeStatusInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        public static TLDirectChargeStatusInfo GetInfo(string status)
        {
            if (!TLDirectChargeStatusInfo.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDirectChargeStatusInfo"));
            
            // CanGetObject always returns true, so this reaches the data portal, which calls
            // DataPortal_Fetch(string) with the code.
            return DataPortal.Fetch<TLDirectChargeStatusInfo>(status);
        }
        
        #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Status", criteria));
                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, and an empty result throws with the
                        // TLDirectChargeStatusInfoGet message instead of returning an empty
                        // object.
                        if(dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLDirectChargeStatusInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<string>(StatusProperty, rdr.GetString("Status"));
            LoadProperty<string>(StatusDescProperty, rdr.GetString("StatusDesc"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Must come after the two loads above, because it reads StatusDesc and Status back
            // through their properties.
            LoadProperty<string>(StatusDescExProperty, string.Format("{0} [{1}]", StatusDesc, Status));
        }

       
        #endregion

        #region System.Object Overrides

        /// <summary>
        /// The status code serves as the identity value, matching the key GetInfo looks up by.
        /// </summary>
        protected override object GetIdValue()
        {
            return Status;
        }
        
        #endregion
    }

}
