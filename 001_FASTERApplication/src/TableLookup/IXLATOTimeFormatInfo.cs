/*
 * Read-only item that pairs a numeric time format ID with its format string, built only from a
 * Csla SafeDataReader row. It has no factory of its own. Items come through the internal
 * constructor, which copies the reader's current row through Fetch.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using System.Security.Principal;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;
using Csla.Serialization;
using System.Xml.Serialization;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Summary description for IXLATOTimeFormatInfo.
    /// </summary>
    [Serializable()]
    public class IXLATOTimeFormatInfo : ReadOnlyBase<IXLATOTimeFormatInfo>
    {
        #region Business Methods


        private static readonly PropertyInfo<int> TimeFormatIDProperty = RegisterProperty<int>(a => a.TimeFormatID);
        /// <summary>
        /// XmlIgnore leaves TimeFormatID out when XmlSerializer writes the object, so the XML
        /// output carries only TimeFormat.
        /// </summary>
        [XmlIgnore]
        public int TimeFormatID
        {
            get
            {
                return GetProperty(TimeFormatIDProperty);
            }
        }

        private static readonly PropertyInfo<string> TimeFormatProperty = RegisterProperty<string>(a => a.TimeFormat);
        public string TimeFormat
        {
            get
            {
                return GetProperty(TimeFormatProperty);
            }
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// This constructor is private and empty, so instances come only from the reader
        /// constructor.
        /// </summary>
        private IXLATOTimeFormatInfo(){}

        /// <summary>
        /// Loads a <see cref="IXLATOTimeFormatInfo"/> object with the
        /// current row from a <see cref="IDataReader"/>
        /// </summary>
        /// <param name="dr">The SafeDataReader</param>
        internal IXLATOTimeFormatInfo(SafeDataReader dr)
        {
            this.Fetch(dr);
        }


        /// <summary>
        /// The column names must match faster.IXLATOTimeFormatGet.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            // SafeDataReader returns default values for database nulls, so a null ID loads as 0
            // and a null format loads as an empty string.
            LoadProperty(TimeFormatIDProperty, dr.GetInt32("TimeFormatID"));
            LoadProperty(TimeFormatProperty, dr.GetString("TimeFormat"));
        }
        #endregion
    }
}
