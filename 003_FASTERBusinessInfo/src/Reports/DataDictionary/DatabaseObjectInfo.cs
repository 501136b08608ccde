/*
 * Holds one read-only row that describes a database object for the data dictionary report. It is
 * filled from a SafeDataReader that the calling code has already placed on that row. The internal
 * constructor picks one of two loaders by its treeView flag. The full loader reads column-level
 * details and web mapping fields. The tree-view loader reads only the identity, type and parent
 * fields, and it alone reads ParentObjectName. Every property is getter-only over a CSLA
 * registered property, so an instance cannot change after construction.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using Csla.Data;
using System.Security;
using System.Data.SqlClient;
using System.Data.Common;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Reports.DataDictionary
{
    /// <summary>
    /// CSLA read-only business object; the Serializable attribute lets CSLA serialize instances
    /// between tiers.
    /// </summary>
    [Serializable()]
    public class DatabaseObjectInfo : ReadOnlyBase<DatabaseObjectInfo>
    {
        #region Business Properties and Methods

        private static readonly PropertyInfo<Int32> ObjectIDProperty = RegisterProperty<Int32>(c => c.ObjectID);
        public Int32 ObjectID
        {
            get { return GetProperty(ObjectIDProperty); }
        }

        private static readonly PropertyInfo<String> ObjectNameProperty = RegisterProperty<String>(c => c.ObjectName);
        public String ObjectName
        {
            get { return GetProperty(ObjectNameProperty); }
        }

        private static readonly PropertyInfo<Int16> ObjectTypeProperty = RegisterProperty<Int16>(c => c.ObjectType);
        public Int16 ObjectType
        {
            get { return GetProperty(ObjectTypeProperty); }
        }

        private static readonly PropertyInfo<Int32> ParentObjectIDProperty = RegisterProperty<Int32>(c => c.ParentObjectID);
        public Int32 ParentObjectID
        {
            get { return GetProperty(ParentObjectIDProperty); }
        }

        private static readonly PropertyInfo<String> DescriptionProperty = RegisterProperty<String>(c => c.Description);
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
        }

        private static readonly PropertyInfo<String> DataTypeProperty = RegisterProperty<String>(c => c.DataType);
        public String DataType
        {
            get { return GetProperty(DataTypeProperty); }
        }

        /// <summary>
        /// Length, PrimaryKey, ForeignKey and AllowNull are nullable, but Fetch reads them with
        /// SafeDataReader getters, which turn a database null into 0 or false. So after Fetch they
        /// always hold a value, and after FetchForTreeView they keep their unloaded default.
        /// </summary>
        private static readonly PropertyInfo<Nullable<Int32>> LengthProperty = RegisterProperty<Nullable<Int32>>(c => c.Length);
        public Nullable<Int32> Length
        {
            get { return GetProperty(LengthProperty); }
        }

        private static readonly PropertyInfo<Nullable<Boolean>> PrimaryKeyProperty = RegisterProperty<Nullable<Boolean>>(c => c.PrimaryKey);
        public Nullable<Boolean> PrimaryKey
        {
            get { return GetProperty(PrimaryKeyProperty); }
        }

        private static readonly PropertyInfo<Nullable<Boolean>> ForeignKeyProperty = RegisterProperty<Nullable<Boolean>>(c => c.ForeignKey);
        public Nullable<Boolean> ForeignKey
        {
            get { return GetProperty(ForeignKeyProperty); }
        }

        private static readonly PropertyInfo<Nullable<Int32>> AllowNullProperty = RegisterProperty<Nullable<Int32>>(c => c.AllowNull);
        public Nullable<Int32> AllowNull
        {
            get { return GetProperty(AllowNullProperty); }
        }

        /// <summary>
        /// Only FetchForTreeView loads this, so objects built by Fetch leave it at the registered
        /// default.
        /// </summary>
        private static readonly PropertyInfo<String> ParentObjectNameProperty = RegisterProperty<String>(c => c.ParentObjectName);
        public String ParentObjectName
        {
            get { return GetProperty(ParentObjectNameProperty); }
        }

        private static readonly PropertyInfo<String> WebTableNameProperty = RegisterProperty<String>(c => c.WebTableName);
        public String WebTableName
        {
            get { return GetProperty(WebTableNameProperty); }
        }

        private static readonly PropertyInfo<String> WebColumnMappingProperty = RegisterProperty<String>(c => c.WebColumnMapping);
        public String WebColumnMapping
        {
            get { return GetProperty(WebColumnMappingProperty); }
        }

        private static readonly PropertyInfo<String> MappingDescriptionProperty = RegisterProperty<String>(c => c.MappingDescription);
        public String MappingDescription
        {
            get { return GetProperty(MappingDescriptionProperty); }
        }

        private static readonly PropertyInfo<Int32> WebTableIDProperty = RegisterProperty<Int32>(c => c.WebTableID);
        public Int32 WebTableID
        {
            get { return GetProperty(WebTableIDProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so code outside the class gets instances only through the internal reader
        /// constructor.
        /// </summary>
        private DatabaseObjectInfo()
        { }

        /// <summary>
        /// The row must already be current on rdr; neither loader calls Read or closes the reader.
        /// Passing true gives the five-field tree-view shape, and passing false gives the
        /// fourteen-field detail shape.
        /// </summary>
        internal DatabaseObjectInfo(SafeDataReader rdr, bool treeView)
        {
            if (treeView)
            {
                FetchForTreeView(rdr);
            }
            else
            {
                Fetch(rdr);
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Reads by column name, so the result set must contain all fourteen of these columns or
        /// the reader's name lookup fails. ParentObjectName is not read here, which is why it
        /// differs from the tree-view shape.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(ObjectIDProperty, rdr.GetInt32("ObjectID"));
            LoadProperty(ObjectNameProperty, rdr.GetString("ObjectName"));
            LoadProperty(ObjectTypeProperty, rdr.GetInt16("ObjectType"));
            LoadProperty(ParentObjectIDProperty, rdr.GetInt32("ParentObjectID"));
            LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            LoadProperty(DataTypeProperty, rdr.GetString("DataType"));
            LoadProperty(LengthProperty, rdr.GetInt32("Length"));
            LoadProperty(PrimaryKeyProperty, rdr.GetBoolean("PrimaryKey"));
            LoadProperty(ForeignKeyProperty, rdr.GetBoolean("ForeignKey"));
            LoadProperty(AllowNullProperty, rdr.GetInt32("AllowNull"));
            LoadProperty(WebTableNameProperty, rdr.GetString("WebTableName"));
            LoadProperty(WebColumnMappingProperty, rdr.GetString("WebColumnMapping"));
            LoadProperty(MappingDescriptionProperty, rdr.GetString("MappingDescription"));
            LoadProperty(WebTableIDProperty, rdr.GetInt32("WebTableID"));
        }

        /// <summary>
        /// Loads the five fields a tree node uses: its own ID, name and type, and its parent's ID
        /// and name. DataType, Length, the key flags, Description and the web mapping fields stay
        /// unloaded, and the query behind this path only needs these five columns.
        /// </summary>
        private void FetchForTreeView(SafeDataReader rdr)
        {
            LoadProperty(ObjectIDProperty, rdr.GetInt32("ObjectID"));
            LoadProperty(ObjectNameProperty, rdr.GetString("ObjectName"));
            LoadProperty(ParentObjectIDProperty, rdr.GetInt32("ParentObjectID"));
            LoadProperty(ParentObjectNameProperty, rdr.GetString("ParentObjectName"));
            LoadProperty(ObjectTypeProperty, rdr.GetInt16("ObjectType"));
        }

        #endregion
    }
}
