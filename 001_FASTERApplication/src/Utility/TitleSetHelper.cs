using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using FASTER.Application.FieldConfiguration;

namespace FASTER.Application.Utility
{
    /// <summary>
    ///     Title Set Helper sets all the control text, headertext or labels with newitem text.
    /// </summary>
    public class TitleSetHelper
    {
        private static object syncRoot = new Object();
        private static volatile TitleSetHelper instance;

        private TitleSetHelper()
        {
        }

        /// <summary>
        /// Lazy singleton using double-checked locking. The volatile field keeps other threads from
        /// seeing a half-built instance.
        /// </summary>
        public static TitleSetHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TitleSetHelper();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        ///     Clears the Cache For Fleld label Retieval
        /// </summary>
        public void ClearFieldLabel()
        {
            FieldLabelNameValue.InvalidateCache();
        }

        /// <summary>
        ///     Sets Label text based on User Configurations
        /// </summary>
        /// <param name="page">current page object</param>
        /// <param name="labels">Set of labels which should not be changed from the system configuration</param>
        public void SetLabelText(Control page, params Label[] labels)
        {

            if (page.Controls.Count > 0)
            {

                foreach (Control cntrl in page.Controls)
                {

                    // The comparison uses the full type name string, so classes derived from Label
                    // are skipped and their children are not searched either.
                    if (cntrl.GetType().ToString() == "System.Web.UI.WebControls.Label")
                    {

                        if (!string.IsNullOrEmpty(cntrl.ID) && (labels == null || Array.IndexOf(labels, cntrl) < 0))
                        {
                            var fieldLabel = GetFieldLabel(cntrl.ID, true);
                            if (!string.IsNullOrEmpty(fieldLabel)) 
                            {
                                ((Label)cntrl).Text = fieldLabel;
                            }
                        }

                    }
                    else if (cntrl.Controls.Count > 0)
                    {
                        SetLabelText(cntrl, labels);
                    }
                }
            }
            else if (page.GetType().ToString().Equals("System.Web.UI.WebControls.Label") && !string.IsNullOrEmpty(page.ID)) 
            {
                var fieldLabel = GetFieldLabel(page.ID, true);
                if (!string.IsNullOrEmpty(fieldLabel))
                {
                    ((Label)page).Text = fieldLabel;
                }
            }
        }


