/*
 * Tests the asset sub-record business objects against a shared database, through their CSLA
 * factory, Save and Delete calls. Each test first builds fresh rows through the helpers below (a
 * new asset from TestData's NewAsset, a new person, a contact or a parent/child link), so no test
 * depends on rows another test left. Writes the code refuses reach the test as a
 * DataPortalException whose BusinessException carries the resource message. Stale-edit tests
 * follow one order: load two copies, save one, then save or delete the other. The "Database"
 * collection keeps these tests from running in parallel with others in that collection.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.BusinessInfo.Asset;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Asset sub-records: contacts with their roles (one by one and for many assets at
    /// once), engines, attachments, transmissions, tires, fuels and custom specs of an asset, and
    /// its parent/child links, against the loaded database (db/start, codes seeded in
    /// db/63_asset_records.sql). Each test makes its own asset (as AssetTests does) and person.
    /// </summary>
    [Collection("Database")]
    public class AssetRecordTests
    {
        /// <summary>
        /// Role codes shared with other test classes; the role test below expects 1 to read
        /// "Driver" and 2 "Supervisor".
        /// </summary>
        internal const int DriverRoleID = 1;
        internal const int SupervisorRoleID = 2;

        /// <summary>
        /// xUnit builds a new instance for each test, so this sign-in runs before every test.
        /// </summary>
        public AssetRecordTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Only the ID of a newly saved asset, for tests that never need its number.
        /// </summary>
        private static int NewAssetID()
        {
            return NewAsset().AssetID;
        }

        /// <summary>
        /// The saved person comes from the return value of Save, which carries the stored PersonID;
        /// the role test expects the contact's FullName to be this first name, a space, then the
        /// Code(10) last name.
        /// </summary>
        internal static Person NewPerson()
        {
            var person = Person.NewPerson();
            person.FirstName = "Driver";
            person.LastName = Code(10);
            person.EmployeeTitle = "Operator";
            person.TimeZoneID = 1;
            return person.Save();
        }

        /// <summary>
        /// Every contact starts on 2024-01-01, which is what lets
        /// SamePersonFromTheSameDateIsRefused hit the duplicate rule; roleIDs may be empty, and
        /// then the contact is saved with no roles.
        /// </summary>
        internal static AssetContact NewContact(int assetID, int personID, params int[] roleIDs)
        {
            var contact = AssetContact.NewAssetContact();
            contact.AssetID = assetID;
            contact.PersonID = personID;
            contact.ContactStartDate = new DateTime(2024, 1, 1);
            contact.CanEmailPM = true;
            foreach (int roleID in roleIDs)
            {
                contact.ContactRoleList.AddContactRole(roleID);
            }
            return contact.Save();
        }

        /// <summary>
        /// Two roles are saved with the contact, read back in the order Driver then Supervisor, and
        /// then one role is removed together with a flag change in a single save.
        /// </summary>
        [Fact]
        public void ContactWithRolesIsAddedAndEdited()
        {
            int assetID = NewAssetID();
            var person = NewPerson();
            var saved = NewContact(assetID, person.PersonID, DriverRoleID, SupervisorRoleID);

            var contact = AssetContact.Get(saved.ContactID);
            Assert.Equal("Driver " + person.LastName, contact.FullName);
            Assert.True(contact.CanEmailPM);
            Assert.Equal(new DateTime(2024, 1, 1), contact.ContactStartDate);
            Assert.Equal(new[] { "Driver", "Supervisor" }, contact.ContactRoleList.Select(r => r.AssetRoleDesc).ToArray());

            // A removed role is deleted, the other kept.
            contact.ContactRoleList.RemoveContactRole(SupervisorRoleID);
            contact.CanTextPM = true;
            // The role removal and the CanTextPM change go to the database in this one save.
            contact.Save();

            var edited = AssetContact.Get(saved.ContactID);
            Assert.True(edited.CanTextPM);
            Assert.Equal("Driver", edited.ContactRoleList.Single().AssetRoleDesc);
            // The info list filtered by role description finds the contact only under the role it
            // still holds.
            var drivers = AssetContactInfoList.GetInfoList(assetID, "Driver");
            Assert.Equal(saved.ContactID, drivers.Single().ContactID);
            Assert.Empty(AssetContactInfoList.GetInfoList(assetID, "Supervisor"));
        }

        /// <summary>
        /// The second contact, for the same asset, person and start date, carries no roles and is
        /// still refused with EntityExist, so the rule does not depend on the roles.
        /// </summary>
        [Fact]
        public void SamePersonFromTheSameDateIsRefused()
        {
            int assetID = NewAssetID();
            var person = NewPerson();
            NewContact(assetID, person.PersonID, DriverRoleID);
            var ex = Assert.Throws<DataPortalException>(() => NewContact(assetID, person.PersonID));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>
        /// Both copies are loaded before either is saved. The first copy changes only its role
        /// list, yet the second copy's save is refused, so a role change alone makes the other copy
        /// stale.
        /// </summary>
        [Fact]
        public void EditOfAStaleContactIsRefused()
        {
            var saved = NewContact(NewAssetID(), NewPerson().PersonID, DriverRoleID);
            var first = AssetContact.Get(saved.ContactID);
            var second = AssetContact.Get(saved.ContactID);
            first.ContactRoleList.AddContactRole(SupervisorRoleID);
            first.Save();
            second.CanEmailAlerts = true;
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "AssetContact"), ex.BusinessException.Message);
        }

        /// <summary>
        /// Assets are passed as a comma-separated ID string and the role as its ID in text form;
        /// the result has one entry per asset, with IsUpdatedAsset marking the assets that got the
        /// contact.
        /// </summary>
        [Fact]
        public void PersonBecomesContactOfManyAssetsOnce()
        {
            int first = NewAssetID();
            int second = NewAssetID();
            var person = NewPerson();
            string assets = first + "," + second;

            var added = AssetContactList.MassAssetContactAdd(assets, DriverRoleID.ToString(), person.PersonID,
                new DateTime(2024, 1, 1), null, true, false, false, false, false, false);
            Assert.Equal(2, added.Count(c => c.IsUpdatedAsset));
            Assert.Equal("Driver", AssetContactInfoList.GetInfoList(second, "Driver").Single().AssetRoleDesc);

            // A second run finds the person already a contact from that date.
            var again = AssetContactList.MassAssetContactAdd(assets, DriverRoleID.ToString(), person.PersonID,
                new DateTime(2024, 1, 1), null, true, false, false, false, false, false);
            // Both assets come back on the second run, but none is marked updated, because each
            // already has the person from that date.
            Assert.Equal(2, again.Count);
            Assert.DoesNotContain(again, c => c.IsUpdatedAsset);
        }

        /// <summary>
        /// Seeded codes are read back as text: the test expects engine 1 as "V8 5.0L", unit 3 as
        /// "Gallon", and location 2 as "Rear" after the edit.
        /// </summary>
        [Fact]
        public void EngineIsAddedEditedAndDeleted()
        {
            int assetID = NewAssetID();
            var engine = AssetEngine.NewAssetEngine();
            engine.AssetID = assetID;
            engine.EngineID = 1;
            engine.EngineLocationID = 1;
            engine.OilID = 1;
            engine.OilUnitID = 3;
            engine.OilCapacity = 6.5m;
            engine.EngineSerialNumber = Code(12);
            // Save returns the stored object, whose AssetEngineID is needed for the fetch after
            // the edit.
            engine = engine.Save();

            var listed = AssetEngineList.GetAssetEngineList(assetID).Single();
            Assert.Equal("V8 5.0L", listed.Engine);
            Assert.Equal("Gallon", listed.UnitMeasure);
            Assert.Equal(6.5m, AssetEngineInfoList.GetInfoList(assetID).Single().OilCapacity);

            // The edit is made on the editable list's item, not a freshly fetched engine, and that
            // item is saved on its own.
            listed.EngineLocationID = 2;
            listed.Save();
            var edited = AssetEngine.Get(engine.AssetEngineID);
            Assert.Equal("Rear", edited.EngineLocation);

            // Delete only marks the object; the row goes when Save runs.
            edited.Delete();
            edited.Save();
            Assert.Empty(AssetEngineList.GetAssetEngineList(assetID));
        }

        /// <summary>
        /// With no engine code set, Save throws a ValidationException, so the failure happens
        /// before any data portal call, unlike the refusals that come back as DataPortalException.
        /// </summary>
        [Fact]
        public void EngineWithoutEngineCodeIsRefused()
        {
            var engine = AssetEngine.NewAssetEngine();
            engine.AssetID = NewAssetID();
            Assert.Throws<ValidationException>(() => engine.Save());
        }

        /// <summary>
        /// A fresh asset has no attachment. The five bytes come back unchanged, and the name and
        /// extension are joined with a dot ("registration" and "pdf" give "registration.pdf").
        /// </summary>
        [Fact]
        public void AttachmentKeepsItsFile()
        {
            int assetID = NewAssetID();
            Assert.False(AssetAttachmentInfo.AttachmentExists(assetID));

            var file = new byte[] { 1, 2, 3, 4, 5 };
            var attachment = AssetAttachment.NewAssetAttachment();
            attachment.AssetID = assetID;
            attachment.FileName = "registration";
            attachment.FileExtension = "pdf";
            attachment.AttachCategoryID = 1;
            attachment.Image = file;
            attachment.FileSize = file.Length;
            attachment = attachment.Save();

            Assert.True(AssetAttachmentInfo.AttachmentExists(assetID));
            var stored = AssetAttachment.GetAssetAttachment(attachment.AttachmentID);
            Assert.Equal(file, stored.Image);
            Assert.Equal("registration.pdf", stored.FileNameWithExtension);

            stored.Description = "Title";
            stored.Save();
            Assert.Equal("Title", AssetAttachmentInfoList.GetInfoList(assetID).Single().Description);

            // The delete loads the attachment through the two-argument overload, then marks it and
            // saves.
            var deleted = AssetAttachment.GetAssetAttachment(attachment.AttachmentID, false);
            deleted.Delete();
            deleted.Save();
            Assert.Empty(AssetAttachmentInfoList.GetInfoList(assetID));
        }

        /// <summary>
        /// Each sub-record is checked through its own info list, which reads the seeded codes as
        /// text, such as fluid-less transmission code "AUTO6" as "Automatic 6-speed" and fuel 2 as
        /// "Diesel".
        /// </summary>
        [Fact]
        public void TransmissionTireFuelAndSpecAreKept()
        {
            int assetID = NewAssetID();

            var transmission = AssetTransmission.NewAssetTransmission();
            transmission.AssetID = assetID;
            transmission.Transmission = "AUTO6";
            transmission.FluidID = 2;
            transmission.FluidCapacity = 12.5m;
            transmission = transmission.Save();
            // IsExists checks by the record's own ID, which is only known from the object Save
            // returned.
            Assert.True(AssetTransmission.IsExists(transmission.AssetTransmissionID));
            Assert.Equal("Automatic 6-speed", AssetTransmissionInfoList.GetInfoList(assetID).Single().TransmissionDesc);

            var tire = AssetTire.NewAssetTires();
            tire.AssetID = assetID;
            tire.TireID = 1;
            tire.TirePositionID = 2;
            tire.AirPressure = 35;
            tire = tire.Save();
            Assert.True(AssetTire.IsExists(tire.AssetTireID));
            Assert.Equal("Right front", AssetTireInfoList.GetInfoList(assetID).Single().TirePosition);

            var fuel = AssetFuel.NewAssetFuel();
            fuel.AssetID = assetID;
            fuel.FuelID = 2;
            fuel.FuelCapacity = 30m;
            fuel.FuelUnitID = 3;
            fuel.Save();
            Assert.Equal("Diesel", AssetFuelInfoList.GetInfoList(assetID).Single().FuelDesc);

            // A spec of a type not yet listed adds the type.
            string type = "Type " + Code(8);
            var spec = AssetCustomSpec.NewAssetCustomSpec();
            spec.AssetID = assetID;
            spec.CustomSpecCategoryID = 1;
            spec.CustomSpecType = type;
            spec.CustomSpecText = "8 ft";
            spec.Save();
            // The spec with category 1 is listed under "Body", and its new type name comes back as
            // given.
            Assert.Equal(type, AssetCustomSpecInfoList.GetInfoList(assetID, "Body").Single().CustomSpecType);
        }

        /// <summary>
        /// Only FuelID is set on both rows, so the refusal rests on the asset and fuel pair.
        /// </summary>
        [Fact]
        public void SecondRowOfTheSameFuelIsRefused()
        {
            int assetID = NewAssetID();
            var fuel = AssetFuel.NewAssetFuel();
            fuel.AssetID = assetID;
            fuel.FuelID = 1;
            fuel.Save();

            var same = AssetFuel.NewAssetFuel();
            same.AssetID = assetID;
            same.FuelID = 1;
            var ex = Assert.Throws<DataPortalException>(() => same.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>
        /// A fuel moved to another cost-history slot takes the quantities of its old slot in the
        /// asset's history, and the posting's detail with them: taking the posting back takes it from
        /// the new slot.
        /// </summary>
        [Fact]
        public void FuelMovedToAnotherHistorySlotTakesItsQuantities()
        {
            int assetID = NewAssetID();
            var fuel = AssetFuel.NewAssetFuel();
            fuel.AssetID = assetID;
            fuel.FuelID = 2;
            fuel.HistoryQtyReference = 1;
            fuel.Save();
            // A random ID from a high range, so repeated runs against the same database are
            // unlikely to reuse a fuel transaction ID.
            int fuelTransactionID = new Random().Next(100000000, int.MaxValue);
            // The posting books 60 and 20 while the fuel points at slot 1; the assertions below
            // expect the 20 as the fuel's quantity.
            AssetHistory.CreateFuelHistory(assetID, new DateTime(2024, 3, 15), 60m, 20m, AssetHistoryDisbursementProductType.Fuel, fuelTransactionID, false, 1, 0m);

            var moved = AssetFuel.Get(assetID, 2);
            moved.HistoryQtyReference = 3;
            moved.Save();
            // After the move, slot 1 reads 0 and slot 3 reads 20: the quantity followed the fuel
            // from its old slot to its new one.
            var history = AssetHistoryInfo.GetInfo(assetID, 3, 2024, false, false);
            Assert.Equal(0m, history.QtyFuel1);
            Assert.Equal(20m, history.QtyFuel3);

            // Removing the posting by its transaction ID clears slot 3, so the posting's detail
            // moved with the quantity.
            AssetHistory.DeleteFuelHistory(fuelTransactionID);
            Assert.Equal(0m, AssetHistoryInfo.GetInfo(assetID, 3, 2024, false, false).QtyFuel3);
        }

        /// <summary>
        /// Link status 1 is what the tests read as "Attached".
        /// </summary>
        private static AssetParentChild NewLink(int parentAssetID, int childAssetID)
        {
            var link = AssetParentChild.NewAssetParentChild();
            link.ParentAssetID = parentAssetID;
            link.ChildAssetID = childAssetID;
            link.LinkStatusID = 1;
            return link.Save();
        }

        [Fact]
        public void ChildIsLinkedMovedAndUnlinked()
        {
            var parent = NewAsset();
            int child = NewAssetID();
            NewLink(parent.AssetID, child);

            // The link is fetched by the child's ID, not by a link ID.
            var link = AssetParentChild.Get(child);
            Assert.Equal(parent.AssetID, link.ParentAssetID);
            Assert.Equal("Attached", link.LinkStatus);
            Assert.Equal(child, AssetParentChildInfoList.GetInfoList(parent.AssetID).Single().ChildAssetID);
            // The parent is seen from the child side three ways: the existence check, the parent
            // info and the family list.
            Assert.True(AssetParentInfo.AssetParentExists(child));
            Assert.Equal(parent.AssetNumber, AssetParentInfo.GetInfo(child).AssetNumber);
            Assert.Equal(parent.AssetNumber, AssetParentChildFamilyInfoList.GetInfoList(child).Single().AssetNumber);

            // Moved to another parent.
            int other = NewAssetID();
            link.ParentAssetID = other;
            link.Save();
            Assert.Empty(AssetParentChildInfoList.GetInfoList(parent.AssetID));
            Assert.Equal(child, AssetParentChildInfoList.GetInfoList(other).Single().ChildAssetID);

            // A link that records no parent is no parent.
            var detached = AssetParentChild.Get(child);
            // A link row can stay with a null parent and status 2, which the test reads as
            // "Detached"; AssetParentExists then reports no parent.
            detached.ParentAssetID = null;
            detached.LinkStatusID = 2;
            detached.Save();
            Assert.False(AssetParentInfo.AssetParentExists(child));
            Assert.Equal("Detached", AssetParentChildInfo.GetInfo(child).LinkStatus);

            var deleted = AssetParentChild.Get(child);
            deleted.Delete();
            deleted.Save();
            // After the delete, fetching by the child fails with the AssetParentChildGet message
            // rather than returning an empty link.
            var ex = Assert.Throws<DataPortalException>(() => AssetParentChild.Get(child));
            Assert.Equal(ExceptionResources.AssetParentChildGet, ex.BusinessException.Message);
        }

        /// <summary>
        /// AssetParent is the parent-side view of the same link, also saved and fetched by the
        /// child's ID, and it carries the parent's AssetNumber.
        /// </summary>
        [Fact]
        public void ParentSideLinkIsStoredForTheChild()
        {
            var parent = NewAsset();
            int child = NewAssetID();
            var link = AssetParent.NewAssetParent();
            link.ParentAssetID = parent.AssetID;
            link.ChildAssetID = child;
            link.LinkStatusID = 1;
            link.Save();

            var stored = AssetParent.Get(child);
            Assert.Equal(parent.AssetID, stored.ParentAssetID);
            Assert.Equal(parent.AssetNumber, stored.AssetNumber);
            Assert.Equal(parent.AssetID, AssetParentChildInfo.GetInfo(child).ParentAssetID);

            stored.Delete();
            stored.Save();
            Assert.False(AssetParentInfo.AssetParentExists(child));
        }

        [Fact]
        public void ParentSideLinkEditsAreStored()
        {
            int parent = NewAssetID();
            int child = NewAssetID();
            NewLink(parent, child);

            int other = NewAssetID();
            var link = AssetParent.Get(child);
            link.ParentAssetID = other;
            link.LinkStatusID = 1;
            // The save after the new parent is set is the one before the object is saved again
            // below.
            link.Save();
            // Saved again from the same object, whose parent's details were not re-read.
            link.LinkStatusID = 2;
            link.Save();
            var stored = AssetParentChildInfo.GetInfo(child);
            Assert.Equal(other, stored.ParentAssetID);
            Assert.Equal("Detached", stored.LinkStatus);

            // The link moved to another child leaves the first child without one.
            int otherChild = NewAssetID();
            var moved = AssetParent.Get(child);
            // Changing only the child moves the stored link: the old child loses its parent and
            // the new child gets it.
            moved.ChildAssetID = otherChild;
            moved.Save();
            Assert.False(AssetParentInfo.AssetParentExists(child));
            Assert.Equal(other, AssetParentChildInfo.GetInfo(otherChild).ParentAssetID);

            // A link given another child and deleted unsaved goes under the child it was stored with.
            var dropped = AssetParent.Get(otherChild);
            dropped.ChildAssetID = child;
            dropped.Delete();
            dropped.Save();
            Assert.False(AssetParentInfo.AssetParentExists(otherChild));
        }

        /// <summary>
        /// All three objects are loaded before any save. The first save makes the other two stale,
        /// so both the parent-child edit and the parent-side delete are refused, each message
        /// naming its own type.
        /// </summary>
        [Fact]
        public void StaleLinkEditsAreRefused()
        {
            int parent = NewAssetID();
            int child = NewAssetID();
            NewLink(parent, child);
            var first = AssetParentChild.Get(child);
            var second = AssetParentChild.Get(child);
            var parentSide = AssetParent.Get(child);

            first.LinkStatusID = 2;
            first.Save();
            second.ParentAssetID = null;
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "AssetParentChild"), ex.BusinessException.Message);

            parentSide.Delete();
            ex = Assert.Throws<DataPortalException>(() => parentSide.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "AssetParent"), ex.BusinessException.Message);
        }

        /// <summary>
        /// "SNW" is added twice but stored once, and the list is expected as POL then SNW, not in
        /// the order added.
        /// </summary>
        [Fact]
        public void UsageIsAddedAndRemoved()
        {
            int assetID = NewAssetID();
            var identification = AssetIdentification.Get(assetID);
            identification.UsageList.AddUsageItem(assetID, "SNW");
            identification.UsageList.AddUsageItem(assetID, "POL");
            identification.UsageList.AddUsageItem(assetID, "SNW");
            identification.Save();
            Assert.Equal(new[] { "POL", "SNW" }, AssetUsageInfoList.GetInfoList(assetID, null).Select(u => u.AssetUsage).ToArray());

            var edited = AssetIdentification.Get(assetID);
            // The removal names both the asset and the code, and only that code's row goes.
            edited.UsageList.RemoveUsageItem(assetID, "SNW");
            edited.Save();
            Assert.Equal("POL", AssetUsageInfoList.GetInfoList(assetID, null).Single().AssetUsage);
        }

        /// <summary>
        /// A stale copy cannot be deleted: the other copy's edit makes its delete fail with
        /// ConcurrencyException, while a freshly loaded copy deletes the note.
        /// </summary>
        [Fact]
        public void NoteIsDeletedUnlessStale()
        {
            int assetID = NewAssetID();
            var note = AssetNote.NewAssetNote();
            note.AssetID = assetID;
            note.AssetNoteSubject = "Brakes";
            note.AssetNoteText = "Pads worn";
            int noteID = note.Save().AssetNoteID;
            Assert.True(AssetNoteInfo.NoteExists(assetID));

            var stale = AssetNote.Get(noteID);
            var current = AssetNote.Get(noteID);
            current.AssetNoteText = "Pads replaced";
            current.Save();
            // Delete only marks the stale copy; the refusal comes from Save on the next line.
            stale.Delete();
            var ex = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "AssetNote"), ex.BusinessException.Message);

            var deleted = AssetNote.Get(noteID);
            deleted.Delete();
            deleted.Save();
            Assert.False(AssetNoteInfo.NoteExists(assetID));
            Assert.Empty(AssetNoteInfoList.GetInfoList(assetID));
        }
    }
}
