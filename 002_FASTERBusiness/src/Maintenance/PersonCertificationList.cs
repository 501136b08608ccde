/*
 * Editable collection of PersonCertification children, fetched in one call to the
 * Maint.PersonCertificationGet procedure and saved together in one transaction scope.
 * AddPersonCertificationItem decides for each person and certification whether to add a new child
 * and, when given a result list, records a CertificationAssignmentResult for the outcome. Its
 * duplicate check looks only at items already in memory; the database check runs later in each
 * child's insert. Removed items are left to the base list, which deletes saved ones on the next
 * save.
 */
using System;
using System.Collections.Generic;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.DataPortalClient;
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Maintenance;

using System.Security;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PersonCertificationList : BusinessListBase<PersonCertificationList, PersonCertification>
    {
        #region Constructors
        public PersonCertificationList() { }
        #endregion

        #region Factory Methods

        public static PersonCertificationList NewPersonCertificationList()
        {
            return DataPortal.Create<PersonCertificationList>();
        }

        public static PersonCertificationList GetList(string personIDList)
        {
            return DataPortal.Fetch<PersonCertificationList>(personIDList);
        }
        #endregion

        #region Data Access - Create

        /// <summary>
        /// RunLocal keeps creation on the client; the new list starts empty.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }
        #endregion

        #region Data Access - Update

        /// <summary>
        /// Child_Update saves every child, and the TransactionScope makes all their inserts,
        /// updates and deletes commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update();
            }
        }
        #endregion

        #region Data Access - Fetch

        protected void DataPortal_Fetch(string criteria)
        {
            // List change events are off while rows are added and switched back on afterwards;
            // each row becomes a child already marked as saved through the reader overload of
            // NewPersonCertification.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonCertificationIDList", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(PersonCertification.NewPersonCertification(dr));
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a new child and picks one of three outcomes. With no child of the same
        /// certification and person in the list, it is added and reported as new. Otherwise the
        /// stored record is looked up: an expiry on or before today's local date adds the new child
        /// as a renewal, and anything else adds nothing and reports the stored expiry as already
        /// existing. For new and renewed items the reported expiry is CertificationDate plus the
        /// certification's Validation in years, time dropped; with Validation 3 it is the same day
        /// three years on.
        /// </summary>
        public void AddPersonCertificationItem(int certificationID, int personID, DateTime certificationDate,
            List<CertificationAssignmentResult> resultList)
        {
            PersonCertification PersonCertificationInfo = PersonCertification.NewPersonCertification();
            PersonCertificationInfo.CertificationID = certificationID;
            PersonCertificationInfo.PersonID = personID;
            PersonCertificationInfo.CertificationDate = certificationDate;

            bool recordExist = Exists(PersonCertificationInfo);

            if (recordExist.Equals(false))
            {
                this.Add(PersonCertificationInfo);

                // A null resultList still lets the item be added; only the reporting is skipped.
                if (resultList != null)
                    resultList.Add(new CertificationAssignmentResult(PersonCertificationInfo.PersonID, PersonCertificationInfo.CertificationID,
                        PersonCertificationInfo.CertificationDate.AddYears(TLCertificationInfo.GetInfo(PersonCertificationInfo.CertificationID).Validation).Date,
                        StringResources.NewCertificationAdded));
            }
            else
            {
                FASTER.BusinessInfo.Maintenance.PersonCertificationInfo personCertInfo = null;
                personCertInfo = FASTER.BusinessInfo.Maintenance.PersonCertificationInfo.GetInfo(personID, certificationID);

                if (personCertInfo.ExpiryDate != null && personCertInfo.ExpiryDate <= Function.GetCurrentLocalDate().Date)
                {
                    if (personCertInfo.ExpiryDate != null)
                    {
                        this.Add(PersonCertificationInfo);
                        if (resultList != null)
                            resultList.Add(new CertificationAssignmentResult(PersonCertificationInfo.PersonID, PersonCertificationInfo.CertificationID,
                                PersonCertificationInfo.CertificationDate.AddYears(TLCertificationInfo.GetInfo(PersonCertificationInfo.CertificationID).Validation).Date,
                                StringResources.CertificationRenewed));
                    }
                }
                else if (resultList != null)
                {
                    resultList.Add(new CertificationAssignmentResult(PersonCertificationInfo.PersonID, PersonCertificationInfo.CertificationID,
                        personCertInfo.ExpiryDate,
                        StringResources.CertificationAlreadyExists));
                }
            }
        }

        /// <summary>
        /// Matches on CertificationID and PersonID only, over every child in memory, including ones
        /// added but not yet saved.
        /// </summary>
        public bool Exists(PersonCertification item)
        {
            foreach (PersonCertification PersonCertificationInfo in this)
            {
                if (item.CertificationID == PersonCertificationInfo.CertificationID && item.PersonID == PersonCertificationInfo.PersonID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Throws when no child has that ID. New children keep PersonCertificationID 0 until
        /// inserted, so passing 0 removes the first unsaved child found.
        /// </summary>
        public void RemovePersonCertificationItem(int personCertificationID)
        {
            PersonCertification PersonCertificationInfo = GetPersonCertification(personCertificationID);
            if (Object.Equals(PersonCertificationInfo, null))
                throw new Exception(string.Format(StringResources.EntityNotExist, "PersonCertification"));
            this.Remove(PersonCertificationInfo);
        }

        private PersonCertification GetPersonCertification(int personCertificationID)
        {
            foreach (PersonCertification PersonCertificationInfo in this)
            {
                if (PersonCertificationInfo.PersonCertificationID.Equals(personCertificationID))
                {
                    return PersonCertificationInfo;
                }
            }
            return null;
        }
        #endregion
    }
}
