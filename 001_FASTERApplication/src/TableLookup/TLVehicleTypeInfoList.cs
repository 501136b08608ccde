using System;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVehicleTypeInfoList (read only list).<br />
    /// This class is a root collection.
    /// </summary>
    [Serializable()]
    public class TLVehicleTypeInfoList : ReadOnlyListBase<TLVehicleTypeInfoList, TLVehicleTypeInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can read the TLVehicleTypeInfoList object.
        /// </summary>
        /// <returns>A value indicating whether the current user has permission to perform the action.</returns>
        public static bool CanGetObject()
        {
            // Always true, so both GetInfoList overloads proceed without restriction.
            return true;
        }

        #endregion // Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Returns a <see cref="TLVehicleTypeInfoList"/> collection object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLVehicleTypeInfoList"/> collection object.</returns>        
        public static TLVehicleTypeInfoList GetInfoList()
        {   
            if (!CanGetObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVehicleTypeInfoList")); }
            // With no parameter the procedure returns every vehicle type, obsolete or not.
            return DataPortal.Fetch<TLVehicleTypeInfoList>();
        }



        public static TLVehicleTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVehicleTypeInfoList")); }
            // Passes the flag as a filter so only types whose obsolete flag matches are returned.
            return DataPortal.Fetch<TLVehicleTypeInfoList>(isObsolete);
        }

        #endregion // Factory Methods

        #region [CRU] Database Operations

        /// <summary>
        /// Loads a <see cref="TLVehicleTypeInfoList"/> collection.
        /// </summary>        
        private void DataPortal_Fetch()
        {
            // Change events are muted and the list unlocked while loading; adding to a read-only
            // list would throw, and each add would otherwise raise an event.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // Execute.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new TLVehicleTypeInfo(rdr));
                        }
                    }
                }
            }
            // Locks the list again and turns events back on only after all rows are loaded. If the
            // reader throws, these two lines are skipped.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // Execute.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {
                    // The only difference from the parameterless fetch: the procedure filters on
                    // the obsolete flag.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new TLVehicleTypeInfo(rdr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion // [CRU] Database Operations  

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TLVehicleTypeInfoList"/> class.
        /// </summary>
        private TLVehicleTypeInfoList()
        {
            /* force use of factory methods */
        }
        #endregion // Constructors
    }
}
