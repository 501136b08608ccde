/*
 * Registers the CSLA property metadata and exposes the properties of the editable TLStoreroom and
 * the read-only TLStoreroomInfo. Each value lives in the CSLA field manager under a static
 * PropertyInfo. The editable getters and setters go through GetProperty and SetProperty, so writes
 * run validation rules and mark the object dirty. The read-only class only reads, apart from two
 * private setters that Fetch uses. The data-access parts fill these fields with LoadProperty, read
 * them with ReadProperty when building stored-procedure parameters, and hash the editable object's
 * field manager into Crc32.
 */
using System;
using Csla;
using Csla.Core;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    public partial class TLStoreroom : BusinessBase<TLStoreroom>
    {
        #region 'Declarations'

        /// <summary>
        /// The second argument is the friendly name CSLA shows in rule messages; StoreroomID has no
        /// public setter because it is only loaded from a row or from the insert's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<int> StoreroomIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("StoreroomID", "Storeroom ID"));

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(
            new PropertyInfo<string>("Storeroom", "Storeroom Code"));

        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(
            new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));

        /// <summary>
        /// Registered with lambdas, so the registered name is taken from the property itself; these
        /// four are public, unlike the fields above, so other code can refer to them.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(a => a.SpecialUse1);
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(a => a.SpecialUse2);
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(a => a.SpecialUse3);
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(a => a.SpecialUse4);

        /// <summary>
        /// The registered name "DefaultMarkup" matches the public property and the reader column.
        /// The loads use the PropertyInfo.
        /// </summary>
        private static readonly PropertyInfo<decimal> DefaultMarkupProperty = RegisterProperty<decimal>(
            new PropertyInfo<decimal>("DefaultMarkup", "Default Markup"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        private static readonly PropertyInfo<bool> IsOutsourcedProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsOutsourced", "Is Outsourced"));

        /// <summary>
        /// The original code and description hold the values as last fetched or saved; CheckUpdate
        /// compares them with the current values to decide which uniqueness lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalStoreroomProperty = RegisterProperty<string>(
            new PropertyInfo<string>("OriginalStoreroom", "Original Storeroom"));

        private static readonly PropertyInfo<string> OriginalStoreroomDescProperty = RegisterProperty<string>(
            new PropertyInfo<string>("OriginalStoreroomDesc", "Original Storeroom Description"));

        /// <summary>
        /// Checksum of the field manager, taken after each fetch, insert and update; before any
        /// update or delete, CheckConcurrency compares it with a checksum computed from a freshly
        /// read row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(
            new PropertyInfo<uint>("Crc32", "Checksum"));


        #endregion

        #region 'Properties'

        /// <summary>
        /// Read-only: the ID changes only through LoadProperty in the data-access code.
        /// </summary>
        public int StoreroomID
        {
            get { return GetProperty(StoreroomIDProperty); }
        }

        /// <summary>
        /// SetProperty runs the Required and MaxLength rules on the code; Fetch loads it with
        /// LoadProperty, which skips them.
        /// </summary>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
            set { SetProperty(StoreroomDescProperty, value); }
        }

        /// <summary>
        /// Fetch and SetValues reach the SpecialUse and NAPA accessors inside BypassPropertyChecks,
        /// so loading and saving skip the rule and authorization checks these accessors otherwise
        /// apply.
        /// </summary>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }


        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        public decimal DefaultMarkup
        {
            get { return GetProperty(DefaultMarkupProperty); }
            set { SetProperty(DefaultMarkupProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public bool IsOutsourced
        {
            get { return GetProperty(IsOutsourcedProperty); }
            set { SetProperty(IsOutsourcedProperty, value); }
        }

        /// <summary>
        /// No setter; only Fetch, DataPortal_Insert and DataPortal_Update change this snapshot.
        /// </summary>
        public string OriginalStoreroom
        {
            get { return GetProperty(OriginalStoreroomProperty); }
        }

        public string OriginalStoreroomDesc
        {
            get { return GetProperty(OriginalStoreroomDescProperty); }
        }

        /// <summary>
        /// Public so CheckConcurrency can read the checksum from the copy it builds from the
        /// database.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region 'NAPA'

        /// <summary>
        /// Loaded from a nullable column, so it may be null.
        /// </summary>
        public static readonly PropertyInfo<string> NapaCustomerNumberProperty =
            RegisterProperty<string>(c => c.NapaCustomerNumber);

        public string NapaCustomerNumber
        {
            get { return GetProperty(NapaCustomerNumberProperty); }
            set { SetProperty(NapaCustomerNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> NapaStoreNumberProperty =
            RegisterProperty<string>(c => c.NapaStoreNumber);

        public string NapaStoreNumber
        {
            get { return GetProperty(NapaStoreNumberProperty); }
            set { SetProperty(NapaStoreNumberProperty, value); }
        }
        #endregion 'NAPA'
    }

    #region 'Read Only Object'

    partial class TLStoreroomInfo : ReadOnlyBase<TLStoreroomInfo>
    {
        #region 'Declarations'

	    /// <summary>
	    /// The read-only class registers its own PropertyInfo fields; those of TLStoreroom are
	    /// private to that type and belong to its field manager.
	    /// </summary>
	    private static readonly PropertyInfo<int> StoreroomIDProperty = RegisterProperty<int>(
		    new PropertyInfo<int>("StoreroomID", "Storeroom ID"));

	    private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(
		    new PropertyInfo<string>("Storeroom", "Storeroom"));

	    private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(
		    new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));

	    /// <summary>
	    /// Registered as "DefultMarkup", unlike the editable class; reads go through the
	    /// PropertyInfo, so the spelling has no effect.
	    /// </summary>
	    private static readonly PropertyInfo<decimal> DefaultMarkupProperty = RegisterProperty<decimal>(
		    new PropertyInfo<decimal>("DefultMarkup", "Default Markup"));

	    private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(
		    new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        private static readonly PropertyInfo<bool> IsOutsourcedProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsOutsourced", "Is Outsourced"));

	    /// <summary>
	    /// Has no column of its own; Fetch builds it from the code and the description.
	    /// </summary>
	    private static readonly PropertyInfo<string> StoreroomDescExProperty = RegisterProperty<string>(
		    new PropertyInfo<string>("StoreroomDescEx", "Store Room Description Extended"));        
        #endregion

        #region 'Properties'

        public int StoreroomID
	    {
		    get { return GetProperty(StoreroomIDProperty); }
	    }

	    public string Storeroom
	    {
		    get { return GetProperty(StoreroomProperty); }
	    }

	    public string StoreroomDesc
	    {
		    get { return GetProperty(StoreroomDescProperty); }
	    }

	    public decimal DefaultMarkup
	    {
		    get { return GetProperty(DefaultMarkupProperty); }
	    }

	    public bool IsObsolete
	    {
		    get { return GetProperty(IsObsoleteProperty); }
	    }

	    public bool IsOutsourced
	    {
		    get { return GetProperty(IsOutsourcedProperty); }
	    }

	    public string StoreroomDescEx
	    {
		    get { return GetProperty(StoreroomDescExProperty); }
	    }
        #endregion

        #region 'Nappa'
        private static readonly PropertyInfo<string> NapaStoreNumberProperty =
            RegisterProperty<string>(c => c.NapaStoreNumber);

        /// <summary>
        /// The private setter stores the value with LoadProperty, so only code inside this class,
        /// such as Fetch, can assign it.
        /// </summary>
        public string NapaStoreNumber
        {
            get { return GetProperty(NapaStoreNumberProperty); }
            private set { LoadProperty(NapaStoreNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> NapaCustomerNumberProperty =
            RegisterProperty<string>(c => c.NapaCustomerNumber);

        public string NapaCustomerNumber
        {
            get { return GetProperty(NapaCustomerNumberProperty); }
            private set { LoadProperty(NapaCustomerNumberProperty, value); }
        }
        #endregion 'Nappa'
    }

    #endregion
}
