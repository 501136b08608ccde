using System;

namespace FASTER.Application.TableLookup
{
    public partial class TLMergeReason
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
        /// Gets or sets the Merge Reason value.
        /// </summary>
        public string MergeReason
        {
            get
            {
                return GetProperty(MergeReasonProperty);
            }
            set
            {
                // Setting the name marks the object dirty and re-runs the required and
                // 60-character rules.
                SetProperty(MergeReasonProperty, value);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly Csla.PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets or sets the Is Obsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalMergeReason"/> property.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> OriginalMergeReasonProperty = RegisterProperty<string>(c => c.OriginalMergeReason);
        /// <summary>
        /// Gets the Original Merge Reason value.
        /// </summary>
        public string OriginalMergeReason
        {
            get
            {
                // Holds the name as last loaded from the database; update compares against it to
                // decide whether the uniqueness check is needed.
                return GetProperty(OriginalMergeReasonProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [Csla.NotUndoable()]
        private static readonly Csla.PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Gets the Crc32 value.
        /// </summary>
        public uint Crc32
        {
            get
            {
                // Read-only to callers; it is set only when the object is loaded or saved.
                return GetProperty(Crc32Property);
            }
        }

        #endregion
    }
}
