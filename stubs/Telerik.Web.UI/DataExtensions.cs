// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.Data.Extensions): the project imports the
// namespace only and calls nothing in it, so it holds a single helper the grid's filtering uses.
using System;
using System.Web.UI;

namespace Telerik.Web.Data.Extensions
{
    /// <summary>Reads a named field from a data item (DataRowView, data record or object).</summary>
    public static class DataItemExtensions
    {
        public static object GetFieldValue(this object dataItem, string fieldName)
        {
            if (dataItem == null || string.IsNullOrEmpty(fieldName))
                return null;
            object value = DataBinder.GetPropertyValue(dataItem, fieldName);
            return value == DBNull.Value ? null : value;
        }
    }
}
