/*
 * Holds the details of a barcode print request, identified by a GUID string, and writes them to
 * the database through Inventory stored procedures. New objects come from the data portal, and
 * fetched data comes from a reader row through the internal constructor. Saves go through the
 * insert procedure, with optional parameters sent only when they carry a value. Deletion is by
 * GUID: DataPortal_DeleteSelf forwards to DataPortal_Delete.
 */
using System;
using System.Data;
using Csla;
using Csla.Rules;
using Csla.Data;
using FASTER.Application.Common;
using Csla.Rules.CommonRules;

namespace FASTER.Business.Part
{
	[Serializable()]
    public class BarcodePrint : BusinessBase<BarcodePrint>
	{
		#region Business Properties

        /// <summary>
        /// Identity of the request: it is required by the business rules, returned by GetIdValue
        /// and used as the delete key.
        /// </summary>
        private static readonly PropertyInfo<string> GUIDProperty = RegisterProperty<string>(c => c.GUID);
        public string GUID
        {
            get { return GetProperty(GUIDProperty); }
            set { SetProperty(GUIDProperty, value); }
        }
		
        private static readonly PropertyInfo<System.DateTime> ReportPrintDateProperty = RegisterProperty<System.DateTime>(c => c.ReportPrintDate);
        public System.DateTime ReportPrintDate
        {
            get { return GetProperty(ReportPrintDateProperty); } 
            set { SetProperty(ReportPrintDateProperty, value); } 
        }
		
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }
		
