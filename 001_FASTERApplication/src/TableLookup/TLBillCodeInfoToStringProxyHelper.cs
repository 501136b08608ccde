using FASTER.Application.Common;
using System;
using Csla;


namespace FASTER.Application.TableLookup
{
    public partial class TLBillCodeInfo : Csla.ReadOnlyBase<TLBillCodeInfo>
    {
        /// <summary>
        /// Combined display text of the form "code [description]", set only by Fetch.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> BillCodeDescExProperty =
RegisterProperty<string>(typeof(TLBillCodeInfo), new Csla.PropertyInfo<string>("BillCodeDescEx", "Bill Code Description Extended"));
        public string BillCodeDescEx
        {
            get { return GetProperty(BillCodeDescExProperty); }
        }
        /// <summary>
        /// Lookup criteria for the single-code fetch. Unset strings are left out of the query, and
        /// a null IsObsolete means no filter.
        /// </summary>
        [Serializable()]
        private class Criteria : CriteriaBase<Criteria>
        {
            public Criteria()
            {
            }

            /// <summary>
            /// Maintains metadata about <see cref="BillCode"/> property.
            /// </summary>
            public static readonly PropertyInfo<string> BillCodeProperty =
            RegisterProperty<string>(c => c.BillCode);
            /// <summary>
            /// Gets or sets the Bill Code.
            /// </summary>
            /// <value>The Bill Code.</value>
            public string BillCode
            {
                get { return this.ReadProperty(BillCodeProperty); }
                set { this.LoadProperty(BillCodeProperty, value); }
            }

            /// <summary>
            /// Maintains metadata about <see cref="BillCodeDesc"/> property.
            /// </summary>
            public static readonly PropertyInfo<string> BillCodeDescProperty =
            RegisterProperty<string>(c => c.BillCodeDesc);
            /// <summary>
            /// Gets or sets the Bill Code Desc.
            /// </summary>
            /// <value>The Bill Code Desc.</value>
            public string BillCodeDesc
            {
                get { return this.ReadProperty(BillCodeDescProperty); }
                set { this.LoadProperty(BillCodeDescProperty, value); }
            }


            /// <summary>
            /// Nullable so that null means either state is accepted, while true or false must match
            /// the row.
            /// </summary>
            public static readonly PropertyInfo<bool?> IsObsoleteProperty =
            RegisterProperty<bool?>(c => c.IsObsolete);
            /// <summary>
            /// Gets or sets the Is Obsolete filter.
            /// </summary>
            /// <value>The Is Obsolete filter.</value>
            public bool? IsObsolete
            {
                get { return this.ReadProperty(IsObsoleteProperty); }
                set { this.LoadProperty(IsObsoleteProperty, value); }
            }
        }
    }
}
