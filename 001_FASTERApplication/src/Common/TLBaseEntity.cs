using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;

namespace FASTER.Application.Common
{   
    [Serializable]
    public partial class TLBaseEntity<T, C>
        where T : ReadOnlyListBase<T, C>
        where C : Csla.ReadOnlyBase<C>
    {
        #region Criteria
        /// <summary>
        /// Standard attributes that are normally used when searching for records in "Get List" methods when populating a checklist.
        /// </summary>
        /// <remarks>
        /// <para>Separated as a standalone class to simplify procedure signatures.</para>
        /// </remarks>        
        [Serializable]
        public class Criteria : BaseEntity.Criteria, IEquatable<Criteria>
        {
            #region Overrides

            /// <summary>
            /// Computes the hash code for this <see cref="TLBaseEntity{T, C}.Criteria"/> object.
            /// </summary>
            /// <returns>A hash code for this <see cref="TLBaseEntity{T, C}.Criteria"/> object.</returns>
            public override int GetHashCode()
            {
                // The four identifying fields are gathered into a synchronized, case-insensitive
                // table, and the hash codes of its entries are combined into this criteria's hash.
                Hashtable table = Hashtable.Synchronized(new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer())
				{
					{BaseEntity.ExProperty.JavaClassName.ToString(), _javaClassName},
					{BaseEntity.ExProperty.ListType.ToString(), _listType},
					{BaseEntity.ExProperty.FilterName.ToString(), _filtername},
					{BaseEntity.ExProperty.FilterValue.ToString(), _filtervalue}
				});
                int hash = 0;
                foreach (DictionaryEntry entry in table)
                {
                    unchecked
                    {
                        hash += entry.Key.GetHashCode() * 31 + (entry.Value == null ? 0 : entry.Value.GetHashCode());
                    }
                }
                return hash;
            }
            #endregion

            #region IEquatable <Criteria> Members

            /// <summary>
            /// Determines whether the specified <see cref="TLBaseEntity{T, C}.Criteria"/> is equal to this instance.
            /// </summary>
            /// <param name="other">The <see cref="TLBaseEntity{T, C}.Criteria"/> to compare with this instance.</param>
            /// <returns>True if the specified <see cref="TLBaseEntity{T, C}.Criteria"/> is equal to this instance, otherwise false.</returns>
            public bool Equals(Criteria other)
            {
                // Equality is decided by hash code alone, so a hash collision counts as equal. A
                // null argument throws.
                return this.GetHashCode() == other.GetHashCode();
            }
            #endregion
        }
#endregion
    }
}