        /// <summary>
        ///     Sets Label text based on User Configurations
        /// </summary>
        /// <param name="controls">controls whose label text is set</param>
        public void SetLabelText(List<Control> controls)
        {
            foreach (Control cntrl in controls)
            {
                if (cntrl != null && cntrl.GetType().ToString() == "System.Web.UI.WebControls.Label" && !string.IsNullOrEmpty(cntrl.ID))
                {
                    var fieldLabel = GetFieldLabel(cntrl.ID, true);
                    if (!string.IsNullOrEmpty(fieldLabel)) 
                    {
                        ((Label)cntrl).Text = fieldLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Call this method to get the label by passing the idAttribute of the control.
        /// </summary>
        /// <param name="idAttribute"></param>
        /// <returns></returns>
        public string GetLabelText(string idAttribute)
        {
            string fieldLabel = string.Empty;
            if (!string.IsNullOrEmpty(idAttribute))
            {
                fieldLabel = GetFieldLabel(idAttribute, true);
            }
            return fieldLabel;
        }

        /// <summary>
        ///     Sets Text in header for a Telerik grid based on User Configurations, the user configuration
        ///     is stored in FieldLabelNameValue cache for faster retrieval. 
        /// </summary>
        /// <param name="radGrid">current grid object</param>
        /// <param name="labels">Set of labels which should not be changed from the system configuration</param>
        public void SetHeaderText(RadGrid radGrid, params Label[] labels)
        {
            // Grid columns and combo items use partial matching, unlike labels, which need an
            // exact match.
            foreach (GridColumn gridcol in radGrid.Columns)
            {
                SetGridColumnHeaderText(gridcol);
            }

            // Only detail tables one level under the master table are covered; deeper nested
            // tables are not visited.
            if (radGrid.MasterTableView != null && radGrid.MasterTableView.HasDetailTables && radGrid.MasterTableView.DetailTables.Count > 0)
            {
                foreach (GridTableView detailTable in radGrid.MasterTableView.DetailTables)
                {
                    foreach (var gridTableColumn in detailTable.Columns)
                    {
                        SetGridColumnHeaderText(gridTableColumn);
                    }
                }
            }
        }

        private void SetGridColumnHeaderText(GridColumn gridColumn)
        {
            if (!string.IsNullOrEmpty(gridColumn.UniqueName)) 
            { 
                var fieldLabelNameValue = GetFieldLabel(gridColumn.UniqueName, false);
                if (!string.IsNullOrEmpty(fieldLabelNameValue))
                {
                    gridColumn.HeaderText = fieldLabelNameValue;
                }
            }
        }


        /// <summary>
        ///     Sets text in Description (instead of the Value passed) for a RadComboBox based on User Configurations, 
        ///     the user configuration is stored in FieldLabelNameValue cache for faster retrieval. 
        /// </summary>
        /// <param name="radComboBox">current RadComboBox object</param>
        /// <param name="labels">Set of labels which should not be changed from the system configuration</param>
        public void SetComboText(RadComboBox radComboBox, params Label[] labels)
        {
            foreach (RadComboBoxItem item in radComboBox.Items)
            {
                if (item.Text != string.Empty && !string.IsNullOrEmpty(item.Text)) 
                {
                    // The current item text is used as the lookup key, so after one replacement a
                    // second call looks up the new text instead.
                    string fieldLabel = GetFieldLabel(item.Text, false);
                    if (!string.IsNullOrEmpty(fieldLabel)) 
                    {
                        item.Text = fieldLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Scans the cached list in order and returns the first hit. In partial mode, any key that
        /// contains the lookup text matches, so "Fuel" can hit "FuelType"; list order decides which
        /// one wins. Returns an empty string when nothing matches.
        /// </summary>
        public string GetFieldLabel(string idAttribute, bool isExactMatch)
        {
            var strLookupKey = idAttribute;
            foreach (var nameValue in FieldLabelNameValue.GetNameValueList())
            {
                if (isExactMatch)
                {
                    if (nameValue.Key.Equals(strLookupKey, StringComparison.InvariantCulture))
                    {
                        return nameValue.Value;
                    }
                }
                else
                {
                    if (nameValue.Key.Contains(strLookupKey))
                    {
                        return nameValue.Value;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This is the same traversal as SetLabelText but for RadLabel, again matching the exact
        /// type name.
        /// </summary>
        public void SetLabelTextWithRadLabel(Control page, params Telerik.Web.UI.RadLabel[] labels)
        {

            if (page.Controls.Count > 0)
            {

                foreach (Control cntrl in page.Controls)
                {

                    if (cntrl.GetType().ToString() == "Telerik.Web.UI.RadLabel")
                    {

                        if (!string.IsNullOrEmpty(cntrl.ID) && (labels == null || Array.IndexOf(labels, cntrl) < 0))
                        {
                            var fieldLabel = GetFieldLabel(cntrl.ID, true);
                            if (!string.IsNullOrEmpty(fieldLabel))
                            {
                                ((Telerik.Web.UI.RadLabel)cntrl).Text = fieldLabel;

                            }

                        }

                    }
                    else if (cntrl.Controls.Count > 0)
                    {
                        SetLabelTextWithRadLabel(cntrl, labels);
                    }
                }
            }
            else if (page.GetType().ToString().Equals("Telerik.Web.UI.RadLabel") && !string.IsNullOrEmpty(page.ID)) 
            {
              
                    var fieldLabel = GetFieldLabel(page.ID, true);
                    if (!string.IsNullOrEmpty(fieldLabel)) 
                    {
                        ((Telerik.Web.UI.RadLabel)page).Text = fieldLabel;
                    }
                
            }
        }
    }
}
