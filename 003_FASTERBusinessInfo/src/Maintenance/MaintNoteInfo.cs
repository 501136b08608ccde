/*
 * Gives a read-only view of one maintenance note, loaded either alone by note ID or as one row of
 * a list fetch through the internal reader constructor. Both paths end in the private Fetch, which
 * copies the note columns and then works out who created and who last modified the note. A user ID
 * is resolved to a full name through PersonInfo's cache, and a technician ID through
 * TLTechnicianInfo. For the last modification, the later of the user and technician timestamps
 * decides the source, and a tie goes to the technician. A nested command answers whether a
 * document has a note without loading one.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.TableLookup;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class MaintNoteInfo : ReadOnlyBase<MaintNoteInfo>
    {
        #region Business Properties

        #region MaintNoteID

        /// <summary>
        /// Registered with a display name, unlike the audit properties below, which are registered
        /// from lambdas.
        /// </summary>
        private static readonly PropertyInfo<int> MaintNoteIDProperty = RegisterProperty<int>(new PropertyInfo<int>("MaintNoteID", "Maint Note ID"));
        public int MaintNoteID
        {
            get { return GetProperty(MaintNoteIDProperty); }
        }

        #endregion

        #region DocumentID

        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(new PropertyInfo<int>("DocumentID", "Document ID"));
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        #endregion

        #region MaintNoteText

        private static readonly PropertyInfo<string> MaintNoteTextProperty = RegisterProperty<string>(new PropertyInfo<string>("MaintNoteText", "Maint Note Text"));
        public string MaintNoteText
        {
            get { return GetProperty(MaintNoteTextProperty); }
        }

        #endregion

        #region MaintNoteSubject

        private static readonly PropertyInfo<string> MaintNoteSubjectProperty = RegisterProperty<string>(new PropertyInfo<string>("MaintNoteSubject", "Maint Note Subject"));
        public string MaintNoteSubject
        {
            get { return GetProperty(MaintNoteSubjectProperty); }
        }

        #endregion

        #region CreatedDate

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // Converted through Function.ToLocalTime on every read. The stored value stays exactly
            // as Fetch loaded it from the reader.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        #endregion

        #region ModifiedDate

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            // Converted on every read in the same way as CreatedDate, whichever column the
            // modification date came from.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        #endregion


        #region CreatedUserID

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        #endregion

        #region ModifiedUserID

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion 
        
        #region ModifiedUserFullName
        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserFullName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ModifiedUserFullNameProperty = RegisterProperty<string>(c => c.ModifiedUserFullName);
        /// <summary>
        /// The full name of the ModifiedUser.
        /// </summary>
        public string ModifiedUserFullName
        {
            get
            {
                return GetProperty(ModifiedUserFullNameProperty);
            }
        }
        #endregion

        #region CreatedUserFullName
        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserFullName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CreatedUserFullNameProperty = RegisterProperty<string>(c => c.CreatedUserFullName);
        /// <summary>
        /// The full name of the CreatedUser.
        /// </summary>
        public string CreatedUserFullName
        {
            get
            {
                return GetProperty(CreatedUserFullNameProperty);
            }
        }
        #endregion

        #region IsCreatedByTechnician
        /// <summary>
        /// Only the technician branches of the modification logic in Fetch set this to true. A note
        /// created by a technician but last modified by a user reads false.
        /// </summary>
        private static readonly PropertyInfo<bool> IsCreatedByTechnicianProperty = RegisterProperty<bool>(p => p.IsCreatedByTechnician);
        /// <summary>
        /// Indicates that this note was last modified by a technician.
        /// </summary>
        public bool IsCreatedByTechnician
        {
            get { return GetProperty(IsCreatedByTechnicianProperty); }
        }
        #endregion
        
        #endregion

        #region Factory Methods

        private MaintNoteInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Used by list fetches. The reader must already be positioned on a row, and only that row
        /// is read.
        /// </summary>
        internal MaintNoteInfo( NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Fetches through the data portal with the note ID as criteria. A missing note surfaces as
        /// a DataPortalException from DataPortal_Fetch rather than as a null result.
        /// </summary>
        public static MaintNoteInfo GetInfo(int maintNoteID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MaintNoteInfo"));

            return DataPortal.Fetch<MaintNoteInfo>(maintNoteID);
        }  

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.MaintNoteGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_MaintNoteID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows from the procedure are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.MaintNoteInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads MaintNoteID, DocumentID and MaintNoteText with non-nullable getters.
        /// MaintNoteSubject is read as nullable and may load as null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MaintNoteIDProperty, rdr.GetInt32("MaintNoteID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(MaintNoteTextProperty, rdr.GetString("MaintNoteText"));
            LoadProperty(MaintNoteSubjectProperty, rdr.GetNullableString("MaintNoteSubject"));

            // The creator comes from the user columns when CreatedUserID is set, and otherwise
            // from the technician columns. If neither is set, the created ID, name and date are
            // not loaded and keep their registered defaults.
            if (rdr.GetNullableInt32("CreatedUserID").HasValue)
            {
                LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
                this.LoadProperty(CreatedUserFullNameProperty, PersonInfo.GetInfoByUserIDFromCache(ReadProperty(CreatedUserIDProperty)).FullName);
                LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            }
            else if (rdr.GetNullableInt32("CreatedTechnicianID").HasValue) 
            {
                // The technician ID goes into the same CreatedUserID property, so the ID alone
                // does not show whether a user or a technician created the note.
                LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedTechnicianID"));
                TLTechnicianInfo tli = TLTechnicianInfo.GetInfo(this.ReadProperty(CreatedUserIDProperty));
                this.LoadProperty(CreatedUserFullNameProperty, tli.PersonFullName);
                LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedTechnicianDate"));
            }

            // When both dates exist and the technician date is not earlier, the technician is the
            // last modifier. For example, ModifiedTechnicianDate 10:05 against ModifiedDate 10:00
            // takes this branch, and so do two equal 10:00 values.
            if (rdr.GetNullableDateTime("ModifiedTechnicianDate") != null && rdr.GetNullableDateTime("ModifiedDate") != null &&
                rdr.GetNullableDateTime("ModifiedTechnicianDate") >= rdr.GetNullableDateTime("ModifiedDate"))
            {
                LoadProperty(IsCreatedByTechnicianProperty, true);
                LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedTechnicianID"));
                LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedTechnicianDate"));
                var info = TLTechnicianInfo.GetInfo(ReadProperty(ModifiedUserIDProperty));
                LoadProperty(ModifiedUserFullNameProperty, info.PersonFullName);
            }
            else if (rdr.GetNullableDateTime("ModifiedDate") != null )
            { 
                LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
                LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
                this.LoadProperty(ModifiedUserFullNameProperty, PersonInfo.GetInfoByUserIDFromCache(ReadProperty(ModifiedUserIDProperty)).FullName);
            }
            else if (rdr.GetNullableDateTime("ModifiedTechnicianDate") != null)
            {
                LoadProperty(IsCreatedByTechnicianProperty, true);
                LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedTechnicianID"));
                LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedTechnicianDate"));
                var info = TLTechnicianInfo.GetInfo(ReadProperty(ModifiedUserIDProperty));
                LoadProperty(ModifiedUserFullNameProperty, info.PersonFullName);
            }
            else
            {
                LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
                LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
                this.LoadProperty(ModifiedUserFullNameProperty, PersonInfo.GetInfoByUserIDFromCache(ReadProperty(ModifiedUserIDProperty)).FullName);                    
            }
        }

        [Serializable()]
        private class NoteExistsCommand : CommandBase<NoteExistsCommand>
        {
            private readonly int documentID;
            bool exists;

            public bool Exists { get { return exists; } }

            public NoteExistsCommand(int documentID)
            {
                exists = false;
                this.documentID = documentID;
            }

            protected override void DataPortal_Execute()
            {
                using (var connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var command = connMgr.CreateCommand(CommandType.StoredProcedure, "maint.MaintNoteGet"))
                    {
                        command.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", documentID));
                        // Exists becomes true for any non-null first value. A null result leaves
                        // the false set in the constructor.
                        exists = !Object.Equals(command.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command through the data portal and reads Exists from the instance the portal
        /// returns.
        /// </summary>
        public static bool NoteExists(int documentID)
        {
            return DataPortal.Execute(new NoteExistsCommand(documentID)).Exists;
        }

        #endregion
    }
}
