/*
 * Reads the metadata for one field, along with the list of controls tied to that field's label.
 * GetInfo asks the CSLA data portal to run DataPortal_Fetch, which keeps the first row of the
 * Faster.FieldGet result. FieldInfoList runs the same procedure and builds one FieldInfo per row
 * through the internal reader constructor. Both routes end in Fetch, which copies columns into
 * registered properties and then loads a FieldControlInfoList for the row's label ID. After
 * loading, the object exposes getters only.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
	/// FieldInfo object.
	/// FieldInfo Read Only Info Business object. This type of object is ideal for retrieving and working with read-only data without the overhead of updateability.
    /// </summary>
    /// <remarks>
    /// This class retrieve contains Field Info properties and methods.
    /// </remarks>
    [Serializable()]
	public class FieldInfo : ReadOnlyBase<FieldInfo>
    {
	
	#region Data Access

		#region Criteria

		#endregion
	
		#region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so GetInfo never raises its SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static FieldInfo GetInfo()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfo"));

            // No criteria object is passed, so the data portal routes to the parameterless
            // DataPortal_Fetch and the procedure is called without arguments.
            return DataPortal.Fetch<FieldInfo>();
        }

        #region Snippet


        #endregion

        /// <summary>
        /// Private, so instances come only from the data portal or from the reader constructor. The
        /// data portal can create objects through a non-public constructor.
        /// </summary>
        private FieldInfo() { }

	    /// <summary>
	    /// Used by FieldInfoList, which calls Read() before each construction; this constructor
	    /// reads only the current row.
	    /// </summary>
	    internal FieldInfo(NullableDataReader dr) 
		{ 
			Fetch(dr);
		} 

		#endregion

		#region Server Side Data Access

        /// <summary>
        /// Keeps only the first row the procedure returns and ignores any further rows. An empty
        /// result throws a DataPortalException instead of yielding a blank object.
        /// </summary>
        private void DataPortal_Fetch()
        {
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "Faster.FieldGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // The message comes from ExceptionResources.FieldGet, and this
                            // still-unfilled object is passed along with it.
                            throw new DataPortalException(ExceptionResources.FieldGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
		{

            // Two getter families are used. The plain ones read FieldID, LabelID, ColumnName,
            // FieldDomain, CanRelabel and FieldDesc, and the Nullable ones read the rest.
            // FieldCategoryID is stored as int?, so it can hold null where a plain int could not.
            LoadProperty(FieldIDProperty, rdr.GetInt32("FieldID"));
            // LabelID is read once into a local because it is needed twice: for its own property
            // and as the key of the control list loaded at the end.
            int labelId = rdr.GetInt32("LabelID");
            LoadProperty(LabelIDProperty, labelId);
            LoadProperty(ColumnNameProperty, rdr.GetString("ColumnName"));
            LoadProperty(DataTypeProperty, rdr.GetNullableString("DataType"));
            LoadProperty(FieldCategoryIDProperty, rdr.GetNullableInt32("FieldCategoryID"));
            LoadProperty(FieldCategoryProperty, rdr.GetNullableString("FieldCategory"));
            LoadProperty(FieldDomainProperty, rdr.GetString("FieldDomain"));
            LoadProperty(CanRelabelProperty, rdr.GetBoolean("CanRelabel"));
            LoadProperty(PicklistTableNameProperty, rdr.GetNullableString("PickListTableName"));
            LoadProperty(FieldDescProperty, rdr.GetString("FieldDesc"));
            LoadProperty(FieldTableNameProperty, rdr.GetNullableString("FieldTableName"));
            LoadProperty(DisplayFormatProperty, rdr.GetNullableString("DisplayFormat"));
            LoadProperty(LabelDefaultProperty, rdr.GetNullableString("LabelDefault"));
            LoadProperty(LabelCurrentProperty, rdr.GetNullableString("LabelCurrent"));
            // Loaded last and keyed by the label ID, not the field ID. Fetch runs inside the
            // caller's reader using block, so this call happens while that reader is still open.
            // Because FieldInfoList reaches Fetch once per row, loading N fields makes N
            // control-list calls.
            LoadProperty(FieldControlInfoListProperty, FieldControlInfoList.GetInfoList(labelId));
		}

		#endregion // Server Side Data Access

	#endregion // Data Access

	#region Business Methods

        /// <summary>
        /// Each property is registered with an explicit owner type, a name and a display name. For
        /// example, DisplayFormat carries the display name "Display Format". The first name given
        /// to PropertyInfo matches the public property it backs.
        /// </summary>
        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(typeof(FieldInfo), new PropertyInfo<int>("FieldID", "FieldID"));
        /// <summary>
        /// Gets the FieldID value.
        /// </summary>
        /// <value>The FieldID value</value>
        public int FieldID
        {
            get { return GetProperty(FieldIDProperty); }
        }

        /// <summary>
        /// Typed int? and filled by GetNullableInt32, so it can hold null, which a plain int
        /// property could not.
        /// </summary>
        private static readonly PropertyInfo<int?> FieldCategoryIDProperty = RegisterProperty<int?>(typeof(FieldInfo), new PropertyInfo<int?>("FieldCategoryID", "FieldCategoryID"));
        /// <summary>
        /// Gets the FieldCategoryID value.
        /// </summary>
        /// <value>The FieldCategoryID value</value>
        public int? FieldCategoryID
        {
            get { return GetProperty(FieldCategoryIDProperty); }
        }

        /// <summary>
        /// Also serves as the key Fetch uses to load FieldControlInfoList.
        /// </summary>
        private static readonly PropertyInfo<int> LabelIDProperty = RegisterProperty<int>(typeof(FieldInfo), new PropertyInfo<int>("LabelID", "LabelID"));
        /// <summary>
        /// Gets the LabelID value.
        /// </summary>
        /// <value>The LabelID value</value>
        public int LabelID
        {
            get { return GetProperty(LabelIDProperty); }
        }

        private static readonly PropertyInfo<string> FieldCategoryProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldCategory", "FieldCategory"));
        /// <summary>
        /// Gets the FieldCategory value.
        /// </summary>
        /// <value>The FieldCategory value</value>
        public string FieldCategory
        {
            get { return GetProperty(FieldCategoryProperty); }
        }

        private static readonly PropertyInfo<string> FieldDomainProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldDomain", "FieldDomain"));
        /// <summary>
        /// Gets the FieldDomain value.
        /// </summary>
        /// <value>The FieldDomain value</value>
        public string FieldDomain
        {
            get { return GetProperty(FieldDomainProperty); }
        }

        /// <summary>
        /// The property is named PicklistTableName, but Fetch reads the column spelled
        /// PickListTableName. Renaming either side means updating the matching string separately.
        /// </summary>
        private static readonly PropertyInfo<string> PicklistTableNameProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("PicklistTableName", "PicklistTableName"));
        /// <summary>
        /// Gets the PicklistTableName value.
        /// </summary>
        /// <value>The PicklistTableName value</value>
        public string PicklistTableName
        {
            get { return GetProperty(PicklistTableNameProperty); }
        }

        private static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("ColumnName", "ColumnName"));
        /// <summary>
        /// Gets the ColumnName value.
        /// </summary>
        /// <value>The ColumnName value</value>
        public string ColumnName
        {
            get { return GetProperty(ColumnNameProperty); }
        }

        private static readonly PropertyInfo<string> FieldDescProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldDesc", "FieldDesc"));
        /// <summary>
        /// Gets the FieldDesc value.
        /// </summary>
        /// <value>The FieldDesc value</value>
        public string FieldDesc
        {
            get { return GetProperty(FieldDescProperty); }
        }

        private static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("DataType", "DataType"));
        /// <summary>
        /// Gets the DataType value.
        /// </summary>
        /// <value>The DataType value</value>
        public string DataType
        {
            get { return GetProperty(DataTypeProperty); }
        }

        private static readonly PropertyInfo<string> FieldTableNameProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldTableName", "FieldTableName"));
        /// <summary>
        /// Gets the FieldTableName value.
        /// </summary>
        /// <value>The FieldTableName value</value>
        public string FieldTableName
        {
            get { return GetProperty(FieldTableNameProperty); }
        }

        private static readonly PropertyInfo<string> DisplayFormatProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("DisplayFormat", "Display Format"));
        /// <summary>
        /// Gets the DisplayFormat value.
        /// </summary>
        /// <value>The DisplayFormat value</value>
        public string DisplayFormat
        {
            get { return GetProperty(DisplayFormatProperty); }
        }

        private static readonly PropertyInfo<string> LabelDefaultProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("LabelDefault", "Label Default"));
        /// <summary>
        /// Gets the LabelDefault value.
        /// </summary>
        /// <value>The LabelDefault value</value>
        public string LabelDefault
        {
            get { return GetProperty(LabelDefaultProperty); }
        }

        private static readonly PropertyInfo<string> LabelCurrentProperty = RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("LabelCurrent", "Label Current"));
        /// <summary>
        /// Gets the LabelCurrent value.
        /// </summary>
        /// <value>The LabelCurrent value</value>
        public string LabelCurrent
        {
            get { return GetProperty(LabelCurrentProperty); }
        }


        private static readonly PropertyInfo<bool> CanRelabelProperty = RegisterProperty<bool>(typeof(FieldInfo), new PropertyInfo<bool>("CanRelabel", "Can Relabel"));
        /// <summary>
        /// Gets the CanRelabel value.
        /// </summary>
        /// <value>The CanRelabel value</value>
        public bool CanRelabel
        {
            get { return GetProperty(CanRelabelProperty); }
        }

        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(FieldInfo), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Crc32 value.
        /// </summary>
        /// <value>The Crc32 value</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }


        /// <summary>
        /// Holds a whole child list rather than a scalar. Its contents are whatever
        /// FieldControlInfoList.GetInfoList returned for LabelID when this object was loaded, and
        /// nothing here reloads them later.
        /// </summary>
        private static readonly PropertyInfo<FieldControlInfoList> FieldControlInfoListProperty = RegisterProperty<FieldControlInfoList>(typeof(FieldInfo), new PropertyInfo<FieldControlInfoList>("FieldControlInfoList", "FieldControlInfoList"));
        /// <summary>
        /// Gets the FieldControlInfoList value.
        /// </summary>
        /// <value>The FieldControlInfoList value</value>
        public FieldControlInfoList FieldControlInfoList
        {
            get { return GetProperty(FieldControlInfoListProperty); }
        }
	#endregion // Business Methods

}
}
