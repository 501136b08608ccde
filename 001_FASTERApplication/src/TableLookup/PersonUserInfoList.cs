/*
 * Loads the user accounts linked to a person, filtered by person ID and/or email, as a read-only
 * list of PersonUserInfo rows. GetInfoList packs both optional filters into a PersonUserCriteria
 * and hands it to the CSLA data portal, which routes it to DataPortal_Fetch by criteria type. That
 * method runs faster.PersonUserGet and wraps each result row in a PersonUserInfo. List change
 * events and the read-only flag are lifted only while rows are added.
 */
using System;
using System.Data;
using System.Security.Principal;
using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class PersonUserInfo : ReadOnlyBase<PersonUserInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        public static readonly PropertyInfo<bool> IsWebApiUserProperty = RegisterProperty<bool>(c => c.IsWebApiUser);
        public bool IsWebApiUser
        {
            get { return GetProperty(IsWebApiUserProperty); }
        }
        #endregion

        private PersonUserInfo() { }

        /// <summary>
        /// Loads the current row without advancing the reader. SafeDataReader yields type defaults
        /// for database nulls, so a null IsWebApiUser loads as false.
        /// </summary>
        internal PersonUserInfo(SafeDataReader reader)
        {
            LoadProperty(PersonIDProperty, reader.GetInt32("PersonID"));
            LoadProperty(UserIDProperty, reader.GetInt32("UserID"));
            LoadProperty(IsWebApiUserProperty, reader.GetBoolean("IsWebApiUser"));
        }
    }

    [Serializable]
    public class PersonUserInfoList : ReadOnlyListBase<PersonUserInfoList, PersonUserInfo>
    {
        private PersonUserInfoList() { }

        [Serializable]
        private class PersonUserCriteria
        {
            private int? _personID;
            private string _email;

            public PersonUserCriteria()
            {
            }

            /// <summary>
            /// The email argument defaults to null when only a person ID is given.
            /// </summary>
            public PersonUserCriteria(int? personID, string email = null)
            {
                _personID = personID;
                _email = email;
            }

            /// <summary>
            /// Gets or sets the email description.
            /// </summary>
            public string Email
            {
                get { return _email; }
                set { _email = value; }
            }

            /// <summary>
            /// Gets or sets the Person description.
            /// </summary>
            public int? PersonID
            {
                get { return _personID; }
                set { _personID = value; }
            }
        }

        /// <summary>
        /// Both filters are optional. With neither given, the procedure receives two null
        /// parameters, and which rows come back is decided there.
        /// </summary>
        public static PersonUserInfoList GetInfoList(string email = null, int? personID = null)
        {
            return DataPortal.Fetch<PersonUserInfoList>(new PersonUserCriteria{Email = email, PersonID = personID});
        }

        private void DataPortal_Fetch(PersonUserCriteria criteria)
        {
            // Lifts the read-only flag so Add can be called, and silences change events during the
            // bulk load; both are restored after the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonUserGet"))
                {
                    // Both parameters are always added, even when null, so the procedure sees an
                    // explicit null rather than a missing argument.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Email", criteria.Email));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonUserInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
