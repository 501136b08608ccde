using System;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Represents a list of classes
    /// </summary>
    [Serializable]
    public class TLClassInfoList : ReadOnlyListBase<TLClassInfoList, TLClassInfo>
    {
        #region Constructor

        /// <summary>
        /// Only to be used by the data portal
        /// </summary>
        private TLClassInfoList()
        {
            /* require use of factory methods */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating if the user has permission to fetch the object.</returns>
        /// <remarks>If (true) then the user may get the Class list. Otherwise (False) they may not.</remarks>       
        public static bool CanGetObject()
        {            
            // Always true, so the guards in the list factories below never throw while this stays
            // unchanged.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLClassInfoList"/> collection.</returns>
        public static TLClassInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClassInfoList"));
            }

            // No parameters are sent, so the procedure's defaults decide whether obsolete classes
            // are included.
            return DataPortal.Fetch<TLClassInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfoList"/> collection.
        /// </summary>
        /// <param name="isObsolete">Indicates if the result includes obsolete classes.</param>
        /// <returns>A reference to the fetched <see cref="TLClassInfoList"/> collection.</returns>
        public static TLClassInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClassInfoList"));
            }

            return DataPortal.Fetch<TLClassInfoList>(isObsolete);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfoList"/> collection.
        /// </summary>
        /// <param name="isObsolete">Indicates if the result includes obsolete classes.</param>
        /// <param name="isForMapping">Indicates if the result is for related classes mapping</param>
        /// <param name="classID">The class ID </param>
        /// <returns>A reference to the fetched <see cref="TLClassInfoList"/> collection.</returns>
        public static TLClassInfoList GetInfoList(bool isObsolete, bool isForMapping, int? classID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClassInfoList"));
            }

            return DataPortal.Fetch<TLClassInfoList>(new Criteria(isObsolete, isForMapping, classID));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLClassInfoList"/> collection from the database data portal.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // The list is opened for adding and change events are muted while rows load; both must
            // be restored at the end.
            RaiseListChangedEvents = false; IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row also runs a separate exception-list fetch inside the
                            // TLClassInfo constructor, so a list of n classes makes n+1 database
                            // calls.
                            Add(new TLClassInfo(dr));
                        }
                    }
                }
            }

            // If a database call throws above, these two lines are skipped; the partly built list
            // is discarded by the data portal rather than returned.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLClassInfoList"/> collection from the database data portal.
        /// </summary>
        /// <param name="criteria">is obsolete criteria.</param>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false; IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    // The obsolete flag is always sent here, so both true and false filter the
                    // rows.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLClassInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLClassInfoList"/> collection from the database data portal.
        /// </summary>
        /// <param name="criteria">is obsolete, mapping and related class criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false; IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsForMapping", criteria.IsForMapping));
                    // A null class ID is still sent as a parameter, leaving the procedure to treat
                    // it as no related class.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RelatedClassID", criteria.ClassID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new TLClassInfo(dr) );
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// private class for criteria that include class ID and 
        /// related class information.
        /// </summary>
        [Serializable]
        class Criteria
        {
            #region Business Methods

            /// <summary>
            /// Criteria properties
            /// </summary>
            private readonly bool _isObsolete;
            /// <summary>
            /// Readonly fields keep the criteria fixed once built by the factory.
            /// </summary>
            private readonly bool _isForMapping;
            private readonly int? _classID;

            // expose values           
            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public bool IsForMapping
            {
                get { return _isForMapping; }
            }

            public int? ClassID
            {
                get { return _classID; }
            }

            public Criteria(bool isObsolete, bool isForMapping, int? classID)
            {
                _isObsolete = isObsolete;
                _isForMapping = isForMapping;
                _classID = classID;
            }

            #endregion
        } 
    }
}
