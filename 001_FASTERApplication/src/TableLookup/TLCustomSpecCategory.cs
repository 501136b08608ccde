using System;
using Csla;
using FASTER.Application.Common;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLCustomSpecCategory (editable root object).<br/>
    /// This is a generated base class of <see cref="TLCustomSpecCategory"/> business object.
    /// </summary>
    [Serializable]
    public partial class TLCustomSpecCategory : BusinessBase<TLCustomSpecCategory>
    {
        #region Business Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // The base rules go first, and the rules below are added to them.
            base.AddBusinessRules();


            // The category name must be present and at most 60 characters long. Saving fails
            // validation before any database call is made.
            BusinessRules.AddRule(new Required(CustomSpecCategoryProperty));

            BusinessRules.AddRule(new MaxLength(CustomSpecCategoryProperty, 60));

        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLCustomSpecCategory"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLCustomSpecCategory"/> object.</returns>
        public static TLCustomSpecCategory NewTLCustomSpecCategory()
        {
            // All the Can* methods in this class return true, so these checks never throw as they
            // stand.
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCustomSpecCategory"));
            }
            return DataPortal.Create<TLCustomSpecCategory>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLCustomSpecCategory"/> object, based on given parameters.
        /// </summary>
        /// <param name="customSpecCategoryID">The CustomSpecCategoryID parameter of the TLCustomSpecCategory to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLCustomSpecCategory"/> object.</returns>
        public static TLCustomSpecCategory Get(int customSpecCategoryID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecCategory"));
            }
            return DataPortal.Fetch<TLCustomSpecCategory>(customSpecCategoryID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLCustomSpecCategory"/> object, based on given parameters.
        /// </summary>
        /// <param name="customSpecCategoryID">The CustomSpecCategoryID of the TLCustomSpecCategory to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int customSpecCategoryID)
        {
            if (!CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCustomSpecCategory"));
            }
            // This passes a SingleCriteria, while the shown delete method takes a plain int. The
            // attribute makes any call a compile error, so deletion goes through marking the
            // object deleted and saving it.
            DataPortal.Delete<TLCustomSpecCategory>(new SingleCriteria<TLCustomSpecCategory, int>(customSpecCategoryID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLCustomSpecCategory"/> object.
        /// </summary>
        /// <returns>A reference to the updated <see cref="TLCustomSpecCategory"/> object.</returns>
        public TLCustomSpecCategory Save ()
        {
            // Authorization is checked in this order: delete, add, then edit. A new object must
            // pass both the add check and the edit check.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCustomSpecCategory"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCustomSpecCategory"));
            }
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLCustomSpecCategory"));
            }
            return base.Save();
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether the current user can create a new object.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Existence Checks

        /// <summary>
        /// Checks if the TLCustomSpecCategory object can be added to the database.
        /// </summary>
        /// <param name="customSpecCategory">The CustomSpecCategory property of the TLCustomSpecCategory object.</param>
        private void CheckInsert(string customSpecCategory)
        {
            // Looks the name up through the Get procedure. Any non-null scalar counts as an
            // existing row with that name, so inserting a duplicate throws.
            bool dataExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategory", customSpecCategory));

                    // The value returned by ExecuteScalar is only tested for null; it is never
                    // read.
                    dataExist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (dataExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the Concurrency of the TLCustomSpecCategory object.
        /// </summary>
        /// <param name="customSpecCategoryID">The CustomSpecCategoryID of the TLCustomSpecCategory to check.</param>
        private void CheckConcurrency(int customSpecCategoryID)
        {
            // Rereads the stored row by ID and compares its checksum with the checksum held since
            // this object was loaded or saved.
            TLCustomSpecCategory tLCustomSpecCategory = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", customSpecCategoryID));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            // This constructor marks the object old and computes its checksum from
                            // the current database values.
                            tLCustomSpecCategory = new TLCustomSpecCategory(reader);
                        }
                    }
                }
            }

            // The row is gone, for example because another user deleted it, so the operation stops
            // before it writes anything.
            if (object.Equals(tLCustomSpecCategory, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLCustomSpecCategory"), this);
            }

            // The checksums differ, so the row changed after this object read it and the save is
            // refused. Equal checksums let it through.
            if (this.ReadProperty<uint>(Crc32Property).Equals(tLCustomSpecCategory.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLCustomSpecCategory"), this);
            }
        }

        /// <summary>
        /// A rename is tested for duplicates only when the name differs from the name loaded from
        /// the database. Keeping the same name skips the check, which would otherwise find the
        /// object's own row.
        /// </summary>
        private void CheckUpdate(string customSpecCategory)
        {
            // The comparison is ordinal and case-sensitive, so changing only the case runs the
            // duplicate check. It also throws when the name is null, but the Required rule
            // normally blocks a null name before the save gets here.
            if (customSpecCategory.Equals(this.ReadProperty(OriginalCustomSpecCategoryProperty)))
            {
                return;
            }
            else
            {
                CheckInsert(customSpecCategory);
            }
        }

        #endregion
    }
}
