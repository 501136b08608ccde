using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// The part stock type lookup table
    /// </summary>
    [Serializable()]
    public class IXLATOPartStockTypeInfo : ReadOnlyBase<IXLATOPartStockTypeInfo>
    {
        #region Business Methods

        #region Business Object variables (set at database)

        /// <summary>
        /// Define the business object variables, should be identical to those on the 
        /// database
        /// </summary>

        /// <summary>
        /// The primary key the identity for the record
        /// </summary>
        public int PartStockTypeID
        {
            // Filled only by Fetch; there is no setter.
            get { return GetProperty(PartStockTypeIDProperty); }
        }

        /// <summary>
        /// The part stock type description
        /// </summary>
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
        }

        /// <summary>
        /// The part stock type description extended
        /// </summary>
        public string PartStockTypeDescEx
        {
            get { return GetProperty(PartStockTypeDescExProperty); }
        }

        /// <summary>
        /// Registered by lambda; the setter is private and only Fetch uses it, so the value stays
        /// as read from the row.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);

        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            private set { LoadProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);

        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            private set { LoadProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);

        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            private set { LoadProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);

        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            private set { LoadProperty(SpecialUse4Property, value); }
        }

        #endregion

        #region Property Definitions

        /// <summary>
        /// Define the property values
        /// </summary>
        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(typeof(IXLATOPartStockTypeInfo), 
                                            new PropertyInfo<int>("PartStockTypeID", "Part Stock Type ID"));
        /// <summary>
        /// Registered by type and friendly name, in the same way as the key.
        /// </summary>
        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(typeof(IXLATOPartStockTypeInfo), 
                                            new PropertyInfo<string>("PartStockTypeDesc", "Part Stock Type Description"));
        private static readonly PropertyInfo<string> PartStockTypeDescExProperty = RegisterProperty<string>(typeof(IXLATOPartStockTypeInfo), 
                                            new PropertyInfo<string>("PartStockTypeDescEx", "Part Stock Type Description Extended"));
        #endregion

        #region ID Management

        /// <summary>
        /// Returns the Id of the object.
        /// </summary>
        /// <returns>The Id value.</returns>
        protected override object GetIdValue()
        {
            // The identity column is the id, so entries compare by key, not by description.
            return ReadProperty(PartStockTypeIDProperty);
        }
        #endregion

        #endregion

        #region Factory Methods
        /// <summary>
        /// used to verify if the current principle if authorized to view this object
        /// </summary>
        /// <returns></returns>
       public static bool CanGetObject()
        {

            // Always true, so neither GetInfo overload throws its security exception as written.
            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Gets an existing <see cref="IXLATOPartStockTypeInfo"/> object.
        /// </summary>
        /// <param name="partStockTypeID">The Id of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOPartStockTypeInfo"/> object.</returns>
        public static IXLATOPartStockTypeInfo GetInfo(int partStockTypeID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartStockTypeInfo"));

            // An int goes to the key lookup, a string to the description lookup.
            return DataPortal.Fetch<IXLATOPartStockTypeInfo>(partStockTypeID);
        }


        /// <summary>
        /// Gets an existing <see cref="IXLATOPartStockTypeInfo"/> object.
        /// </summary>
        /// <param name="partStockTypeDesc">The description of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOPartStockTypeInfo"/> object.</returns>
        public static IXLATOPartStockTypeInfo GetInfo(string partStockTypeDesc)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartStockTypeInfo"));

            // Looks up by description, so the text must match what the procedure compares against.
            return DataPortal.Fetch<IXLATOPartStockTypeInfo>(partStockTypeDesc);
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Called to Create a new <see cref="IXLATOPartStockTypeInfo"/> object.
        /// </summary>
        private IXLATOPartStockTypeInfo() { /* require use of factory method */ }

        /// <summary>
        /// Creates a <see cref="IXLATOPartStockTypeInfo"/> object from the current row of the reader.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal IXLATOPartStockTypeInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; this constructor does not advance it.
            Fetch(dr);
        }

        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStockTypeGet"))
                {
                    // Key lookup; the description overload below sends a different parameter to
                    // the same procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartStockTypeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; if a description matches several rows, the
                        // first one wins.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOPartStockTypeInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStockTypeGet"))
                {
                    // With no parameter at all the same procedure returns the full list.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartStockTypeDesc", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOPartStockTypeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOPartStockTypeInfo"/> object from the database, based on the given parameters.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The key and description must be loaded before the extended text that reads them.
            LoadProperty(PartStockTypeIDProperty, dr.GetInt32("PartStockTypeID"));
            LoadProperty(PartStockTypeDescProperty, dr.GetString("PartStockTypeDesc"));
            // Id 2 with description "Stock" gives "2 [Stock]".
            LoadProperty(PartStockTypeDescExProperty, string.Format("{0} [{1}]", ReadProperty(PartStockTypeIDProperty), ReadProperty(PartStockTypeDescProperty)));
            // Nullable reads, so a NULL column gives a null property rather than a read error.
            SpecialUse1 = dr.GetNullableString("SpecialUse1");
            SpecialUse2 = dr.GetNullableString("SpecialUse2");
            SpecialUse3 = dr.GetNullableString("SpecialUse3");          
            SpecialUse4 = dr.GetNullableString("SpecialUse4");

        }
        #endregion

    }

    /// <summary>
    /// the list of Part Stock Type lookup
    /// </summary>
    [Serializable]
    public class IXLATOPartStockTypeInfoList : ReadOnlyListBase<IXLATOPartStockTypeInfoList, IXLATOPartStockTypeInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Always true, so GetInfoList never throws as written.
        /// </summary>
        public static bool CanGetObject()
        {

            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOPartStockTypeInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOPartStockTypeInfoList"/> collection.</returns>
        public static IXLATOPartStockTypeInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartStockTypeInfoList"));

            // Not cached, so each call reads the database again.
            return DataPortal.Fetch<IXLATOPartStockTypeInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by Csla to Create a new <see cref="IXLATOPartStockTypeInfoList"/> collection.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private IXLATOPartStockTypeInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Called by Csla to load the collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are paused and the list opened only for the load.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStockTypeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No rows gives an empty list, not an error.
                        while (dr.Read())
                        {
                            IXLATOPartStockTypeInfo x = new IXLATOPartStockTypeInfo(dr);
                            this.Add(x);
                        }
                    }
                }
            }
            // Put back to read-only once every row is in.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
