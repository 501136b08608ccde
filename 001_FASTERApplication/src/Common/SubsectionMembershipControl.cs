/*
 * Keeps a record kind, record ID and edit flag in view state so they survive postbacks, and
 * renders them as a div whose class marks read-only mode. OnPage_Load sets the ID and decides
 * editability, while SetSubSectionByRecordID only clears editing on an empty ID.
 */
using System;
using System.Web.UI;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Shows which record of the page's table the subsection membership applies to: the record
    /// kind (RecordIDText), the selected record's ID, and whether the user may edit it. An empty
    /// record ID clears the selection.
    /// </summary>
    public class SubsectionMembershipControl : UserControl
    {
        public string RecordIDText
        {
            get { return (string)ViewState["RecordIDText"] ?? string.Empty; }
            private set { ViewState["RecordIDText"] = value; }
        }

        public string RecordID
        {
            get { return (string)ViewState["RecordID"] ?? string.Empty; }
            private set { ViewState["RecordID"] = value; }
        }

        public bool AllowEdit
        {
            // A missing entry reads as false, so a control never set renders read-only.
            get { return ViewState["AllowEdit"] != null && (bool)ViewState["AllowEdit"]; }
            private set { ViewState["AllowEdit"] = value; }
        }

        public void SetSubSectionByRecordIDText(string recordIDText)
        {
            RecordIDText = recordIDText;
        }

        public void SetSubSectionByRecordID(string recordID)
        {
            RecordID = recordID;
            // A non-empty ID leaves AllowEdit unchanged, so an earlier false stays false.
            if (string.IsNullOrEmpty(recordID))
            {
                AllowEdit = false;
            }
        }

        public void OnPage_Load(string recordID, bool allowEdit)
        {
            RecordID = recordID;
            // Editing needs both the caller's permission and an ID, so allowEdit true with ""
            // gives false.
            AllowEdit = allowEdit && !string.IsNullOrEmpty(recordID);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, AllowEdit ? "SubsectionMembership" : "SubsectionMembership ReadOnly");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // With an empty ID the div still renders, holding only child content.
            if (!string.IsNullOrEmpty(RecordID))
            {
                writer.WriteEncodedText(string.Format("{0}: {1}", RecordIDText, RecordID));
            }
            base.Render(writer);
            writer.RenderEndTag();
        }
    }
}
