/*
 * Provides read-only views of merge reasons: TLMergeReasonInfo for a single record and
 * TLMergeReasonInfoList for a collection of them. All three fetches call the
 * faster.TLMergeReasonGet procedure and differ only in the parameter they pass: an ID for one
 * item, nothing for the full list, or an IsObsolete flag for a filtered list. The list builds each
 * item from its open reader through TLMergeReasonInfo's internal constructor, so the items make no
 * database calls of their own.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public partial class TLMergeReasonInfo : ReadOnlyBase<TLMergeReasonInfo>
    {
        #region Business Rules
        /// <summary>
        /// Private, so single items come from GetInfo, while the list uses the internal reader
        /// constructor.
        /// </summary>
        private TLMergeReasonInfo()
        {
            /* require use of factory method */
        }
        /// <summary>
        /// Internal, so code in this assembly such as the list's fetch can build an item from a row
        /// that Read has already positioned.
        /// </summary>
        internal TLMergeReasonInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }


        protected override System.Object GetIdValue()
        {
            return base.ReadProperty<System.Int32>(MergeReasonIDProperty);
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Fetches one item by ID; an unknown ID raises the TLMergeReasonInfoGet error from
        /// DataPortal_Fetch.
        /// </summary>
        public static TLMergeReasonInfo GetInfo(System.Int32 mergeReasonID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMergeReasonInfo"));
           
            return DataPortal.Fetch<TLMergeReasonInfo>(mergeReasonID);
        }
        
        #endregion
        
        #region Data Access

        private void DataPortal_Fetch(System.Int32 criteria)
        {
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonGet"))
                {
                    command.Parameters.Add(tennant.CreateParameter("@p_MergeReasonID", criteria));
                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (reader.Read())
                            this.Fetch(reader);
                        else
                            throw new DataPortalException(ExceptionResources.TLMergeReasonInfoGet, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies the three columns; unlike the editable class, it keeps no original name and no
        /// checksum, because these objects are never saved.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            this.LoadProperty(MergeReasonIDProperty, dr.GetInt32("MergeReasonID"));
            this.LoadProperty(MergeReasonProperty, dr.GetString("MergeReason"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }
        
        #endregion
    }

    [Serializable()]
    public partial class TLMergeReasonInfoList : ReadOnlyListBase<TLMergeReasonInfoList, TLMergeReasonInfo>
    {
        private TLMergeReasonInfoList()
        {
            /* require use of factory method */
        }

        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so neither GetInfoList overload ever throws its
        /// SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion
        
        #region Factory Methods
        public static TLMergeReasonInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMergeReasonInfoList"));

            return DataPortal.Fetch<TLMergeReasonInfoList>();
        }

        public static TLMergeReasonInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMergeReasonInfoList"));

            return DataPortal.Fetch<TLMergeReasonInfoList>(isObsolete);
        }
        #endregion
        
        #region Data Access

        /// <summary>
        /// No parameter is added, so TLMergeReasonGet runs with none, and every row it returns
        /// becomes an item.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are turned off and the list is opened for writing while rows are
            // added, because the read-only list otherwise rejects Add; both settings are restored
            // after the reader closes.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonGet"))
                {
                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                            this.Add(new TLMergeReasonInfo(reader));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonGet"))
                {
                    command.Parameters.Add(tennant.CreateParameter("@p_IsObsolete", criteria));
                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (reader.Read())
                            this.Add(new TLMergeReasonInfo(reader));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        
        #endregion

    }
}
