/*
 * A read-only list of tire position info items. Both fetches call faster.TLTirePositionGet with no
 * parameters and read every row it returns. The boolean overload keeps only rows whose IsObsolete
 * matches the argument, filtering in memory after the database call. Change events are muted and
 * the list unlocked only while items are added.
 */
using System;
using Csla;
using FASTER.Application.Common;
using CoreObjects = global::Csla.Core;
using DataAnnotations = global::System.ComponentModel.DataAnnotations;
using Serialization = global::System.Runtime.Serialization;



namespace FASTER.Application.TableLookup
{
    #region ReadOnlyCollection

    [global::System.Serializable()]
    public class TLTirePositionInfoList : ReadOnlyListBase<TLTirePositionInfoList, TLTirePositionInfo>
    {
        #region Private Constructor
        private TLTirePositionInfoList()
        {
        }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLTirePositionInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTirePositionInfoList")); ;
            return DataPortal.Fetch<TLTirePositionInfoList>();
        }

        public static TLTirePositionInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTirePositionInfoList")); ;
            return DataPortal.Fetch<TLTirePositionInfoList>(isObsolete);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Mutes change notifications and unlocks the list so rows can be added, then restores
            // both once the reader is done.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one item through the info class's internal reader
                            // constructor.
                            this.Add(new TLTirePositionInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Every row is still read from the database; the filter is applied here, in memory.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                        // Example: with criteria false, only rows whose IsObsolete is false are
                        // added; true keeps only the obsolete ones.
                        if (dr.GetBoolean("IsObsolete").Equals(criteria))
                        {
                            this.Add(new TLTirePositionInfo(dr));
                        }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }
    #endregion
}
