using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Part
{
    #region PartPriceSettingInfo
    /// <summary>
    /// This is a read only object representing a Part Price Setting business object.
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable()]
    public class PartPriceSettingInfo : ReadOnlyBase<PartPriceSettingInfo>
    {
        #region Attributes/Properties

        /// <summary>
        /// Property PartID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartIDProperty =
          RegisterProperty<int>(typeof(PartPriceSettingInfo), new PropertyInfo<int>("PartID", "Part ID"));

        /// <summary>
        /// Property UnitOfOrder's Property Info
        /// </summary>
        private static PropertyInfo<int> UnitOfOrderProperty =
          RegisterProperty<int>(typeof(PartPriceSettingInfo), new PropertyInfo<int>("UnitOfOrder", "Unit Of Order"));

        /// <summary>
        /// Property UnitOfOrderDesc's Property Info
        /// </summary>
        private static PropertyInfo<string> UnitOfOrderDescProperty =
          RegisterProperty<string>(typeof(PartPriceSettingInfo), new PropertyInfo<string>("UnitOfOrderDesc", "Unit Of Order Description"));

        /// <summary>
        /// Property UnitOfIssue's Property Info
        /// </summary>
        private static PropertyInfo<int> UnitOfIssueProperty =
          RegisterProperty<int>(typeof(PartPriceSettingInfo), new PropertyInfo<int>("UnitOfIssue", "Unit Of Issue"));

        /// <summary>
        /// Property UnitOfIssueDesc's Property Info
        /// </summary>
        private static PropertyInfo<string> UnitOfIssueDescProperty =
          RegisterProperty<string>(typeof(PartPriceSettingInfo), new PropertyInfo<string>("UnitOfIssueDesc", "Unit Of Issue Description"));

        /// <summary>
        /// Property UnitMultiplier's Property Info
        /// </summary>
        private static PropertyInfo<int> UnitMultiplierProperty =
          RegisterProperty<int>(typeof(PartPriceSettingInfo), new PropertyInfo<int>("UnitMultiplier", "Unit Multiplier"));

        /// <summary>
        /// Property IsTaxExempt's Property Info
        /// </summary>
        private static PropertyInfo<bool> IsTaxExemptProperty =
          RegisterProperty<bool>(typeof(PartPriceSettingInfo), new PropertyInfo<bool>("IsTaxExempt", "Is Tax Exempt"));

        /// <summary>
        /// Property Markup's Property Info
        /// </summary>
        private static PropertyInfo<decimal> MarkupProperty =
          RegisterProperty<decimal>(typeof(PartPriceSettingInfo), new PropertyInfo<decimal>("Markup", "Markup"));

        /// <summary>
        /// Property MarkupBy's Property Info
        /// </summary>
        private static PropertyInfo<short> MarkupByProperty =
          RegisterProperty<short>(c => c.MarkupBy);
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor is for the data portal. Callers use GetInfo.
        /// </summary>
        private PartPriceSettingInfo()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the PartID for this PartPriceSettingInfo object
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Gets or sets the UnitOfOrder for this PartPriceSettingInfo object
        /// </summary>
        public int UnitOfOrder
        {
            get { return GetProperty(UnitOfOrderProperty); }
        }

        /// <summary>
        /// Gets or sets the UnitOfOrderDesc for this PartPriceSettingInfo object
        /// </summary>
        public string UnitOfOrderDesc
        {
            get { return GetProperty(UnitOfOrderDescProperty); }
        }

        /// <summary>
        /// Gets or sets the UnitOfIssue for this PartPriceSettingInfo object
        /// </summary>
        public int UnitOfIssue
        {
            get { return GetProperty(UnitOfIssueProperty); }
        }

        /// <summary>
        /// Gets or sets the UnitOfIssueDesc for this PartPriceSettingInfo object
        /// </summary>
        public string UnitOfIssueDesc
        {
            get { return GetProperty(UnitOfIssueDescProperty); }
        }

        /// <summary>
        /// Gets or sets the UnitMultiplier for this PartPriceSettingInfo object
        /// </summary>
        public int UnitMultiplier
        {
            get { return GetProperty(UnitMultiplierProperty); }
        }

        /// <summary>
        /// Gets or sets the IsTaxExempt for this PartPriceSettingInfo object
        /// </summary>
        public bool IsTaxExempt
        {
            get { return GetProperty(IsTaxExemptProperty); }
        }

        /// <summary>
        /// Gets or sets the Markup for this PartPriceSettingInfo object
        /// </summary>
        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
        }

        /// <summary>
        /// Gets or sets the MarkupBy for this PartPriceSettingInfo object
        /// </summary>
        public short MarkupBy
        {
            // MarkupBy is a short, read with GetInt16, so the column must be a smallint or the
            // read fails.
            get { return GetProperty(MarkupByProperty); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns PartID
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity is the PartID because there is one price setting row per part.
            return (ReadProperty(PartIDProperty));
        }

        /// <summary>
        /// Determines whether the current user has the permission to get detailed information about PartPriceSettingInfo object.
        /// </summary>
        /// <returns>True if the user has permission, otherwise, false</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so GetInfo never throws a SecurityException.
            return true;
        }

        /// <summary>
        /// Method to get a PartPriceSettingInfo object based on PartID.
        /// </summary>
        /// <param name="partID">The PartID of the PartPriceSettingInfo object to get</param>
        /// <returns>The requested PartPriceSettingInfo object</returns>
        public static PartPriceSettingInfo GetInfo(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "PartPriceSettingInfo"));
            // A part with no price setting row causes an exception rather than a null result.
            return DataPortal.Fetch<PartPriceSettingInfo>(partID);
        }

        /// <summary>
        /// Overridden. Gets an instance of PartPriceSettingInfo.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceSettingGet"))
                {
                    command.Parameters.Add(globalManager.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used. Any extra rows from the procedure are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A part without settings is reported as a DataPortalException.
                            throw new DataPortalException(ExceptionResources.PartPriceSettingInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the object from the DataReader
        /// </summary>
        /// <param name="dr">DataReader to get object data.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Every column is read with a non-nullable getter, so the procedure is expected to
            // return a value for each one.
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(UnitOfOrderProperty, dr.GetInt32("UnitOfOrder"));
            LoadProperty(UnitOfOrderDescProperty, dr.GetString("UnitOfOrderDesc"));
            LoadProperty(UnitOfIssueProperty, dr.GetInt32("UnitOfIssue"));
            LoadProperty(UnitOfIssueDescProperty, dr.GetString("UnitOfIssueDesc"));
            LoadProperty(UnitMultiplierProperty, dr.GetInt32("UnitMultiplier"));
            // Markup is read as a decimal, so the column must be a decimal type or the read fails.
            LoadProperty(MarkupProperty, dr.GetDecimal("Markup"));
            LoadProperty(IsTaxExemptProperty, dr.GetBoolean("IsTaxExempt"));
            LoadProperty(MarkupByProperty, dr.GetInt16("MarkupBy"));
        }
        #endregion
    }
    #endregion
}
