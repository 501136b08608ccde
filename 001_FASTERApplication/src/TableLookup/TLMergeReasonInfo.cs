using System;
using Csla;

namespace FASTER.Application.TableLookup
{
    public partial class TLMergeReasonInfo
    {
        #region Business Properties and Methods

        /// <summary>
        /// Maintains metadata about <see cref="MergeReasonID"/> property.
        /// </summary>
        private static readonly Csla.PropertyInfo<System.Int32> MergeReasonIDProperty = RegisterProperty<System.Int32>(c => c.MergeReasonID);
        /// <summary>
        /// Gets the Merge Reason ID value.
        /// </summary>
        public System.Int32 MergeReasonID
        {
            get
            {
                return GetProperty(MergeReasonIDProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MergeReason"/> property.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> MergeReasonProperty = RegisterProperty<string>(c => c.MergeReason);
        /// <summary>
        /// Gets the Merge Reason value.
        /// </summary>
        public string MergeReason
        {
            get
            {
                // Read-only in this view; changes go through TLMergeReason.
                return GetProperty(MergeReasonProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly Csla.PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get
            {
                // This is the flag that GetInfoList(bool) filters on.
                return GetProperty(IsObsoleteProperty);
            }
        }
        #endregion
    }
}
