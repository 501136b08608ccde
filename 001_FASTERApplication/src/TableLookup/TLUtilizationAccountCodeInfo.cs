using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

// ReSharper disable once CheckNamespace
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLUtilizationAccountCode (read only object).
    /// </summary>
    [Serializable]
#if WINFORMS
	public class TLUtilizationAccountCodeInfo : ReadOnlyBase<TLUtilizationAccountCodeInfo>
#else
    public class TLUtilizationAccountCodeInfo : ReadOnlyBase<TLUtilizationAccountCodeInfo>
#endif

    {
        #region Business Properties and Methods

        /// <summary>
        /// Maintains metadata about <see cref="UtilizationAccountCodeID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> UtilizationAccountCodeIDProperty = RegisterProperty<int>(c => c.UtilizationAccountCodeID);

        /// <summary>
        /// Gets the Utilization Account Code ID.
        /// </summary>
        /// <value>The Utilization Account Code ID.</value>
        public int UtilizationAccountCodeID
        {
            get { return GetProperty(UtilizationAccountCodeIDProperty); }
            private set { LoadProperty(UtilizationAccountCodeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UtilizationAccountCode"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> UtilizationAccountCodeProperty = RegisterProperty<string>(c => c.UtilizationAccountCode);

        /// <summary>
        /// Gets the Utilization Account Code.
        /// </summary>
        /// <value>The Utilization Account Code.</value>
        public string UtilizationAccountCode
        {
            get { return GetProperty(UtilizationAccountCodeProperty); }
            private set { LoadProperty(UtilizationAccountCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse1"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);

        /// <summary>
        /// Gets the Special Use 1.
        /// </summary>
        /// <value>The Special Use 1.</value>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            private set { LoadProperty(SpecialUse1Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse2"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);

        /// <summary>
        /// Gets the Special Use 2.
        /// </summary>
        /// <value>The Special Use 2.</value>
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            private set { LoadProperty(SpecialUse2Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse3"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);

        /// <summary>
        /// Gets the Special Use 3.
        /// </summary>
        /// <value>The Special Use 3.</value>
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            private set { LoadProperty(SpecialUse3Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse4"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);

        /// <summary>
        /// Gets the Special Use 4.
        /// </summary>
        /// <value>The Special Use 4.</value>
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            private set { LoadProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            private set { LoadProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Returns the value of the identity property.
        /// </summary>
        /// <returns>
        /// The value of the identity property.
        /// </returns>
        protected override object GetIdValue()
        {
            return ReadProperty(UtilizationAccountCodeIDProperty);
        }

        #endregion

        #region Factory Methods

        #endregion

        #region Constructor

        /// <summary>
        /// Prevent use of new TLUtilizationAccountCodeInfo() by non derived classes
        /// </summary>
        private TLUtilizationAccountCodeInfo()
        {
        }

	    internal TLUtilizationAccountCodeInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

		#endregion

        #region Permissions

        /// <summary>
        /// Checks if the current user can retrieve Utilization Account Code's properties.
        /// </summary>
        /// <returns><c>true</c> if the user can get a Utilization Account Code; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Object Authorization

        private void Fetch(SafeDataReader rdr)
        {
            UtilizationAccountCodeID = rdr.GetInt32("UtilizationAccountCodeID");
            UtilizationAccountCode = rdr.GetString("UtilizationAccountCode");
            SpecialUse1 = rdr.GetString("SpecialUse1");
            SpecialUse2 = rdr.GetString("SpecialUse2");
            SpecialUse3 = rdr.GetString("SpecialUse3");
            SpecialUse4 = rdr.GetString("SpecialUse4");
            IsObsolete = rdr.GetBoolean("IsObsolete");
        }

        #endregion
    }

    /// <summary>
    /// TLUtilizationAccountCodeInfoList (read only list).
    /// </summary>
    [Serializable]
#if WINFORMS
	public class TLUtilizationAccountCodeInfoList : ReadOnlyListBase<TLUtilizationAccountCodeInfoList, TLUtilizationAccountCodeInfo>
#else
    public class TLUtilizationAccountCodeInfoList : ReadOnlyListBase<TLUtilizationAccountCodeInfoList, TLUtilizationAccountCodeInfo>
#endif

    {
        #region Constructor

        /// <summary>
        /// Prevent use of new TLUtilizationAccountCodeInfoList() by non derived classes
        /// </summary>
        private TLUtilizationAccountCodeInfoList()
        {
        }

        #endregion

        #region Permissions

        /// <summary>
        /// Checks if the current user can retrieve Utilization Account Code's properties.
        /// </summary>
        /// <returns><c>true</c> if the user can get a Utilization Account Code; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLUtilizationAccountCodeInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLUtilizationAccountCodeInfoList"/> collection.</returns>
        public static TLUtilizationAccountCodeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLUtilizationAccountCodeInfoList"));

            return DataPortal.Fetch<TLUtilizationAccountCodeInfoList>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="T:TLUtilizationAccountCodeInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeGet"))
                {
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLUtilizationAccountCodeInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
