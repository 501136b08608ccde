using System;
using System.ComponentModel;
using System.Data;

using Csla;
using Csla.Serialization;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLDocumentStatusInfoList (read only list).<br/>
    /// This is a generated <see cref="TLDocumentStatusInfoList"/> business object.
    /// </summary>
    [Serializable]
    public class TLDocumentStatusInfoList : ReadOnlyListBase<TLDocumentStatusInfoList, TLDocumentStatusInfo>
    {
        #region Private Constructor
    
        /// <summary>
        /// Initialize a new instance of the TLDocumentStatusInfoList class
        /// </summary>
        /// <remarks> Do not use to create a Csla Toolkit object you should PUBLIC </remarks>
        private TLDocumentStatusInfoList() {} 
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determine if security allowed for GET.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
            
        /// <summary>
        /// Factory method. Loads a <see cref="TLDocumentStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLDocumentStatusInfoList"/> collection.</returns>
        public static TLDocumentStatusInfoList GetInfoList()
        {
            // CanGetObject always returns true here, so this guard never throws at present.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDocumentStatusInfoList"));
            // With no criteria the procedure gets no filters at all, so this loads every entry,
            // obsolete or not.
            return DataPortal.Fetch<TLDocumentStatusInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLDocumentStatusInfoList"/> collection.
        /// Used for searching or getting list of inactive records.
        /// </summary>
        /// <param name="isObsolete">True or False depending on record.<see cref="TLDocumentStatus.IsObsolete"/> value.</param>
        /// <returns>A reference to the fetched <see cref="TLDocumentStatusInfoList"/> collection.</returns>
        public static TLDocumentStatusInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDocumentStatusInfoList"));

            return DataPortal.Fetch<TLDocumentStatusInfoList>(isObsolete);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to create the TLDocumentStatusInfoList ReadOnly list.
        /// </summary>
        private void DataPortal_Fetch() 
        {            
            // The list is unlocked and change events are muted only while rows are added; if the
            // read throws, the list stays unlocked with events off.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
                    
                    // An empty result leaves an empty list, not an error.
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new TLDocumentStatusInfo(rdr));
                        }                        
                    }
                }
            }
            // The list is locked again before events are turned back on, so callers only ever see
            // the finished list.
            IsReadOnly=true;
            RaiseListChangedEvents=true;
        }

        /// <summary>
        /// Called by the server-side DataPortal to create the TLDocumentStatusInfoList ReadOnly list.
        /// </summary>
        private void DataPortal_Fetch(bool criteria) 
        {            
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
                    // Only the obsolete flag is sent, so the list holds either the obsolete
                    // entries or the current ones, depending on the value passed.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new TLDocumentStatusInfo(rdr));
                        }                        
                    }
                }
            }
            IsReadOnly=true;
            RaiseListChangedEvents=true;
        }
        #endregion
    }
}
