// Stand-in for System.AddIn (System.AddIn.Hosting.AddInStore/AddInToken and the
// System.AddIn.AddInAttribute), which Mono does not have. No pipeline segments or adapters: an
// add-in is a public class carrying [AddIn] that derives from (or implements) the host view
// itself, in an assembly under <pipeline root>/AddIns (its own subfolder or directly there).
// Activation creates it in the host's AppDomain. Windows '\' in paths is read as the separator.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace System.AddIn
{
    /// <summary>Marks a class as an add-in and names it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }
}

namespace System.AddIn.Hosting
{
    /// <summary>Thrown when the pipeline root or its AddIns folder does not exist.</summary>
    [Serializable]
    public class AddInSegmentDirectoryNotFoundException : Exception
    {
        public AddInSegmentDirectoryNotFoundException(string message)
            : base(message)
        {
        }
    }

    public static class AddInStore
    {
        private const string AddInsFolderName = "AddIns";
        private static readonly object SyncRoot = new object();
        private static readonly Dictionary<string, List<Type>> Found = new Dictionary<string, List<Type>>(StringComparer.Ordinal);

        /// <summary>Reads the add-ins under the pipeline root's AddIns folder; returns the warnings.</summary>
        public static string[] Update(string pipelineRootFolderPath)
        {
            string root = Normalize(pipelineRootFolderPath);
            if (!Directory.Exists(root))
            {
                throw new AddInSegmentDirectoryNotFoundException("The pipeline root folder does not exist: " + root);
            }

            return RebuildAddIns(Path.Combine(root, AddInsFolderName));
        }

        /// <summary>Reads the add-ins of the folder again; returns the warnings.</summary>
        public static string[] RebuildAddIns(string addInsFolderPath)
        {
            string folder = Normalize(addInsFolderPath);
            if (!Directory.Exists(folder))
            {
                throw new AddInSegmentDirectoryNotFoundException("The add-in folder does not exist: " + folder);
            }

            var warnings = new List<string>();
            var types = new List<Type>();
            foreach (string file in Directory.GetFiles(folder, "*.dll", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    Assembly assembly = Load(file);
                    types.AddRange(GetTypes(assembly, file, warnings).Where(t => t.IsPublic && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(AddInAttribute), false)));
                }
                catch (Exception ex) when (ex is BadImageFormatException || ex is FileLoadException || ex is FileNotFoundException)
                {
                    warnings.Add(file + ": " + ex.Message);
                }
            }

            lock (SyncRoot)
            {
                Found[Path.GetFullPath(folder)] = types;
            }

            return warnings.ToArray();
        }

        /// <summary>The add-ins under the pipeline root that the host view can hold.</summary>
        public static Collection<AddInToken> FindAddIns(Type hostViewOfAddIn, string pipelineRootFolderPath)
        {
            string folder = Path.GetFullPath(Path.Combine(Normalize(pipelineRootFolderPath), AddInsFolderName));
            List<Type> types;
            lock (SyncRoot)
            {
                Found.TryGetValue(folder, out types);
            }

            if (types == null)
            {
                RebuildAddIns(folder);
                lock (SyncRoot)
                {
                    types = Found[folder];
                }
            }

            var tokens = new Collection<AddInToken>();
            foreach (Type type in types.Where(hostViewOfAddIn.IsAssignableFrom))
            {
                tokens.Add(new AddInToken(type, (AddInAttribute)type.GetCustomAttributes(typeof(AddInAttribute), false)[0]));
            }

            return tokens;
        }

        private static string Normalize(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>An assembly the host already has (e.g. the host view's) is used, not loaded twice.</summary>
        private static Assembly Load(string file)
        {
            string fullName = AssemblyName.GetAssemblyName(file).FullName;
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == fullName) ?? Assembly.LoadFrom(file);
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly, string file, List<string> warnings)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                warnings.AddRange(ex.LoaderExceptions.Where(e => e != null).Select(e => file + ": " + e.Message));
                return ex.Types.Where(t => t != null);
            }
        }
    }

    /// <summary>One add-in found by <see cref="AddInStore.FindAddIns"/>.</summary>
    public sealed class AddInToken
    {
        private readonly Type addInType;

        internal AddInToken(Type addInType, AddInAttribute attribute)
        {
            this.addInType = addInType;
            this.Name = attribute.Name;
        }

        public string Name { get; }

        /// <summary>The add-in class's full name.</summary>
        public string AddInFullName => this.addInType.FullName;

        /// <summary>Creates the add-in in the host's own AppDomain.</summary>
        public T Activate<T>(AppDomain target)
        {
            if (target != AppDomain.CurrentDomain)
            {
                throw new NotSupportedException("Add-ins are activated in the host's AppDomain only.");
            }

            return (T)Activator.CreateInstance(this.addInType);
        }
    }
}
