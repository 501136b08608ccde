/*
 * Read-only view of one priority row, fetched by ID or by priority code through
 * faster.TLPriorityGet, or built directly from a reader row by the list class. Besides the four
 * stored columns, it exposes PriorityDescEx, a display string derived in Fetch. Unlike the
 * editable TLPriority, it has no save path, no checksum and no Original* values.
 */
using System;
using System.Security;
using System.Data;
using System.Text;
using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLPriorityInfo : ReadOnlyBase<TLPriorityInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> PriorityIDProperty = RegisterProperty<int>(typeof(TLPriorityInfo), new PropertyInfo<int>("PriorityID", "Priority ID"));
        public int PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
        }

        private static readonly PropertyInfo<string> PriorityProperty = RegisterProperty<string>(typeof(TLPriorityInfo), new PropertyInfo<string>("Priority", "Priority"));
        public string Priority
        {
            get { return GetProperty(PriorityProperty); }
        }
        
        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(typeof(TLPriorityInfo), new PropertyInfo<string>("PriorityDesc", "Priority Description"));
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPriorityInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Returns the identifier of the TLPriorityInfo.
        /// </summary>
        protected override object GetIdValue()
        {
            return PriorityID;
        }

        /// <summary>
        /// Display text combining description and code, set only in Fetch. For description "High"
        /// and code "H" it holds "High [H]".
        /// </summary>
        private static readonly PropertyInfo<string> PriorityDescExProperty = RegisterProperty<string>(typeof(TLPriorityInfo), new PropertyInfo<string>("PriorityDescEx", "Priority With Description"));
        public string PriorityDescEx
        {
            get { return GetProperty(PriorityDescExProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException branches in GetInfo are not
            // reached as the code stands.
            return true;
        }

        /// <summary>
        /// Gets the specified TLPriorityInfo.
        /// </summary>
        /// <param name="priorityID">The TLPriorityInfo</param>
        /// <returns></returns>
        public static TLPriorityInfo GetInfo(int priorityID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriorityInfo).Name));

            // An int criteria reaches the DataPortal_Fetch overload that looks up by PriorityID;
            // the string overload below looks up by code.
            return DataPortal.Fetch<TLPriorityInfo>(priorityID);
        }

        /// <summary>
        /// Gets the specified TLPriorityInfo.
        /// </summary>
        /// <param name="priority">The TLPriorityInfo</param>
        /// <returns></returns>
        public static TLPriorityInfo GetInfo(string priority)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriorityInfo).Name));

            return DataPortal.Fetch<TLPriorityInfo>(priority);
        }

        #endregion

        #region DataPortal Methods

        private TLPriorityInfo()
        { }

        /// <summary>
        /// Used by TLPriorityInfoList to build one item per reader row. The caller has already
        /// advanced the reader with Read.
        /// </summary>
        internal TLPriorityInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Only the first returned row is used. When the lookup returns no row, the fetch throws
        /// TLPriorityInfoGet rather than yielding an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPriorityInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Priority", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPriorityInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PriorityIDProperty, rdr.GetInt32("PriorityID"));
            LoadProperty(PriorityProperty, rdr.GetString("Priority"));
            LoadProperty(PriorityDescProperty, rdr.GetString("PriorityDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Built after the description and code are loaded, so it uses the values just read. A
            // null description formats as an empty string, giving for example " [H]".
            LoadProperty(PriorityDescExProperty, string.Format("{0} [{1}]", ReadProperty(PriorityDescProperty), ReadProperty(PriorityProperty)));
        }

        #endregion
    }
}
