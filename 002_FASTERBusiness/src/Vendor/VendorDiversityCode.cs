#region Using Directives

using System;
using System.Data;

using Csla;

using FASTER.Application.Common;

#endregion

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// Vendor Diversity Code.
    /// </summary>
    [Serializable()]
    public class VendorDiversityCode : BusinessBase<VendorDiversityCode>
    {
        #region Business Properties and Methods

        #region Properties

        #region Vendor ID

        /// <summary>
        /// Vendor ID.
        /// </summary>
        private static readonly PropertyInfo<Int32?> VendorIDProperty = RegisterProperty<Int32?>(
            new PropertyInfo<Int32?>("VendorID", "Vendor ID"));

        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public Int32? VendorID
        {
            get
            {
                return GetProperty<Int32?>(VendorIDProperty);
            }

            set
            {
                SetProperty<Int32?>(VendorIDProperty, value);
            }
        }

        #endregion

        #region DiversityCode

        /// <summary>
        /// DiversityCode.
        /// </summary>
        private static readonly PropertyInfo<string> DiversityCodeProperty = RegisterProperty<string>(
            new PropertyInfo<string>("DiversityCode", "Diversity Code"));

        /// <summary>
        /// Gets the DiversityCode.
        /// </summary>
        /// <value>The DiversityCode.</value>
        public string DiversityCode
        {
            get
            {
                return GetProperty<string>(DiversityCodeProperty);
            }

            set
            {
                SetProperty<string>(DiversityCodeProperty, value);
            }
        }

        #endregion

        #region Diversity Code ID

        /// <summary>
        /// Diversity Code ID.
        /// </summary>
        private static readonly PropertyInfo<Int32?> DiversityCodeIDProperty = RegisterProperty<Int32?>(
            new PropertyInfo<Int32?>("DiversityCodeID", "Diversity Code ID"));

        /// <summary>
        /// Gets the Diversity Code ID.
        /// </summary>
        /// <value>The Diversity Code ID.</value>
        public Int32? DiversityCodeID
        {
            get
            {
                return GetProperty<Int32?>(DiversityCodeIDProperty);
            }

            set
            {
                SetProperty<Int32?>(DiversityCodeIDProperty, value);
            }
        }

        #endregion

        #endregion

        #endregion

        #region Factory Methods
        /// <summary>
        /// Prevents a default instance of the <see cref="VendorDiversityCode"/> class from being created.
        /// </summary>
        private VendorDiversityCode()
        { /* require use of factory methods */
            // Marks the item as a child so it is saved through its parent list rather than on its
            // own through the data portal.
            MarkAsChild();
        }


        ///<summary>
        /// Initializes a new instance of the <see cref="VendorDiversityCode"/> class from being created.
        /// </summary>
        private VendorDiversityCode(Int32 vendorID, Int32 diversityCodeID)
        {
            MarkAsChild();
            // LoadProperty sets the values without running rules or marking the object dirty, so a
            // freshly built item starts with only its new state.
            LoadProperty<Int32?>(VendorIDProperty, vendorID);
            LoadProperty<Int32?>(DiversityCodeIDProperty, diversityCodeID);
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="VendorDiversityCode"/> class from being created.
        /// </summary>
        private VendorDiversityCode(Int32 diversityCodeID)
        {
            MarkAsChild();
            // Only the diversity code is known here; VendorID stays null until the parent supplies
            // it on Insert.
            LoadProperty<Int32?>(DiversityCodeIDProperty, diversityCodeID);
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="VendorDiversityCode"/> class from being created.
        /// </summary>
        private VendorDiversityCode(NullableDataReader dr)
        {
            MarkAsChild();
            // Fields are loaded before MarkOld, so an item read from the database is neither new
            // nor dirty and Update will not insert it again.
            Fetch(dr);
            MarkOld();
        }
        #endregion


        protected override object GetIdValue()
        {
            // The identity joins both keys, for example vendor 12 and code 3 give "12:3", and a
            // null VendorID gives ":3". The list compares items through this value, so two new
            // items with the same code count as equal.
            return string.Format(
              "{0}:{1}",
              ReadProperty<Int32?>(VendorIDProperty),
              ReadProperty<Int32?>(DiversityCodeIDProperty)
              );
        }

        #region Factory Methods

        /// <summary>
        /// Updates the vendor diversity code.
        /// </summary>
        /// <param name="vendorID">Vendor id.</param>
        /// <param name="diversityCodeID">Diversity code id.</param>
        internal static VendorDiversityCode UpdateVendorDiversityCode(Int32 vendorID, Int32 diversityCodeID)
        {
            // This builds a new item carrying both keys; it is not read from the database and
            // stays new, so it is inserted if the list saves it.
            return new VendorDiversityCode(vendorID, diversityCodeID);
        }

        /// <summary>
        /// Creates the vendor diversity code.
        /// </summary>
        /// <param name="diversityCodeID">Diversity code id.</param>
        internal static VendorDiversityCode NewVendorDiversityCode(Int32 diversityCodeID)
        {
            return new VendorDiversityCode(diversityCodeID);
        }

        /// <summary>
        /// Gets the vendor diversity code.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal static VendorDiversityCode GetVendorDiversityCode(NullableDataReader dr)
        {
            return new VendorDiversityCode(dr);
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Fetch the specified rdr.
        /// </summary>
        /// <param name="rdr">Rdr.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Values are read as nullable, so a missing column value leaves the property null
            // rather than throwing.
            LoadProperty<Int32?>(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
            LoadProperty<Int32?>(DiversityCodeIDProperty, rdr.GetNullableInt32("DiversityCodeID"));
            LoadProperty<string>(DiversityCodeProperty, rdr.GetNullableString("DiversityCode"));
        }

        /// <summary>
        /// Insert the specified vendorID.
        /// </summary>
        /// <param name="vendorID">Vendor ID.</param>
        internal void Insert(int vendorID)
        {
            // The vendor id comes from the parent at save time, not from the VendorID property,
            // because items made by NewVendorDiversityCode have none.
            Logger.Bug("inside diversity code insert");
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorDiversityCodeInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID)); 
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DiversityCodeID", ReadProperty<Int32?>(DiversityCodeIDProperty)));
                    // The insert must report affected rows; CheckRowsAffected is given the
                    // VendorDiversityCodeNew message for when it does not.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorDiversityCodeNew, this);
                    LoadProperty<Int32?>(VendorIDProperty, vendorID);
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// DataPortal_DeleteSelf.
        /// </summary>
        internal void DeleteSelf(int vendorID, int diversityCodeID)
        {
            // Both keys are passed in explicitly, so the caller decides which row is deleted
            // rather than this object's own fields.
            Delete(vendorID, diversityCodeID);
        }

        /// <summary>
        /// Delete the specified vendor diversity code.
        /// </summary>
        /// <param name="vendorID">Vendor id.</param>
        /// <param name="diversityCodeID">Diversity code id.</param>
        internal void Delete(int vendorID, int diversityCodeID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorDiversityCodeDelete"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DiversityCodeID", diversityCodeID));

                    // The delete must report affected rows; CheckRowsAffected is given the
                    // VendorDiversityCodeDelete message for when it does not.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorDiversityCodeDelete, this);

                }
            }
        }

        #endregion
    }

}
