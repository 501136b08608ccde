/*
 * Holds a read-only snapshot of one order note. It is loaded either alone by note id through the
 * data portal, or from the current row of a reader supplied by a list. Fetch copies columns into
 * registered properties; the creator's full name comes from a cached person lookup, while the
 * modifier's name is built from two reader columns. A nested command answers whether an order has
 * any note and caches that boolean per order id. NoteExists returns the cached answer while the
 * entry exists, and InvalidateCache removes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class OrderNoteInfo : ReadOnlyBase<OrderNoteInfo>
    {
        #region Properties

        /// <summary>
        /// Each registered PropertyInfo is the key that both the getter and LoadProperty in Fetch
        /// use. Its name and friendly name are both the property name.
        /// </summary>
        private static readonly PropertyInfo<int> OrderNoteIDProperty = RegisterProperty<int>(typeof(OrderNoteInfo), new PropertyInfo<int>("OrderNoteID", "OrderNoteID"));
        public int OrderNoteID
        {
            get
            {
                return GetProperty<int>(OrderNoteIDProperty);
            }
        }

        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(typeof(OrderNoteInfo), new PropertyInfo<int>("OrderID", "OrderID"));
        public int OrderID
        {
            get
            {
                return GetProperty<int>(OrderIDProperty);
            }
        }

        private static readonly PropertyInfo<string> NoteTextProperty = RegisterProperty<string>(typeof(OrderNoteInfo), new PropertyInfo<string>("NoteText", "NoteText"));
        public string NoteText
        {
            get
            {
                return GetProperty<string>(NoteTextProperty);
            }
        }

        private static readonly PropertyInfo<string> NoteSubjectProperty = RegisterProperty<string>(typeof(OrderNoteInfo), new PropertyInfo<string>("NoteSubject", "NoteSubject"));
        public string NoteSubject
        {
            get
            {
                return GetProperty<string>(NoteSubjectProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(OrderNoteInfo), new PropertyInfo<DateTime>("CreatedDate", "CreatedDate"));
        public DateTime CreatedDate
        {
            get
            {
                // The stored value stays as loaded. Conversion through Function.ToLocalTime
                // happens on every read, so each caller gets the converted time.
                return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(OrderNoteInfo), new PropertyInfo<DateTime>("ModifiedDate", "ModifiedDate"));
        public DateTime ModifiedDate
        {
            get
            {
                // Converted on each read in the same way as CreatedDate.
                return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty));
            }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(OrderNoteInfo), new PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty<int>(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(OrderNoteInfo), new PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty<int>(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<string> CreatedUserFullNameProperty = RegisterProperty<string>(typeof(OrderNoteInfo), new PropertyInfo<string>("CreatedUserFullName", "CreatedUserFullName"));
        public string CreatedUserFullName
        {
            get
            {
                return GetProperty<string>(CreatedUserFullNameProperty);
            }
        }

        private static readonly PropertyInfo<string> ModifiedUserFullNameProperty = RegisterProperty<string>(typeof(OrderNoteInfo), new PropertyInfo<string>("ModifiedUserFullName", "ModifiedUserFullName"));
        public string ModifiedUserFullName
        {
            get
            {
                return GetProperty<string>(ModifiedUserFullNameProperty);
            }
        }
        #endregion

        #region Constructors


        /// <summary>
        /// Private, so outside code cannot call it. The data portal uses it when GetInfo fetches by
        /// id.
        /// </summary>
        private OrderNoteInfo() { }


        /// <summary>
        /// Used by OrderNoteInfoList to build a note from the reader's current row without a
        /// separate query. The reader must already be positioned on a row.
        /// </summary>
        internal OrderNoteInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Authorization

        public static bool CanGetObject()
        {
            return true;

        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The note id is passed as a bare int, which routes to DataPortal_Fetch(int).
        /// </summary>
        public static OrderNoteInfo GetInfo(int orderNoteID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderNoteInfo"));
            return DataPortal.Fetch<OrderNoteInfo>(orderNoteID);
        }

        #endregion

        #region DataPortal Methods

        private void DataPortal_Fetch(int criteria)
        {
            using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderNoteGet"))
                {
                    cm.Parameters.Add(manger.CreateParameter("@p_OrderNoteID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first row is loaded and any further rows are ignored. No row at
                        // all raises DataPortalException with the CriteriaDidNotMatch message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CriteriaDidNotMatch, this);
                        }
                    }
                }
            }
        }
        #endregion

        #region Data Access - Fetch
        /// <summary>
        /// Load the object from the database
        /// </summary>
        /// <param name="dr">Datareader to load from</param>
        private void Fetch(NullableDataReader dr)
        {
            base.LoadProperty<int>(OrderNoteIDProperty, dr.GetInt32("OrderNoteID"));
            base.LoadProperty<int>(OrderIDProperty, dr.GetInt32("OrderID"));
            base.LoadProperty<string>(NoteTextProperty, dr.GetString("NoteText"));
            base.LoadProperty<string>(NoteSubjectProperty, dr.GetString("NoteSubject"));
            base.LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            base.LoadProperty<DateTime>(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            base.LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            Logger.Comment("#17195  : CreatedUserFullNameProperty");
            // Reads back the CreatedUserID loaded just above, so this lookup must stay after that
            // load. The name comes from the person cache rather than from the reader.
            PersonInfo person = PersonInfo.GetInfoByUserIDFromCache(base.ReadProperty<int>(CreatedUserIDProperty));
            base.LoadProperty<string>(CreatedUserFullNameProperty,person.FullName);
            base.LoadProperty<int>(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // Joins first and last name with two spaces between them; "Ann" and "Lee" become "Ann
            // Lee".
            base.LoadProperty<string>(ModifiedUserFullNameProperty, string.Format("{0}  {1}", dr.GetString("ModifiedUserFirstName"), dr.GetString("ModifiedUserLastName")));

        }
        #endregion

        #region CSLA Command


        /// <summary>
        /// Runs through the data portal to answer whether an order has at least one note. Its
        /// result is cached per order id.
        /// </summary>
        [Serializable()]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            readonly int _orderID;
            bool _exists;

            public bool Exists
            {
                get { return _exists; }
            }

            public NoteExistsCommand(int orderID)
            {
                _exists = false;
                _orderID = orderID;
            }

            protected override void DataPortal_Execute()
            {
                // For order 42 the key is "PartOrderNoteExistsCommand:42". InvalidateCache builds
                // the same format, and the two must stay in step or invalidation misses the entry.
                string cacheKey = string.Format("PartOrderNoteExistsCommand:{0}", _orderID);

                // On a cache hit the database is not queried at all.
                if (DataCache.Exists(cacheKey))
                {
                    _exists = (bool)DataCache.Get(cacheKey);
                    return;
                }

                using (var manger = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = manger.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderNoteGet"))
                    {
                        cm.Parameters.Add(manger.CreateParameter("@p_OrderID", _orderID));
                        // ExecuteScalar returns null when the procedure yields no rows, so a
                        // non-null result means at least one note exists.
                        _exists = (cm.ExecuteScalar() != null);
                        // Both true and false answers are cached, so a negative result also
                        // persists until InvalidateCache removes it.
                        DataCache.Add(cacheKey, _exists, true);
                    }
                }

            }

        }


        public static bool NoteExists(int orderID)
        {
            // Runs the command through the data portal and returns its Exists flag.
            return DataPortal.Execute<NoteExistsCommand>(new NoteExistsCommand(orderID)).Exists;
        }

        #endregion


        /// <summary>
        /// Removes the cached NoteExists answer for the order, so the next NoteExists call queries
        /// the database again.
        /// </summary>
        public static void InvalidateCache(int orderID)
        {
            string cacheKey = string.Format("PartOrderNoteExistsCommand:{0}", orderID);
            DataCache.Remove(cacheKey);
        }
    }
}
