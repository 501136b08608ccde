/*
 * Builds small JavaScript blocks that move the browser's focus to a server control, and registers
 * them on the control's page through ClientScriptManager. Each method writes a script tag that
 * defines one function and registers it under a fixed key with typeof(Page), so a page gets at
 * most one block per method however often it is called. SetFocus reaches the control through its
 * enclosing form and only defines its function. The other three assign their function to
 * window.onload, act only when GetRadWindow() reports the window is not closed, and ignore script
 * errors in a catch block.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace FASTER.Application.Utility
{
    /// <summary>
    /// Class Name: SetControlFocus
    /// Description: Set the Cursor Navigation sequence in server controls.
    /// </summary>
    public static class SetControlFocus
    {
        /// <summary>
        ///     set the focus to a control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="isInputType"></param>
        public static void SetFocus(Control control, bool isInputType)
        {
            var focusScript = new System.Text.StringBuilder();

            focusScript.Append("\r\n<script language='Javascript'>\r\n");
            focusScript.Append("function SetFocus()\r\n");
            focusScript.Append("{\r\n");
            // When isInputType is false, the emitted SetFocus function has an empty body.
            if (isInputType)
            {
                focusScript.Append("\tdocument.");
                var frm = control.Parent;

                // Climbs the parent chain until it finds an HtmlForm, so the control must sit
                // inside a server-side form. The form's ClientID then names the document property
                // that holds the control.
                while (!(frm is HtmlForm))
                {
                    frm = frm.Parent;
                }
                // Emits document.<formId>['<controlId>'].focus() followed by the same expression
                // with select(). Using ClientIDs means naming-container prefixes are included.
                focusScript.Append(frm.ClientID);
                focusScript.Append("['");
                focusScript.Append(control.ClientID);
                focusScript.Append("'].focus();\r\n");
                focusScript.Append("\tdocument.");
                focusScript.Append(frm.ClientID);
                focusScript.Append("['");
                focusScript.Append(control.ClientID);
                focusScript.Append("'].select();\r\n");
            }
            focusScript.Append("}\r\n");
            focusScript.Append("</script>");

            // Register the javascript function
            control.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "SetFocus", focusScript.ToString());
        }

        /// <summary>
        ///     This set the focus ando highlight the control 
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static void SetFocusSelectTelerik(Control control)
        {
            var focusScript = new System.Text.StringBuilder();

            focusScript.Append("\r\n<script language='JavaScript'>\r\n");
            // Assigning window.onload replaces any handler previously assigned there, including
            // one set by another method in this class.
            focusScript.Append("window.onload = SetFocusSelectTelerik;\r\n");
            focusScript.Append("function SetFocusSelectTelerik()\r\n");
            focusScript.Append("{\r\n");
            focusScript.Append("try");
            focusScript.Append("{\r\n");
            focusScript.Append("if(!GetRadWindow().IsClosed()){\r\n");
            focusScript.Append("var control = ");
            // Writes control.ID, not ClientID, as a bare JavaScript identifier. The script
            // therefore expects a client object with that name whose InputID property gives the id
            // of the input element.
            focusScript.Append(control.ID);
            focusScript.Append("\r\n");
            focusScript.Append("var controlInput = document.getElementById(control.InputID);");
            focusScript.Append("\r\n");
            focusScript.Append("controlInput.focus();");
            focusScript.Append("\r\n");
            focusScript.Append("controlInput.select();");
            focusScript.Append("}\r\n");
            focusScript.Append("\r\n");
            focusScript.Append("}\r\n");
            // Any script error, for example from GetRadWindow or from an element that is not
            // found, is caught and ignored, so page loading continues.
            focusScript.Append("catch(er){}\n");
            
            focusScript.Append("}\n\n");
            focusScript.Append("</script>");

            ///Register javascript function
            control.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "SetFocusSelectTelerik", focusScript.ToString());
        }

        /// <summary>
        ///     This sets focus only and does not do anything on the textbox value
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static void SetFocusOnly(Control control)
        {
            var focusScript = new System.Text.StringBuilder();

            focusScript.Append("\r\n<script language='JavaScript'>\r\n");
            focusScript.Append("window.onload = SetFocusOnly;\r\n");
            focusScript.Append("function SetFocusOnly()\r\n");
            focusScript.Append("{\r\n");
            focusScript.Append("try");
            focusScript.Append("{\r\n");
            focusScript.Append("if(!GetRadWindow().IsClosed()){\r\n");
            focusScript.Append("var controlInput = document.getElementById(");
            focusScript.Append("'");
            // Passes control.ID as the element id to getElementById, unlike SetFocus, which uses
            // ClientID.
            focusScript.Append(control.ID);
            focusScript.Append("');");
            focusScript.Append("\r\n");
            // Only focus is called here; the existing text is not selected.
            focusScript.Append("controlInput.focus();");
            focusScript.Append("}\r\n");
            focusScript.Append("\r\n");
            focusScript.Append("}\r\n");
            focusScript.Append("catch(er){}\n");
            
            focusScript.Append("}\n\n");
            focusScript.Append("</script>");

            ///Register javascript function
            control.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "SetFocusOnly", focusScript.ToString());
        }

        /// <summary>
        /// This sets focus ando highlights the contents of the control
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static void SetFocusSelectASPNET(Control control)
        {
            var focusScript = new System.Text.StringBuilder();

            focusScript.Append("\r\n<script language='JavaScript'>\r\n");
            focusScript.Append("window.onload = SetFocusSelectASPNET;\r\n");
            focusScript.Append("function SetFocusSelectASPNET()\r\n");
            focusScript.Append("{\r\n");
            focusScript.Append("try");
            focusScript.Append("{\r\n");
            focusScript.Append("if(!GetRadWindow().IsClosed()){\r\n");
            focusScript.Append("var controlInput = document.getElementById(");
            focusScript.Append("'");
            // Performs the same lookup as SetFocusOnly, then calls select() so the existing text
            // is highlighted.
            focusScript.Append(control.ID);
            focusScript.Append("');");
            focusScript.Append("\r\n");
            focusScript.Append("controlInput.focus();");
            focusScript.Append("\r\n");
            focusScript.Append("controlInput.select();");
            focusScript.Append("}\r\n");
            focusScript.Append("\r\n");
            focusScript.Append("}\r\n");
            focusScript.Append("catch(er){}\n");
            
            focusScript.Append("}\n\n");
            focusScript.Append("</script>");

            ///Register javascript function
            control.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "SetFocusSelectASPNET", focusScript.ToString());
        }
    }
}
