/*
 * Defines the shared properties of a scheduled date cycle for CSLA business objects: an ID, a
 * cycle length, an optional previous due date and a required next due date. Derived types supply
 * their own keys and data access, and pass themselves as T so the static registrations bind to the
 * concrete type. Dates are kept in UTC form inside the field manager and converted on the way in
 * and out by the public accessors.
 */
using System;
using System.Web;
using System.Transactions;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Equivalence;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FASTER.Business.Asset
{
	[Serializable()]
	public abstract class DateCycle<T> : DeadlockRetryBusinessBase<T> where T : DateCycle<T>
	{
        /// <summary>
        /// Assigning this static in the constructor and after deserialization touches the type, so
        /// its static property registrations run before any property is read.
        /// </summary>
        private static int _forceInit;

        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        protected DateCycle()
        {
            _forceInit = 0;
        }

        
        
		#region Column Definition

		/// <summary>
		/// Registered against typeof(T) rather than DateCycle&lt;T&gt;, so each derived class gets
		/// its own registration of these four properties.
		/// </summary>
		public static readonly PropertyInfo<Int32> DateCycleIDProperty = RegisterProperty<Int32>(typeof(T), new PropertyInfo<Int32>("DateCycleID", "DateCycle ID"));	
		public static readonly PropertyInfo<Int32> CycleLengthProperty = RegisterProperty<Int32>(typeof(T), new PropertyInfo<Int32>("CycleLength", "Cycle Length"));	
		public static readonly PropertyInfo<DateTime?> PreviousDueProperty = RegisterProperty<DateTime?>(typeof(T), new PropertyInfo<DateTime?>("PreviousDue", "Previous Due"));	
		public static readonly PropertyInfo<DateTime> NextDueProperty = RegisterProperty<DateTime>(typeof(T), new PropertyInfo<DateTime>("NextDue", "Next Due"));	
		#endregion

		#region Public Properties
		public int DateCycleID
		{
			get { return GetProperty(DateCycleIDProperty); }
			set { SetProperty(DateCycleIDProperty, value); }
		}
	
		public int CycleLength
		{
			get { return GetProperty(CycleLengthProperty); }
			set { SetProperty(CycleLengthProperty, value); }
		}
	
		public DateTime? PreviousDue
		{
			// Reads the stored UTC-form value and converts it with ToLocalTime, while the setter
			// stores value.ToUtc(), so reads and writes round-trip through the conversion.
			get { return GetProperty(PreviousDueProperty).ToLocalTime(); }
			set { SetProperty(PreviousDueProperty, value.ToUtc()); }
		}
	
		public DateTime NextDue
		{
			get { return GetProperty(NextDueProperty).ToLocalTime(); }
			set { SetProperty(NextDueProperty, value.ToUtc()); }
		}

        /// <summary>
        /// Reads and writes the same NextDue field with no conversion, for callers that already
        /// hold the stored form.
        /// </summary>
        public DateTime DbNextDue
        {
            get { return GetProperty(NextDueProperty); }
            set { SetProperty(NextDueProperty, value); }
        }
		#endregion
	}
}
