using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Represents Class in Equipment Master
    /// </summary>
    [Serializable]
    public class TLClassInfo : ReadOnlyBase<TLClassInfo>
    {
        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(typeof(TLClassInfo), new PropertyInfo<int>("ClassID", "Class ID"));
        /// <summary>
        /// Registered with explicit names, so the display names such as "Class Description" are
        /// what the UI sees, unlike the lambda-registered properties below.
        /// </summary>
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(TLClassInfo), new PropertyInfo<string>("Class", "Class"));
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(TLClassInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLClassInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(typeof(TLClassInfo), new PropertyInfo<string>("ClassDescEx", "Class With Description"));
        /// <summary>
        /// The vehicle-equivalency code and description may be null when a class has no equivalency
        /// mapping; they are read with the nullable getters.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassCode);
        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassDesc);
        /// <summary>
        /// Vec is never read from the database; Fetch builds it from the equivalency description
        /// and code.
        /// </summary>
        private static readonly PropertyInfo<string> VecProperty = RegisterProperty<string>(c => c.Vec);
        /// <summary>
        /// Nullable because a class with no equivalency row has no obsolete flag to report.
        /// </summary>
        private static readonly PropertyInfo<bool?> VECIsObsoleteProperty = RegisterProperty<bool?>(c => c.VECIsObsolete);
        /// <summary>
        /// Loaded eagerly in Fetch, so every TLClassInfo, including each row of a list, costs one
        /// more database call.
        /// </summary>
        private static readonly PropertyInfo<TLClassExceptionInfoList> ExceptionInfoListProperty = RegisterProperty<TLClassExceptionInfoList>(c => c.ExceptionInfoList);

        //declare properties
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }

        public string Class
        {
            get { return GetProperty(ClassProperty); }
        }

        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
        }

        /// <summary>
        /// Identifier
        /// </summary>
        protected override object GetIdValue()
        {
            // ClassID stays 0 for objects built from a code and description only, so such objects
            // all share the same identity.
            return ClassID;
        }

        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty(VehicleEquivalencyClassCodeProperty); }
        }

        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty(VehicleEquivalencyClassDescProperty); }
        }

        public string Vec
        {
            get { return GetProperty(VecProperty); }
        }

        public bool? VECIsObsolete
        {
            get { return GetProperty(VECIsObsoleteProperty); }
        }

        public TLClassExceptionInfoList ExceptionInfoList
        {
            get { return GetProperty(ExceptionInfoListProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Only to be used by the data portal
        /// </summary>
        private TLClassInfo()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Loads the object from the given DataReader
        /// </summary>
        internal TLClassInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Creates the object from a class code and description
        /// </summary>
        internal TLClassInfo(string classCode, string classDesc)
        {
            // Only Class and ClassDesc are set here; ClassDescEx, Vec and ExceptionInfoList stay
            // at their defaults and are not derived from these values.
            LoadProperty(ClassProperty, classCode);
            LoadProperty(ClassDescProperty, classDesc);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// check security rights to get object 
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException checks in the factories below can never fire
            // while this stays unchanged.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfo"/> object.
        /// </summary>
        /// <param name="classID">The Class ID.</param>
        /// <returns>A reference to the fetched <see cref="TLClassInfo"/> object.</returns>
        public static TLClassInfo GetInfo(int classID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClassInfo"));
            }

            return DataPortal.Fetch<TLClassInfo>(classID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfo"/> object
        /// based on TempClass.
        /// </summary>
        /// <param name="tempClass">The TempClass.</param>
        /// <returns>A reference to the fetched <see cref="TLClassInfo"/> object.</returns>
        public static TLClassInfo GetInfo(string tempClass)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClassInfo"));
            }

            return DataPortal.Fetch<TLClassInfo>(tempClass);
        }        

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfo"/> object
        /// based on class name and isObsolete.
        /// </summary>
        /// <param name="className">The class name.</param>        
        /// <param name="isObsolete">The is obsolete.</param>
        /// <returns>A reference to the fetched <see cref="TLClassInfo"/> object.</returns>
        public static TLClassInfo GetInfo(string className, bool? isObsolete)
        {
            // No CanGetObject check here, unlike the ID and code overloads.
            return DataPortal.Fetch<TLClassInfo>(new Criteria { ClassName = className, IsObsolete = isObsolete });
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfo"/> object
        /// based on class desc.
        /// </summary>
        /// <param name="classDesc">The class desc.</param>
        /// <returns>A reference to the fetched <see cref="TLClassInfo"/> object.</returns>
        public static TLClassInfo GetInfoByDesc(string classDesc)
        {
            // An empty or null description is not sent as a parameter, so the procedure is called
            // with no filter and the first row it returns is loaded.
            return DataPortal.Fetch<TLClassInfo>(new Criteria { ClassDesc = classDesc });
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLClassInfo"/> object
        /// based on class desc and is obsolete.
        /// </summary>
        /// <param name="classDesc">The class desc.</param>
        /// <param name="isObsolete">if set to <c>true</c> [is obsolete].</param>
        /// <returns>A reference to the fetched <see cref="TLClassInfo"/> object.</returns>
        public static TLClassInfo GetInfoByDesc(string classDesc, bool? isObsolete)
        {
            // A null isObsolete leaves the obsolete flag unfiltered; only a true or false value is
            // sent.
            return DataPortal.Fetch<TLClassInfo>(new Criteria { ClassDesc = classDesc, IsObsolete = isObsolete });
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLClassInfo"/> object from the database data portal.
        /// </summary>
        /// <param name="criteria">The Primary Key criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    // Only the first row is used; a missing row falls through to the exception
                    // below.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // The return inside the using blocks skips the throw; the connection
                            // and reader are still disposed.
                            return;
                        }
                    }
                }
            }

            // Reached only when the procedure returns no row for the ID.
            throw new DataPortalException(ExceptionResources.TLClassInfoGet, this);
        }

        /// <summary>
        /// Loads a <see cref="TLClassInfo"/> object from the database data portal
        /// by tempclass
        /// </summary>
        /// <param name="criteria">The Temp Class criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    // Matches on the class code, the same column the criteria overload sends from
                    // ClassName.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Class", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }

            throw new DataPortalException(ExceptionResources.TLClassInfoGet, this);
        }


        /// <summary>
        /// Loads a <see cref="TLClassInfo"/> object from the database data portal
        /// by criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    // Empty strings are treated like null and omitted, so the procedure's own
                    // defaults apply to each unset filter.
                    if (!string.IsNullOrEmpty(criteria.ClassName))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Class", criteria.ClassName));

                    if (!string.IsNullOrEmpty(criteria.ClassDesc))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassDesc", criteria.ClassDesc));

                    if (criteria.IsObsolete != null)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // When several rows match the filters, only the first is loaded and the
                        // rest are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }

            // Reached only when no row matches the filters that were sent.
            throw new DataPortalException(ExceptionResources.TLClassInfoGet, this);
        }
       
        /// <summary>
        /// Loads a <see cref="TLClassInfo"/> object from the given DataReader.
        /// </summary>
        /// <param name="rdr">The DataReader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            {
                // value properties
                this.LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
                this.LoadProperty(ClassProperty, rdr.GetString("Class"));
                this.LoadProperty(ClassDescProperty, rdr.GetString("ClassDesc"));
                this.LoadProperty(VehicleEquivalencyClassCodeProperty, rdr.GetNullableString("VehicleEquivalencyClassCode"));
                this.LoadProperty(VehicleEquivalencyClassDescProperty, rdr.GetNullableString("VehicleEquivalencyClassDesc"));


                // Vec is empty only when both parts are blank; if one part is present the other
                // still shows in the format, e.g. a blank code gives "Light Truck []".
                if (string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassCodeProperty)) &&
                    string.IsNullOrWhiteSpace(ReadProperty(VehicleEquivalencyClassDescProperty)))
                {
                    LoadProperty(VecProperty, string.Empty);
                }
                else
                {
                    // For example, description "Light Truck" and code "LT" give "Light Truck
                    // [LT]".
                    LoadProperty(VecProperty, string.Format("{0} [{1}]", ReadProperty(VehicleEquivalencyClassDescProperty), ReadProperty(VehicleEquivalencyClassCodeProperty)));
                }

                this.LoadProperty(VECIsObsoleteProperty, rdr.GetNullableBoolean("VECIsObsolete"));
                // IsObsolete is read after Vec is built; the order of these loads carries no
                // dependency, as none reads another's value except Vec and ClassDescEx.
                this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
                // Built after Class and ClassDesc are loaded; for example, code "A1" and
                // description "Sedan" give "A1 [Sedan]".
                this.LoadProperty(ClassDescExProperty, string.Format("{0} [{1}]", ReadProperty(ClassProperty), ReadProperty(ClassDescProperty)));
                // Uses ClassID, so it must stay after ClassID is loaded at the top of this method.
                this.LoadProperty(ExceptionInfoListProperty, TLClassExceptionInfoList.GetExceptionInfoList(ClassID));
            }
        }

        #endregion

        /// <summary>
        /// private class for criteria that include class name,
        /// class description and obsolete flag.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<string> ClassNameProperty = RegisterProperty<string>(c => c.ClassName);
            public static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);

            public string ClassName
            {
                // Read and Load bypass authorization and rules, which keeps the criteria a plain
                // value carrier across the data portal.
                get { return ReadProperty(ClassNameProperty); }
                set { LoadProperty(ClassNameProperty, value); }
            }

            public string ClassDesc
            {
                get { return ReadProperty(ClassDescProperty); }
                set { LoadProperty(ClassDescProperty, value); }
            }

            public bool? IsObsolete
            {
                get { return ReadProperty(IsObsoleteProperty); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }

            /// <summary>
            /// A public parameterless constructor is needed by the object initializers in the
            /// factory methods.
            /// </summary>
            public Criteria()
            {
            }
        }
    }
}
