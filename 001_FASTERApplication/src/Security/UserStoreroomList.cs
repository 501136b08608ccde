/*
 * Holds the storeroom rows for one user as a CSLA child collection, each filled from the
 * Security.UserStoreroomGet stored procedure. A caller can filter by user ID alone or add
 * outsourced and obsolete filters. Both fetch paths switch list-changed events off, turn every
 * result row into a UserStoreroom through its reader-based factory, and then switch events back
 * on. Exists tests membership by value (user ID plus storeroom code), not by reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable]
    public class UserStoreroomList : BusinessListBase<UserStoreroomList, UserStoreroom>
    {
        #region Constructors
        /// <summary>
        /// A private constructor means instances come only from the data portal factory methods
        /// below.
        /// </summary>
        private UserStoreroomList()
        { }
        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a new User Storeroom list.
        /// </summary>
        /// <returns>A new User Storeroom list object.</returns>
        internal static UserStoreroomList NewUserStoreroomList()
        {
            return DataPortal.CreateChild<UserStoreroomList>();
        }


        /// <summary>
        /// Gets the Storeroom List based on the supplied criteria.
        /// </summary>
        /// <returns></returns>
        public static UserStoreroomList GetUserStoreroomList(int userID)
        {
            // Passing a bare int makes the data portal dispatch to Child_Fetch(int), which filters
            // by user ID only.
            return DataPortal.FetchChild<UserStoreroomList>(userID);
        }


        /// <summary>
        /// Gets the Storeroom List based on the supplied criteria.
        /// </summary>
        /// <returns></returns>
        internal static UserStoreroomList GetUserStoreroomList(int userID, bool isOutSourced, bool? isObsolete)
        {
            // Wrapping the arguments in Criteria makes the data portal dispatch to
            // Child_Fetch(Criteria) instead of the int overload.
            return DataPortal.FetchChild<UserStoreroomList>(new Criteria(userID, isOutSourced, isObsolete));
        }

        #endregion
        #region Retrieve

        /// <summary>
        /// Serializable so the filter values can travel through the data portal to the fetch
        /// method.
        /// </summary>
        [Serializable]
        protected class Criteria
        {
            private readonly Int32 _userID;
            private readonly bool _isOutSourced;
            private readonly bool? _isObsolete;

            public Int32 UserID
            {
                get { return _userID; }
            }

            public bool IsOutSourced
            {
                get { return _isOutSourced; }
            }

            public bool? IsObsolete
            {
                get { return _isObsolete; }
            }


            public Criteria(Int32 userID, bool isOutSourced, bool? isObsolete)
            {
                _userID = userID;
                _isOutSourced = isOutSourced;
                _isObsolete = isObsolete;
            }
        }

        /// <summary>
        /// Loads a UserStoreroomList collection from the database.
        /// </summary>
        protected void Child_Fetch(int criteria)
        {
            var userID = criteria;
            // Events stay off while rows are added, so listeners see no change notice per Add;
            // they are switched back on after the reader is drained.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        protected void Child_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    // @p_IsOutsourced is sent only when the flag is true; when it is false the
                    // parameter is left out entirely rather than sent as false.
                    if (criteria.IsOutSourced)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsOutsourced", criteria.IsOutSourced));
                    }
                    // Unlike the outsourced flag, this parameter is always added, including when
                    // IsObsolete is null.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads all UserStoreroomList collection items from the given SafeDataReader.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        protected void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                // The reader-based factory calls MarkOld, so loaded items count as existing rows
                // and a later save updates or deletes them rather than inserting.
                var userStoreroom = UserStoreroom.NewUserStoreroom(rdr);
                Add(userStoreroom);
            }
        }

        /// <summary>
        /// Compares UserID and Storeroom with ordinal string equality. For example, an item with
        /// UserID 5 and Storeroom "A" matches an entry 5/"A" that is a different object, but not
        /// 5/"a".
        /// </summary>
        public bool Exists(UserStoreroom item)
        {
            foreach (UserStoreroom User in this)
            {
                if (item.UserID == User.UserID &&  item.Storeroom == User.Storeroom)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
