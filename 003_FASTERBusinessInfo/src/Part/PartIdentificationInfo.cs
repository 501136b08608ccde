using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Read-only CSLA object built from one row of Inventory.PartIdentificationGet. It also holds
    /// two static helpers: one for available quantity and one for the storeroom code. Instances
    /// come only from GetInfo; the private constructor blocks direct creation.
    /// </summary>
    [Serializable]
    public class PartIdentificationInfo : ReadOnlyBase<PartIdentificationInfo>
    {
        #region Business Methods

        /// <summary>
        /// Registra a propriedade que representa o PartID
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartIdentificationInfo),
            new PropertyInfo<int>("PartID", "Part ID"));

        /// <summary>
        /// Registra a propriedade que representa o PartNumber
        /// </summary>
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("PartNumber", "Part Number"));

        /// <summary>
        /// Registra a propriedade que representa o Storeroom
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));

        /// <summary>
        /// Registra a propriedade que representa o StoreroomDesc
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));

        /// <summary>
        /// Registra a propriedade que representa o StoreroomDescEx
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomDescExProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("StoreroomDescEx", "Storeroom Description Extended"));

        /// <summary>
        /// Registra a propriedade que representa o PartStatus
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("PartStatus", "Part Status"));

        /// <summary>
        /// Registra a propriedade que representa o PartStatusDesc
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartStatusDesc", "Part Status Description"));

        /// <summary>
        /// Registra a propriedade que representa o PartStatusDescEx
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusDescExProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartStatusDescEx", "Part Status Description Extended"));

        /// <summary>
        /// Registra a propriedade que representa o PartName
        /// </summary>
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("PartName", "Part Name"));

        /// <summary>
        /// Registra a propriedade que representa o PartTypeID
        /// </summary>
        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty<int>(
            typeof(PartIdentificationInfo), new PropertyInfo<int>("PartTypeID", "Part Type ID"));

        /// <summary>
        /// Registra a propriedade que representa o PartTypeDesc
        /// </summary>
        private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartTypeDesc", "Part Type Description"));

        /// <summary>
        /// Registra a propriedade que representa o PartStockTypeID
        /// </summary>
        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<int>("PartStockTypeID", "Part Stock Type ID"));

        /// <summary>
        /// Registra a propriedade que representa o PartVarianceID
        /// </summary>
        private static readonly PropertyInfo<int?> PartVarianceIDProperty = RegisterProperty<int?>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<int?>("PartVarianceID", "Part Variance ID"));

        /// <summary>
        /// Registra a propriedade que representa o PartStockTypeDesc
        /// </summary>
        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartStockTypeDesc", "Part Stock Type Description"));

        /// <summary>
        /// Registra a propriedade que representa o PartCategory
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartCategory", "Part Category"));

        /// <summary>
        /// Registra a propriedade que representa o PartCategoryDesc
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartCategoryDesc", "Part Category Description"));

        /// <summary>
        /// Registra a propriedade que representa o PartCategoryDescEx
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryDescExProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("PartCategoryDescEx", "Part Category Description Extended"));

        /// <summary>
        /// Registra a propriedade que representa o VendorID
        /// </summary>
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(
            typeof(PartIdentificationInfo), new PropertyInfo<int?>("VendorID", "Vendor ID"));

        /// <summary>
        /// Registra a propriedade que representa o VendorCode
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));

        /// <summary>
        /// Registra a propriedade que representa o VendorName
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));

        /// <summary>
        /// Registra a propriedade que representa o VendorNameEx
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameExProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("VendorNameEx", "Vendor Name Extended"));

        /// <summary>
        /// Registra a propriedade que representa o RepairType
        /// </summary>
        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("RepairType", "Repair Type"));

        /// <summary>
        /// Registra a propriedade que representa o PartDesc
        /// </summary>
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("PartDesc", "Part Description"));

        /// <summary>
        /// Registra a propriedade que representa o BinLocation
        /// </summary>
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo), new PropertyInfo<string>("BinLocation", "Bin Location"));

        /// <summary>
        /// Registra a propriedade que representa o AlternateLocation
        /// </summary>
        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("AlternateLocation", "Alternate Location"));

        public static PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);

        public static PropertyInfo<byte[]> PartThumbnailProperty = RegisterProperty<byte[]>(c => c.PartThumbnail);

        public static PropertyInfo<string> PartFileExtensionProperty = RegisterProperty<string>(c => c.PartFileExtension);

        /// <summary>
        /// Registra a propriedade que representa o UnitOfIssueID
        /// </summary>
        private static readonly PropertyInfo<int> UnitOfIssueIDProperty = RegisterProperty<int>(
            typeof(PartIdentificationInfo), new PropertyInfo<int>("UnitOfIssueID", "Unit Of Issue ID"));

        /// <summary>
        /// Registra a propriedade que representa o UnitOfIssueDesc
        /// </summary>
        private static readonly PropertyInfo<string> UnitOfIssueDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("UnitOfIssueDesc", "Unit Of Issue Description"));

        /// <summary>
        /// Registra a propriedade que representa o UnitOfOrderDesc
        /// </summary>
        private static readonly PropertyInfo<string> UnitOfOrderDescProperty = RegisterProperty<string>(
            typeof(PartIdentificationInfo),
            new PropertyInfo<string>("UnitOfOrderDesc", "Unit Of Order Description"));

        #endregion

        #region Property Definitions

        /// <summary>
        /// Retorna o identificador da peça que será usado como identificador único do objeto.
        /// </summary>
        /// <returns>PartID</returns>
        protected override object GetIdValue()
        {
            // The PartID is the object's identity, so two instances with the same PartID count as
            // the same object.
            return ReadProperty(PartIDProperty);
        }

        /// <summary>
        /// Recupera o PartID do objeto atual.
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Recupera o PartNumber do objeto atual.
        /// </summary>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        /// <summary>
        /// Recupera o Storeroom do objeto atual.
        /// </summary>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        /// <summary>
        /// Recupera o StoreroomDesc do objeto atual.
        /// </summary>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        /// <summary>
        /// Recupera o StoreroomDescEx do objeto atual.
        /// </summary>
        public string StoreroomDescEx
        {
            get { return GetProperty(StoreroomDescExProperty); }
        }

        /// <summary>
        /// Recupera o PartStatus do objeto atual.
        /// </summary>
        public string PartStatus
        {
            get { return GetProperty(PartStatusProperty); }
        }

        /// <summary>
        /// Recupera o PartStatusDesc do objeto atual.
        /// </summary>
        public string PartStatusDesc
        {
            get { return GetProperty(PartStatusDescProperty); }
        }

        /// <summary>
        /// Recupera o PartStatusDescEx do objeto atual.
        /// </summary>
        public string PartStatusDescEx
        {
            get { return GetProperty(PartStatusDescExProperty); }
        }

        /// <summary>
        /// Recupera o PartName do objeto atual.
        /// </summary>
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        /// <summary>
        /// Recupera o PartTypeID do objeto atual.
        /// </summary>
        public int PartTypeID
        {
            get { return GetProperty(PartTypeIDProperty); }
        }

        /// <summary>
        /// Recupera o PartTypeDesc do objeto atual.
        /// </summary>
        public string PartTypeDesc
        {
            get { return GetProperty(PartTypeDescProperty); }
        }

        /// <summary>
        /// Recupera o PartStockTypeID do objeto atual.
        /// </summary>
        public int PartStockTypeID
        {
            get { return GetProperty(PartStockTypeIDProperty); }
        }

        /// <summary>
        /// Recupera o PartVarianceID do objeto atual.
        /// </summary>
        public int? PartVarianceID
        {
            get { return GetProperty(PartVarianceIDProperty); }
        }

        /// <summary>
        /// Recupera o PartStockTypeDesc do objeto atual.
        /// </summary>
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
        }

        /// <summary>
        /// Recupera o PartCategory do objeto atual.
        /// </summary>
        public string PartCategory
        {
            get { return GetProperty(PartCategoryProperty); }
        }

        /// <summary>
        /// Recupera o PartCategoryDesc do objeto atual.
        /// </summary>
        public string PartCategoryDesc
        {
            get { return GetProperty(PartCategoryDescProperty); }
        }

        /// <summary>
        /// Recupera o PartCategoryDescEx do objeto atual.
        /// </summary>
        public string PartCategoryDescEx
        {
            get { return GetProperty(PartCategoryDescExProperty); }
        }

        /// <summary>
        /// Recupera o VendorID do objeto atual.
        /// </summary>
        public int? VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// Recupera o VendorCode do objeto atual.
        /// </summary>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        /// <summary>
        /// Recupera o VendorName do objeto atual.
        /// </summary>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        /// <summary>
        /// Recupera o VendorNameEx do objeto atual.
        /// </summary>
        public string VendorNameEx
        {
            get { return GetProperty(VendorNameExProperty); }
        }

        /// <summary>
        /// Recupera o RepairType do objeto atual.
        /// </summary>
        public string RepairType
        {
            get { return GetProperty(RepairTypeProperty); }
        }

        /// <summary>
        /// Recupera o PartDesc do objeto atual.
        /// </summary>
        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
        }

        /// <summary>
        /// Recupera o BinLocation do objeto atual.
        /// </summary>
        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }

        /// <summary>
        /// Recupera o AlternateLocation do objeto atual.
        /// </summary>
        public string AlternateLocation
        {
            get { return GetProperty(AlternateLocationProperty); }
        }

        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
        }

        public byte[] PartThumbnail
        {
            get { return GetProperty(PartThumbnailProperty); }
        }

        public string PartFileExtension
        {
            get { return GetProperty(PartFileExtensionProperty); }
        }
        /// <summary>
        /// Recupera o UnitOfIssueID do objeto atual.
        /// </summary>
        public int UnitOfIssueID
        {
            get { return GetProperty(UnitOfIssueIDProperty); }
        }

        /// <summary>
        /// Recupera o UnitOfIssueDesc do objeto atual.
        /// </summary>
        public string UnitOfIssueDesc
        {
            get { return GetProperty(UnitOfIssueDescProperty); }
        }

        public string UnitOfOrderDesc
        {
            get { return GetProperty(UnitOfOrderDescProperty); }
            // The private setter keeps the object read-only from outside while still letting Fetch
            // assign the value.
            private set { LoadProperty(UnitOfOrderDescProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Indica se o usuário atual recuperar o objeto atual.
        /// </summary>
        /// <returns>True se o método pode ser executado.</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so the SecurityException branch in GetInfo is never
            // reached.
            return true;
        }

        /// <summary>
        /// Metodo estático responsável por criar uma nova instância do objeto atual filtrando por PartID.
        /// </summary>
        /// <param name="partID">Identificador da peça.</param>
        public static PartIdentificationInfo GetInfo(int partID)
        {
            // The permission check comes before the data portal call, so a refused caller does not
            // reach the database.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "PartIdentificationInfo"));

            // DataPortal routes the call to DataPortal_Fetch(int), which matches on the criteria
            // type. The argument must stay an int.
            return DataPortal.Fetch<PartIdentificationInfo>(partID);
        }

        #endregion

        #region Data Access (Private Constructor)

        /// <summary>
        /// Construtor padrão da classe.
        /// </summary>
        private PartIdentificationInfo()
        {
        }

        /// <summary>
        /// Chama o Procedure que recupera os dados do objeto atual através do identificador.
        /// </summary>
        /// <param name="criteria">Identificador do objeto atual.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection manager, command and reader are each in a using block, so they are
            // released even when the no-row exception is thrown.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (
                    var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationGet")
                    )
                {
                    // The parameter name must match the stored procedure's parameter exactly.
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartID", criteria));

                    using (
                        var dr =
                            new NullableDataReader(cmd.ExecuteReader(true))
                        )
                    {
                        // Only the first row is read. If no row comes back, a DataPortalException
                        // is thrown, so GetInfo never returns an object that was left empty.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PartIdentificationInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Recupera as propriedades do objeto atual com os dados retornados pelo DataReader.
        /// </summary>
        /// <param name="dr">Datareader com o registro atual.</param>
        private void Fetch(NullableDataReader dr)
        {
            // GetString and GetInt32 are used for the columns expected to be non-null. The
            // GetNullable calls are for the columns that may be DBNull.
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            // The order here is code first, then the description in brackets, which is the reverse
            // of the status and category texts. For example, storeroom "01" with description
            // "Main" gives "01 [Main]". A null description gives "01 []", because string.Format
            // writes null as empty text.
            LoadProperty(StoreroomDescExProperty,
                string.Format("{0} [{1}]", ReadProperty(StoreroomProperty), ReadProperty(StoreroomDescProperty)));
            LoadProperty(PartStatusProperty, dr.GetString("PartStatus"));
            LoadProperty(PartStatusDescProperty, dr.GetNullableString("PartStatusDesc"));
            // The order here is description first, then the code in brackets. For example,
            // "Active" with code "A" gives "Active [A]". A null description gives " [A]". Both
            // properties it reads must be loaded before this line, so it has to stay after them.
            LoadProperty(PartStatusDescExProperty,
                string.Format("{0} [{1}]", ReadProperty(PartStatusDescProperty), ReadProperty(PartStatusProperty)));
            LoadProperty(PartNameProperty, dr.GetString("PartName"));
            LoadProperty(PartTypeIDProperty, dr.GetInt32("PartTypeID"));
            LoadProperty(PartTypeDescProperty, dr.GetNullableString("PartTypeDesc"));
            LoadProperty(PartStockTypeIDProperty, dr.GetInt32("PartStockTypeID"));
            LoadProperty(PartVarianceIDProperty, dr.GetNullableInt32("PartVarianceID"));
            LoadProperty(PartStockTypeDescProperty, dr.GetNullableString("PartStockTypeDesc"));
            // PartCategory may be null. It must be loaded before the combined text below reads it.
            LoadProperty(PartCategoryProperty, dr.GetNullableString("PartCategory"));
            LoadProperty(PartCategoryDescProperty, dr.GetNullableString("PartCategoryDesc"));
            // When PartCategoryDesc is null it becomes an empty string, and PartCategoryDescEx is
            // not loaded on that path, so it keeps the property's default value. When it is
            // present the text puts the description first and the code in brackets. For example,
            // "Filters" with code "FLT" gives "Filters [FLT]".
            if (ReadProperty(PartCategoryDescProperty) == null)
                LoadProperty(PartCategoryDescProperty, string.Empty);
            else
                LoadProperty(PartCategoryDescExProperty,
                    string.Format("{0} [{1}]", ReadProperty(PartCategoryDescProperty),
                        ReadProperty(PartCategoryProperty)));
            // VendorID stays null when the part has no vendor.
            LoadProperty(VendorIDProperty, dr.GetNullableInt32("VendorID"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            // This test checks VendorCode, not VendorName. A row with a code but no name therefore
            // gives " [V01]", because string.Format writes a null argument as empty text. A row
            // with no code gives an empty string, whatever the name.
            if (ReadProperty(VendorCodeProperty) == null)
                LoadProperty(VendorNameExProperty, string.Empty);
            else
                LoadProperty(VendorNameExProperty,
                    string.Format("{0} [{1}]", ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
            LoadProperty(RepairTypeProperty, dr.GetNullableString("RepairType"));
            LoadProperty(PartDescProperty, dr.GetNullableString("PartDesc"));
            LoadProperty(BinLocationProperty, dr.GetNullableString("BinLocation"));
            LoadProperty(AlternateLocationProperty, dr.GetNullableString("AlternateLocation"));
            LoadProperty(FileNameProperty, dr.GetNullableString("FileName"));
            // The bytes are loaded only when the column is not DBNull. A part with no thumbnail
            // leaves the property unloaded, so PartThumbnail returns the default for byte[], which
            // is null. Casting DBNull to byte[] directly would throw.
            if (dr["PartThumbnail"] != DBNull.Value)
                LoadProperty(PartThumbnailProperty, (byte[])dr["PartThumbnail"]);
            LoadProperty(PartFileExtensionProperty, dr.GetNullableString("PartFileExtension"));
            // The column is named UnitOfIssue, but its value is the unit's ID. The description
            // comes from the UnitMeasure column.
            LoadProperty(UnitOfIssueIDProperty, dr.GetInt32("UnitOfIssue"));
            LoadProperty(UnitOfIssueDescProperty, dr.GetString("UnitMeasure"));
            // This goes through the private setter, which calls LoadProperty, so it has the same
            // effect as the LoadProperty calls above.
            UnitOfOrderDesc = dr.GetString("OrderMeasure");
        }

        #endregion

        #region Commands

        /// <summary>
        /// Recupera a quantidade disponivel de uma peça.
        /// </summary>
        /// <param name="partID">Identificador da peça.</param>
        /// <returns>Retorna a quantidade disponivel de uma peça.</returns>
        public static decimal GetAvailableQty(int partID)
        {
            // The command runs through the data portal, so it can run on the server. The result is
            // read back from the returned instance, not from the one passed in.
            var getCmd = DataPortal.Execute<GetAvailableQtyCommand>(new GetAvailableQtyCommand(partID));
            return getCmd.AvailableQty;
        }

        /// <summary>
        /// Recupera o StoreroomCode de uma peça.
        /// </summary>
        /// <param name="partID">Identificador da peça.</param>
        /// <returns>Retorna o StoreroomCode de uma peça.</returns>
        public static string GetStoreroom(int partID)
        {
            // The returned value is "" when the part does not exist. Callers should test for the
            // empty string, not for null.
            var getCmd = DataPortal.Execute<GetStoreroomCommand>(new GetStoreroomCommand(partID));
            return getCmd.Storeroom;
        }

        /// <summary>
        /// This must be Serializable so the command can cross the data portal when it runs
        /// remotely.
        /// </summary>
        [Serializable]
        private class GetAvailableQtyCommand : CommandBase<GetAvailableQtyCommand>
        {
            /// <summary>
            /// Identificador da peça.
            /// </summary>
            private readonly int _partID;

            private decimal _availableQty;

            /// <summary>
            /// Recupera a quantidade disponivel da peça.
            /// </summary>
            public decimal AvailableQty
            {
                get
                {
                    return _availableQty;
                }
            }

            public GetAvailableQtyCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (
                        var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGetAvailableQty")
                        )
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PartID", _partID));

                        // The cast requires the procedure to return a decimal value. A null or
                        // DBNull result, or any other numeric type, throws instead of giving zero.
                        _availableQty = (decimal)cmd.ExecuteScalar();
                    }
                }
            }
        }

        /// <summary>
        /// This must be Serializable for the same reason; _storeroom travels back to the caller in
        /// the returned copy.
        /// </summary>
        [Serializable]
        private class GetStoreroomCommand : CommandBase<GetStoreroomCommand>
        {
            /// <summary>
            /// Identificador da peça.
            /// </summary>
            private readonly int _partID;

            private string _storeroom;

            /// <summary>
            /// Recupera o StoreroomCode da peça.
            /// </summary>
            public string Storeroom
            {
                get
                {
                    return _storeroom;
                }
            }

            public GetStoreroomCommand(int partID)
            {
                // Starting from an empty string means callers get "" rather than null when the
                // part is not found.
                _storeroom = string.Empty;
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (
                        var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationGet")
                        )
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PartID", _partID));

                        using (
                            var dr =
                                new NullableDataReader(cmd.ExecuteReader(true))
                                )
                        {
                            // If no row comes back, _storeroom keeps the empty string set in the
                            // constructor. This helper never throws for an unknown part, unlike
                            // GetInfo.
                            if (dr.Read())
                                _storeroom = dr.GetString("Storeroom");
                        }
                    }
                }
            }
        }

        #endregion
    }
}
