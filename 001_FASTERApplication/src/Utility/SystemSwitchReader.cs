/*
 * Reads and writes named switch values in the SystemSwitches.xml file at the application root.
 * Each call loads the file again and works on the first element whose tag matches the switch name.
 * Any failure goes to ExceptionHandler instead of being thrown.
 */
using System;
using System.Web;
using System.Xml;

namespace FASTER.Application.Utility
{
    public static class SystemSwitchReader
    {
        /// <summary>
        /// The path is resolved once, when the class is first used, so that first use must happen
        /// while HttpContext.Current is set.
        /// </summary>
        private static readonly string path = HttpContext.Current.Server.MapPath("~/SystemSwitches.xml");
        public static string GetSystemSwitchValue(string switchName)
        {
            string switchValue = string.Empty;
            try
            {
                var xDoc = new XmlDocument();
                xDoc.Load(path);
                switchValue = xDoc.GetElementsByTagName(switchName)[0].InnerText;
            }
            catch (Exception ex)
            {
                var excHandler = new Common.ExceptionHandler();
                excHandler.HandleException(ex, Common.StringResources.SystemSwitchFileNotAccessible);
            }
            // Stays empty if the file cannot be loaded or no element has that name.
            return switchValue;
        }

        public static bool SetSystemSwitchValue(string switchName, string switchValue)
        {
            bool switchUpdated = false;
            try
            {
                var xDoc = new XmlDocument();
                xDoc.Load(path);
                XmlNodeList switchList = xDoc.GetElementsByTagName(switchName);
                XmlElement newElem = xDoc.CreateElement(switchName);
                newElem.InnerText = switchValue;
                // Replaces the first match with a new element that carries only the text, so any
                // attributes or child elements of the old element are dropped.
                switchList[0].ParentNode.ReplaceChild(newElem, switchList[0]);
                xDoc.Save(path);
                switchUpdated = true;
            }
            catch (Exception ex)
            {
                var excHandler = new Common.ExceptionHandler();
                excHandler.HandleException(ex, Common.StringResources.SystemSwitchFileNotAccessible);
            }
            // True only after the file has been saved.
            return switchUpdated;
        }
    }
}
