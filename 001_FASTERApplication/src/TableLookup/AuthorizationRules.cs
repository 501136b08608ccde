/*
 * Defines construction, validation rules, permission checks and factory methods for an editable
 * storeroom record and its read-only TLStoreroomInfo counterpart, both filled from a reader by
 * Fetch methods in other parts of these partial classes. Callers get instances through
 * NewTLStoreroom, Get or GetInfo, which test a Can... method and then go through the CSLA
 * DataPortal, which runs the matching DataPortal_ methods. Save repeats the permission tests
 * before handing the object to the base save, and PartExistsInStoreroom runs a command object
 * through the same portal.
 */
using System;
using System.IO;
using System.Data.SqlTypes;
using System.Security.Principal;

using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public partial class TLStoreroom : BusinessBase<TLStoreroom>
    {
        #region 'Methods'

        /// <summary>
        /// Private so outside code cannot call new; the DataPortal still constructs instances for
        /// Create and Fetch.
        /// </summary>
        private TLStoreroom()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Builds an already-saved object straight from the current reader row; CheckConcurrency
        /// uses this constructor to get a fresh copy whose checksum it compares.
        /// </summary>
        internal TLStoreroom(Common.NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Same as the one-argument constructor, but when isChild is true the object is marked as a
        /// child, so it is saved through its parent rather than on its own.
        /// </summary>
        internal TLStoreroom(Common.NullableDataReader dr, bool isChild)
        {
            MarkOld();
            Fetch(dr);
            if (isChild)
                MarkAsChild();
        }
        #endregion

        #region 'Data Access'

        /// <summary>
        /// Reports the storeroom code, not the numeric StoreroomID, as the object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(StoreroomProperty);
        }        

        #endregion

        #region 'Private Methods'

        /// <summary>
        /// Leaving the code or description empty makes the object invalid, as does a code longer
        /// than three characters such as "ABCD" or a description over 60 characters.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Required(StoreroomProperty));
            BusinessRules.AddRule(new Required(StoreroomDescProperty));

            BusinessRules.AddRule(
                new MaxLength(StoreroomProperty, 3));
            BusinessRules.AddRule(
                new MaxLength(StoreroomDescProperty, 60));
        }

        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region 'Object Authorization'

        /// <summary>
        /// Each of the four Can... methods returns true, so the permission guards in the factory
        /// methods and Save never throw as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region 'Factory Methods'

        public static TLStoreroom NewTLStoreroom()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(
                    Common.ExceptionResources.ObjectAddNotAllowed, "TLStoreroom"));

            return DataPortal.Create<TLStoreroom>();
        }

        /// <summary>
        /// The portal passes the code to DataPortal_Fetch(string), which throws when no row
        /// matches.
        /// </summary>
        public static TLStoreroom Get(string storeroom)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(
                    Common.ExceptionResources.ObjectViewNotAllowed, "TLStoreroom"));

            return DataPortal.Fetch<TLStoreroom>(storeroom);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call fails at compile time.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string storeroom)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(
                    Common.ExceptionResources.ObjectDeleteNotAllowed, "TLStoreroom"));

            DataPortal.Delete<TLStoreroom>(new SingleCriteria<TLStoreroom, string>(storeroom));
        }

        /// <summary>
        /// The edit check runs on every save, including new and deleted objects, after the delete
        /// or add check; callers should keep the returned object, since the base save can hand back
        /// a different instance.
        /// </summary>
        public TLStoreroom Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(
                   Common.ExceptionResources.ObjectDeleteNotAllowed, "TLStoreroom"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(
                   Common.ExceptionResources.ObjectAddNotAllowed, "TLStoreroom"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(
                   Common.ExceptionResources.ObjectUpdateNotAllowed, "TLStoreroom"));

            return base.Save();
        }
        #endregion        

        #region 'Other Method(s)'
        /// <summary>
        /// Example: code A01 with description Main prints as [A01 || Main].
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "[{0} || {1}]", 
                ReadProperty(StoreroomProperty), ReadProperty(StoreroomDescProperty));
        }

        #endregion

        /// <summary>
        /// Returns true when the command's stored procedure yields any row for the code.
        /// </summary>
        public static bool PartExistsInStoreroom(string storeroom)
        {
            var cmd = DataPortal.Execute(new PartExistsInStoreroomCommand(storeroom));
            return cmd.IsExist;
        }
    }

    [Serializable]
    public partial class TLStoreroomInfo : ReadOnlyBase<TLStoreroomInfo>
    {
        #region Constructors

        private TLStoreroomInfo()
        {
            // require use of factory method
        }

        /// <summary>
        /// Read-only objects have no new or dirty state, so there is no MarkOld here.
        /// </summary>
        internal TLStoreroomInfo(Common.NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region 'Data Access'

        protected override object GetIdValue()
        {
            return ReadProperty(StoreroomProperty);
        }

        #endregion

        #region 'Object Authorization'

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region 'Factory Methods'

        /// <summary>
        /// isLegacy travels as Value2 of the criteria: true makes a missing row throw, false
        /// returns an instance left at default values.
        /// </summary>
        public static TLStoreroomInfo GetInfo(string storeroom, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(
                    Common.ExceptionResources.ObjectViewNotAllowed, "TLStoreroomInfo"));

            return DataPortal.Fetch<TLStoreroomInfo>(new Common.DoubleCriteria<string, bool>(storeroom, isLegacy));
        }

        #endregion
    }
}