        private static readonly PropertyInfo<int> BarcodeToPrintProperty = RegisterProperty<int>(c => c.BarcodeToPrint);
        public int BarcodeToPrint
        {
            get { return GetProperty(BarcodeToPrintProperty); }
            set { SetProperty(BarcodeToPrintProperty, value); }
        }
		
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }
		
        private static readonly PropertyInfo<string> StoreRoomProperty = RegisterProperty<string>(c => c.StoreRoom);
        public string StoreRoom
        {
            get { return GetProperty(StoreRoomProperty); }
            set { SetProperty(StoreRoomProperty, value); }
        }
		
        private static readonly PropertyInfo<int> TrasterToPartIDProperty = RegisterProperty<int>(c => c.TrasterToPartID);
        public int TrasterToPartID
        {
            get { return GetProperty(TrasterToPartIDProperty); }
            set { SetProperty(TrasterToPartIDProperty, value); }
        }
		
        private static readonly PropertyInfo<string> ReportPrintDateLabelProperty = RegisterProperty<string>(c => c.ReportPrintDateLabel);
        public string ReportPrintDateLabel
        {
            get { return GetProperty(ReportPrintDateLabelProperty); }
            set { SetProperty(ReportPrintDateLabelProperty, value); }
        }
		
        private static readonly PropertyInfo<string> TextToPrintProperty = RegisterProperty<string>(c => c.TextToPrint);
        public string TextToPrint
        {
            get { return GetProperty(TextToPrintProperty); }
            set { SetProperty(TextToPrintProperty, value); }
        }
		
        private static readonly PropertyInfo<string> BarcodeValueToPrintProperty = RegisterProperty<string>(c => c.BarcodeValueToPrint);
        public string BarcodeValueToPrint
        {
            get { return GetProperty(BarcodeValueToPrintProperty); }
            set { SetProperty(BarcodeValueToPrintProperty, value); }
        }
		
        private static readonly PropertyInfo<string> SourceProperty = RegisterProperty<string>(c => c.Source);
        public string Source
        {
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }
		
        /// <summary>
        /// Raw image bytes; sent on insert with an explicit binary type but not read back by Fetch.
        /// </summary>
        private static readonly PropertyInfo<byte[]> BarcodeImageProperty = RegisterProperty<byte[]>(c => c.BarcodeImage);
        public byte[] BarcodeImage
        {
            get { return GetProperty(BarcodeImageProperty); }
            set { SetProperty(BarcodeImageProperty, value); }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// The Required rule on GUID leaves a new object invalid until GUID holds a non-empty
        /// value, and CSLA's Save refuses to save an invalid object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(GUIDProperty));
        }

        #endregion

        #region Constructor

        private BarcodePrint()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Builds an object from the reader's current row and marks it old, so a save goes to
        /// update rather than insert.
        /// </summary>
        internal BarcodePrint(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        
        #endregion

		#region Generic Overrides

		/// <summary>
		/// CSLA identity comes from the GUID field rather than from a numeric key.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(GUIDProperty);
		}

		#endregion

        #region Authorization

        /// <summary>
        /// All three permission checks return true, so the SecurityException branches cannot fire
        /// as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static BarcodePrint NewBarcodePrint()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,  "BarcodePrint"));

            return DataPortal.Create<BarcodePrint>();
        }

        /// <summary>
        /// Fetches through the data portal with the GUID string as the criteria.
        /// </summary>
        public static BarcodePrint Get(string GUID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "BarcodePrint"));

            return DataPortal.Fetch<BarcodePrint>(GUID);
        }

        /// <summary>
        /// Both the add check and the edit check run on every save, whether the object is new or
        /// not.
        /// </summary>
        public BarcodePrint Save()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,  "BarcodePrint"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "BarcodePrint"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Reads nine columns by name, with the string columns going through GetNullableString.
        /// StoreRoom, TrasterToPartID and BarcodeImage are not read, so they keep their defaults on
        /// a loaded object.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(GUIDProperty, rdr.GetNullableString("GUID"));
            LoadProperty(ReportPrintDateProperty, rdr.GetDateTime("ReportPrintDate"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(BarcodeToPrintProperty, rdr.GetInt32("BarcodeToPrint"));
            LoadProperty(PartNumberProperty, rdr.GetNullableString("PartNumber"));
            LoadProperty(ReportPrintDateLabelProperty, rdr.GetNullableString("ReportPrintDateLabel"));
            LoadProperty(TextToPrintProperty, rdr.GetNullableString("TextToPrint"));
            LoadProperty(BarcodeValueToPrintProperty, rdr.GetNullableString("BarcodeValueToPrint"));
            LoadProperty(SourceProperty, rdr.GetNullableString("Source"));
        }

        #endregion

        #region Data Access - Insert

        /// <summary>
        /// Inserts the request. Nothing is read back from the command, so the object's fields are
        /// unchanged after the call. This rows-affected check passes false where the other data
        /// methods pass true.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.BarcodePrintDetailsInsert"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.PartBarcodeDetailNew, this);

                }

            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
                cmd.Parameters.Add(ctx.CreateParameter("@p_GUID", ReadProperty(GUIDProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_BarcodeToPrint", ReadProperty(BarcodeToPrintProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReportPrintDateLabel", ReadProperty(ReportPrintDateLabelProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Source", ReadProperty(SourceProperty)));
               

                // The image goes with an explicit DbType.Binary rather than a type inferred from
                // the value.
                cmd.Parameters.Add(ctx.CreateParameter("@p_BarcodeImage", DbType.Binary, ReadProperty(BarcodeImageProperty)));

                if (ReadProperty(PartIDProperty) != 0)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));

                if(ReadProperty(PartNumberProperty) != null && ReadProperty(PartNumberProperty) != string.Empty)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", ReadProperty(PartNumberProperty)));

                if (ReadProperty(StoreRoomProperty) != null && ReadProperty(StoreRoomProperty) != string.Empty)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StoreRoom", ReadProperty(StoreRoomProperty)));

                if (ReadProperty(TrasterToPartIDProperty) != 0)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TrasterToPartID", ReadProperty(TrasterToPartIDProperty)));

                if (ReadProperty(TextToPrintProperty) != null && ReadProperty(TextToPrintProperty) != string.Empty)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TextToPrint", ReadProperty(TextToPrintProperty)));

                if (ReadProperty(BarcodeValueToPrintProperty) != null && ReadProperty(BarcodeValueToPrintProperty) != string.Empty)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BarcodeValueToPrint", ReadProperty(BarcodeValueToPrintProperty)));
        }

        #endregion

        #region Data Access - Delete

        /// <summary>
        /// Logs the call, then deletes by the object's current GUID through DataPortal_Delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("BarcodePrint DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(GUIDProperty));

        }

        /// <summary>
        /// Deletes by the GUID criteria alone and passes the affected row count to
        /// Function.CheckRowsAffected with the delete message.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(string criteria)
        {
        
            using(var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.BarcodePrintDetailsDelete"))
                {
                    cmd.Parameters.Add( ctx.CreateParameter("@p_GUID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartBarcodeDetailDelete, this);

                }
            }
        }

        #endregion
    }
}
