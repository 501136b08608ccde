using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

using Csla;
using Csla.Serialization;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLDocumentStatusInfo (read only object).<br />
    /// This is a generated <see cref="TLDocumentStatusInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TLDocumentStatusInfo : ReadOnlyBase<TLDocumentStatusInfo>
    {
        #region Private Constructors

        /// <summary>
        /// Initialize a new instance of the TLDocumentStatusInfo class
        /// </summary>
        /// <remarks> Do not use to create a Csla Toolkit object you should PUBLIC </remarks>
        private TLDocumentStatusInfo()
        {
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize a new instance of the TLDocumentStatusInfo class
        /// </summary>
        /// <param name="dr">Data Access Object IDataReader</param>
        internal TLDocumentStatusInfo(NullableDataReader dr)
        {
            // This constructor is used by the list to build items from rows it already read,
            // without a separate trip to the database per item.
            Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determine if security allowed for GET.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLDocumentStatusInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="documentStatusID">The Document Status ID parameter of the TLDocumentStatusInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLDocumentStatusInfo"/> object.</returns>
        public static TLDocumentStatusInfo GetInfo(int documentStatusID)
        {
            // CanGetObject always returns true here, so this guard never throws at present.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDocumentStatusInfo"));
            // This read-only object calls the same stored procedure as the editable class but
            // carries no original values or checksum, so it cannot be used for concurrency checks.
            return DataPortal.Fetch<TLDocumentStatusInfo>(documentStatusID);
        }
        #endregion

        #region Data Access - Read Only

        /// <summary>
        /// Called by the server-side DataPortal to load the TLDocumentStatusInfo ReadOnly object.
        /// </summary>
        /// <param name="criteria">Document Status ID of the TLDocumentStatusInfo to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        { 
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
	    
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
		            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatusID", criteria));

	                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
	                    if(rdr.Read())
		                {
				            Fetch(rdr);
		                }
                        else
                        {
                            // A missing ID raises an error instead of returning an empty object.
                            throw new DataPortalException(ExceptionResources.TLDocumentStatusInfoGet,
                                this);
                        }
                    }
               }
            }
        }

        /// <summary>
        /// Helper method to fetch values from a data reader.
        /// </summary>
        /// <param name="rdr">Data Access Object IDataReader</param>
        private void Fetch(NullableDataReader rdr)
        {
             // Column names must match those read by TLDocumentStatus.Fetch, since both read the
             // result of the same procedure.
             LoadProperty(DocumentStatusIDProperty, rdr.GetInt32("DocumentStatusID"));
             LoadProperty(DocumentStatusProperty, rdr.GetString("DocumentStatus"));
             LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
             LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
             LoadProperty(IsDownTimeProperty, rdr.GetBoolean("IsDownTime"));
        }

        #endregion

        #region Static Fields

        private static readonly PropertyInfo<int> DocumentStatusIDProperty =
            RegisterProperty<int>(typeof(TLDocumentStatusInfo), new PropertyInfo<int>("DocumentStatusID", "Document Status ID"));

        private static readonly PropertyInfo<string> DocumentStatusProperty =
            RegisterProperty<string>(typeof(TLDocumentStatusInfo), new PropertyInfo<string>("DocumentStatus", "Document Status"));

        private static readonly PropertyInfo<string> StatusDescProperty =
            RegisterProperty<string>(typeof(TLDocumentStatusInfo), new PropertyInfo<string>("StatusDesc", "Status Description"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLDocumentStatusInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        private static readonly PropertyInfo<bool> IsDownTimeProperty =
            RegisterProperty<bool>(typeof(TLDocumentStatusInfo), new PropertyInfo<bool>("IsDownTime", "Is Down Time"));
        #endregion

        #region Properties to support Template
        /// <summary>
        /// Gets document status ID.
        /// </summary>
        /// <value>Value of document status ID.</value>                
        public int DocumentStatusID
        {
            get
            {
                return GetProperty(DocumentStatusIDProperty);
            }
        }

        /// <summary>
        /// Gets document status.
        /// </summary>
        /// <value>Value of document status.</value>                
        public string DocumentStatus
        {
            get
            {
                return GetProperty(DocumentStatusProperty);
            }
        }

        /// <summary>
        /// Gets status desc.
        /// </summary>
        /// <value>Value of status desc.</value>                
        public string StatusDesc
        {
            get
            {
                return GetProperty(StatusDescProperty);
            }
        }

        /// <summary>
        /// Gets is obsolete.
        /// </summary>
        /// <value>Value of is obsolete.</value>                
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }

        /// <summary>
        /// Gets is down time.
        /// </summary>
        /// <value>Value of is down time.</value>                
        public bool IsDownTime
        {
            get
            {
                return GetProperty(IsDownTimeProperty);
            }
        }
        #endregion

        #region Get Id value

        /// <summary>
        /// Returns the identifier value of the object.
        /// </summary>
        /// <returns></returns>
        protected override object GetIdValue()
        {
            // Items are identified by their database ID, so equality in the list follows that ID.
            return DocumentStatusID;
        }

        #endregion
    }
}
