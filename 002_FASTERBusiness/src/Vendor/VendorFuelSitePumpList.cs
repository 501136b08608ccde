using System;
using System.Security;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Vendor
{
	/// <summary>
	/// VendorFuelSitePumpList object.<br/>
	/// This is a generated base class of <see cref="VendorFuelSitePumpList"/> business object.
	/// </summary>
    [Serializable]
	public class VendorFuelSitePumpList : BusinessListBase<VendorFuelSitePumpList, VendorFuelSitePump>
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VendorFuelSitePumpList"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		private VendorFuelSitePumpList()
		{
			/* Require use of factory methods */
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Creates a new <see cref="VendorFuelSitePumpList"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="VendorFuelSitePumpList"/> object.</returns>
		public static VendorFuelSitePumpList NewVendorFuelSitePumpList()
		{
			// Creates an empty list; DataPortal_Create below loads nothing.
			return DataPortal.Create<VendorFuelSitePumpList>();
		}

		#endregion		

		#region Data Access (not required)

		/// <summary>
		/// Loads default values for the <see cref="VendorFuelSitePumpList"/> collection item properties.
		/// (provides original values).
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
		}

        /// <summary>
        /// Updates in the database all changes made to the <see cref="VendorFuelSitePumpList"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Saving the list saves each changed item through its Child_Insert or Child_Update,
            // inside one TransactionScope.
            Child_Update();
        }

		#endregion // Data Access
	}
}
