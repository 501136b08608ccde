/*
 * Tests that a label override saved through FieldRelabel reaches every read path and leaves none
 * once deleted, that an empty current label is refused, and that a second copy saved after the
 * first is refused. The constructor signs in before each test. The tests that save an override
 * delete it in a finally block, re-reading it first, so a failed assertion still restores the
 * seeded labels for the other tests.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.SysObject;
using FASTER.Application.Utility;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Field configuration: a field's label override through FieldRelabel, read back through
    /// FieldInfo(List), FieldCategoryInfoList and the cached labels TitleSetHelper hands the screens;
    /// the schema catalogue through SysObjectInfoList. Runs against the loaded database (db/start)
    /// on the seeded asset fields lblAssetNumber and lblSerialNumber; every test removes the label
    /// it adds.
    /// </summary>
    [Collection("Database")]
    public class FieldConfigurationTests
    {
        public FieldConfigurationTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Single throws if the Asset fields hold no field, or more than one, with this
        /// IdAttribute, so a test stops before relabelling the wrong field.
        /// </summary>
        private static FieldInfo AssetField(string idAttribute)
        {
            return FieldInfoList.GetInfoList("Asset").Single(f => f.IdAttribute == idAttribute);
        }

        [Fact]
        public void RelabeledFieldShowsItsNewLabelUntilTheOverrideIsDeleted()
        {
            var field = AssetField("lblAssetNumber");
            var label = "Unit " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // With no override saved, the cached label text is empty, not the field's default
            // name.
            Assert.Equal(string.Empty, TitleSetHelper.Instance.GetLabelText("lblAssetNumber"));

            var relabel = FieldRelabel.NewFieldRelabel();
            relabel.FieldID = field.FieldID;
            relabel.CanRelabel = true;
            relabel.LabelDefault = field.FieldName;
            relabel.LabelCurrent = label;
            relabel = relabel.Save();
            try
            {
                Assert.Equal(label, FieldInfo.GetInfo(field.FieldID).LabelCurrent);
                Assert.Equal(label, FieldInfoList.GetInfoList("Asset", "Identification").Single(f => f.FieldID == field.FieldID).LabelCurrent);
                Assert.Contains(FieldCategoryInfoList.GetInfoList("Asset"), c => c.FieldCategory == "Identification");
                // The save cleared the cached labels, so the screens see the new one at once.
                Assert.Equal(label, TitleSetHelper.Instance.GetLabelText("lblAssetNumber"));
                Assert.Contains(SysObjectInfoList.GetInfoList("faster", "FieldLabel"), o => o.ColumnName == "LabelCurrent");
            }
            finally
            {
                // The override is read again rather than reusing the saved object; Delete only
                // marks it, and the Save that follows removes the row.
                relabel = FieldRelabel.Get(field.FieldID);
                relabel.Delete();
                relabel.Save();
            }
            // Empty again after the delete, so deleting also clears the cached labels.
            Assert.Equal(string.Empty, TitleSetHelper.Instance.GetLabelText("lblAssetNumber"));
        }

        [Fact]
        public void RelabelWithoutCurrentLabelIsRefused()
        {
            var relabel = FieldRelabel.NewFieldRelabel();
            relabel.FieldID = AssetField("lblSerialNumber").FieldID;
            relabel.LabelDefault = "Serial Number";
            relabel.LabelCurrent = string.Empty;

            // Save checks the business rules first, so the empty LabelCurrent fails as a
            // ValidationException whose message names the broken rule.
            var ex = Assert.Throws<ValidationException>(() => relabel.Save());
            Assert.Contains("Label Current required", ex.Message);
        }

        [Fact]
        public void EditOfAStaleRelabelIsRefused()
        {
            var field = AssetField("lblSerialNumber");
            var relabel = FieldRelabel.NewFieldRelabel();
            relabel.FieldID = field.FieldID;
            relabel.CanRelabel = true;
            relabel.LabelDefault = field.FieldName;
            relabel.LabelCurrent = "Serial";
            relabel.Save();
            try
            {
                // Both copies are read before either saves, so second still holds the state from
                // before first's save.
                var first = FieldRelabel.Get(field.FieldID);
                var second = FieldRelabel.Get(field.FieldID);
                first.LabelCurrent = "Serial No.";
                first.Save();

                second.LabelCurrent = "S/N";
                // The refusal comes wrapped in a DataPortalException; its BusinessException
                // carries the concurrency text formatted with the type name, and the stored label
                // keeps first's value.
                var ex = Assert.Throws<DataPortalException>(() => second.Save());
                Assert.Equal(string.Format(StringResources.ConcurrencyException, "FieldRelabel"), ex.BusinessException.Message);
                Assert.Equal("Serial No.", FieldInfo.GetInfo(field.FieldID).LabelCurrent);
            }
            finally
            {
                // Cleanup reads the latest state, since the copies held above are either saved or
                // refused.
                var current = FieldRelabel.Get(field.FieldID);
                current.Delete();
                current.Save();
            }
        }
    }
}
