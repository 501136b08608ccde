/*
 * Links one category to a vendor as a child item of VendorCategoryList, holding the vendor ID,
 * category ID and category description. Items come from a reader, from NewVendorCategory with only
 * a category ID, or from UpdateVendorCategory with both IDs. Every constructor marks the object as
 * a child, so it is saved through its parent list, which calls Insert for new items and DeleteSelf
 * for removed ones. There is no update command: a link is only added or removed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// VendorCategory
    /// </summary>
    [Serializable]
    public class VendorCategory : BusinessBase<VendorCategory>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about VendorID
        /// </summary>
        private static readonly PropertyInfo<int?> VendorIDProperty =
            RegisterProperty<int?>(
                new PropertyInfo<int?>("VendorID", "Vendor ID"));

        /// <summary>
        /// Gets and sets the VendorID value.
        /// </summary>
        /// <value>The VendorID.</value>
        public int? VendorID
        {
            get { return GetProperty<int?>(VendorIDProperty); }
            set { SetProperty<int?>(VendorIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about VendorCategoryDesc
        /// </summary>
        private static readonly PropertyInfo<string> VendorCategoryDescProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("VendorCategoryDesc", "Vendor Category Description"));

        /// <summary>
        /// Gets and sets the VendorCategoryDesc value.
        /// </summary>
        /// <value>The VendorCategoryDesc.</value>
        public string VendorCategoryDesc
        {
            get { return GetProperty<string>(VendorCategoryDescProperty); }
            set { SetProperty<string>(VendorCategoryDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about VendorCategoryID
        /// </summary>
        private static readonly PropertyInfo<int?> VendorCategoryIDProperty =
            RegisterProperty<int?>(
                new PropertyInfo<int?>("VendorCategoryID", "Vendor Category ID"));

        /// <summary>
        /// Gets and sets the VendorCategoryID value.
        /// </summary>
        /// <value>The VendorCategoryID.</value>
        public int? VendorCategoryID
        {
            get { return GetProperty<int?>(VendorCategoryIDProperty); }
            set { SetProperty<int?>(VendorCategoryIDProperty, value); }
        }

        #endregion

        #region Constructors

        private VendorCategory()
        {
            // Every constructor marks the object as a child so CSLA treats it as saved by its
            // parent list, not on its own.
            MarkAsChild();
        }

        private VendorCategory(int vendorID, int vendorCategoryID)
        {
            MarkAsChild();
            LoadProperty<int?>(VendorIDProperty, vendorID);
            LoadProperty<int?>(VendorCategoryIDProperty, vendorCategoryID);
        }

        private VendorCategory(int vendorCategoryID)
        {
            MarkAsChild();
            LoadProperty<int?>(VendorCategoryIDProperty, vendorCategoryID);
        }

        /// <summary>
        /// Marked old only after loading, so rows read from the database are not inserted again by
        /// the list's Update.
        /// </summary>
        private VendorCategory(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }
        #endregion

        #region Factory Methods

        protected override object GetIdValue()
        {
            // Identity key built from both IDs. For example, VendorID 5 and category 3 give "5:3",
            // while an item from NewVendorCategory, whose VendorID is still null, gives ":3".
            return string.Format("{0}:{1}", ReadProperty<int?>(VendorIDProperty), ReadProperty<int?>(VendorCategoryIDProperty));
        }

        internal static VendorCategory UpdateVendorCategory(int vendorID, int vendorCategoryID)
        {
            // The object is not marked old, so it stays new and the list's Update will insert it.
            return new VendorCategory(vendorID, vendorCategoryID);
        }

        internal static VendorCategory NewVendorCategory(int vendorCategoryID)
        {
            // VendorID stays null until Insert sets it from the owning vendor.
            return new VendorCategory(vendorCategoryID);
        }

        internal static VendorCategory GetVendorCategory(NullableDataReader dr)
        {
            return new VendorCategory(dr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int?>(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
            LoadProperty<int?>(VendorCategoryIDProperty, rdr.GetNullableInt32("VendorCategoryID"));
            // The description comes from the VendorCategory column and is filled only for items
            // read from the database.
            LoadProperty<string>(VendorCategoryDescProperty, rdr.GetNullableString("VendorCategory"));
        }

        /// <summary>
        /// Inserts a new VendorCategory object in the database.
        /// </summary>
        internal void Insert(int vendorID)
        {
            Logger.Bug("inside category insert");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorCategoryInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", ReadProperty<int?>(VendorCategoryIDProperty)));
                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // VendorCategoryNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorCategoryNew, this);
                    // After a successful insert the item records its vendor and is marked old, so
                    // IsNew turns false and a later list Update skips it.
                    LoadProperty<int?>(VendorIDProperty, vendorID);
                    MarkOld();

                }
            }
        }

        internal void DeleteSelf(int vendorID, int vendorCategoryID)
        {
            // Forwards to Delete with the IDs the list passes in.
            Delete(vendorID, vendorCategoryID);
        }

        internal void Delete(int vendorID, int vendorCategoryID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "vendor.VendorCategoryDelete"))
                {
                    // The delete uses the arguments rather than the object's own properties.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorCategoryID", vendorCategoryID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.VendorCategoryDelete, this);
                }
            }
        }
        #endregion
    }
}
