/*
 * Loads read-only lists of lookup items from a data reader and compares search criteria by their
 * hash. ValueListItems is a concrete list of TLValueList entries that passes its reader to the
 * generic TLBaseList constructor, which runs Fetch over every remaining row. Fetch chooses how to
 * build each item from the bare class name of C, so only element types that have a matching case
 * produce items. CriteriaComparer treats two criteria as equal when their four search fields hash
 * alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using Csla;

namespace FASTER.Application.Common
{
    #region Criteria

    [Serializable]
    public class ValueListItems : TLBaseList<ValueListItems, TLValueList>
    {
        #region Constructors


        [CslaSerializationConstructorAttribute]
        public ValueListItems()
        {
            // require use of factory method
        }

        /// <summary>
        /// Used by code in this assembly that already holds an open reader; the base constructor
        /// reads every remaining row from it.
        /// </summary>
        internal ValueListItems(NullableDataReader reader)
            : base(reader)
        {
        }
        #endregion
    }
    #endregion


    #region Base Class

    [Serializable]
    public class TLBaseList<T, C> : ReadOnlyListBase<T, C>
        where T : ReadOnlyListBase<T, C>
        where C : ReadOnlyBase<C>
    {
        #region Constructors

        [CslaSerializationConstructorAttribute]
        public TLBaseList()
        {
            // require use of factory method
        }

        internal TLBaseList(NullableDataReader reader)
        {
            Fetch(reader);
        }

        #endregion


        #region Data Access
        protected void Fetch(NullableDataReader reader)
        {
            // The list is unlocked and its change events are muted while rows are added; both are
            // restored only after the reader is exhausted, so the finished list is read-only
            // again.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            // Strips the configured application name plus ".Common." from C's full type name, so a
            // C in that namespace leaves only its bare class name, such as "TLValueList".
            string typeName = typeof(C).ToString().Replace(Settings.Default.AppName + ".Common.", string.Empty);
            while (reader.Read())
            {
                switch (typeName)
                {
                    // A type name with no case here matches nothing, so its rows are read and
                    // skipped and the list stays empty.
                    case "TLValueList":
                        this.Add((C)(object)TLValueList.GetTLValueList(reader));
                        break;
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region Criteria
        [Serializable]
        public class CriteriaComparer : IEqualityComparer<BaseEntity.Criteria>
        {
            #region IEqualityComparer<Criteria> Members
            /// <summary>
            /// Two criteria count as equal whenever their hashes match, even if the fields
            /// themselves differ.
            /// </summary>
            public bool Equals(BaseEntity.Criteria x, BaseEntity.Criteria y)
            {
                return this.GetHashCode(x) == this.GetHashCode(y);
            }


            public int GetHashCode(BaseEntity.Criteria obj)
            {   
                // The four criteria fields are stored in a case-insensitive table, so key case
                // does not affect the lookup. The result is combined from the stored entries.
                Hashtable tbl = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());
                tbl["javaClassName"] = obj.JavaClassName;
                tbl["listType"] = (object)obj.ListType;
                tbl["filtername"] = obj.FilterName;
                tbl["filtervalue"] = obj.FilterValue;

                int hash = 0;
                // XOR does not depend on order, so the Hashtable's enumeration order does not
                // change the result; a null value adds nothing beyond its key's term.
                foreach (DictionaryEntry entry in tbl)
                {
                    unchecked
                    {
                        hash ^= (entry.Key.GetHashCode() * 397) ^ (entry.Value == null ? 0 : entry.Value.GetHashCode());
                    }
                }

                return hash;
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
