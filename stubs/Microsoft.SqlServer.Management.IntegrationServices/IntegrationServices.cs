// Stand-in for the SSIS catalog API (Microsoft.SqlServer.Management.IntegrationServices), as 002's
// SsisPackage and SsisProjectDeployment use it. No SQL Server (SSISDB) runs here, so the catalog
// is a folder tree: <SsisCatalogFolder>/<server>/<catalog>/<folder>/<project>.ispac, where the root
// is the appSetting SsisCatalogFolder (else <temp>/ssis-catalog) and the server is the one the
// connection names. A catalog exists when its folder does (made when the catalog is set up); a
// deployed project is the .ispac (a zip) as given, and its packages are the .dtsx entries in it.
// The connection is not opened. Names are matched without regard to case, as SQL Server does.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Microsoft.SqlServer.Management.IntegrationServices
{
    public class IntegrationServices
    {
        public IntegrationServices(SqlConnection sqlConnection)
        {
            if (sqlConnection == null)
            {
                throw new ArgumentNullException(nameof(sqlConnection));
            }

            string root = ConfigurationManager.AppSettings["SsisCatalogFolder"];
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Path.GetTempPath(), "ssis-catalog");
            }

            string server = string.Concat((sqlConnection.DataSource ?? string.Empty).Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ':' || c == ',' ? '_' : c));
            this.Catalogs = new SsisCollection<Catalog>(() => Folders(Path.Combine(root, server)).Select(d => new Catalog(d)));
        }

        public SsisCollection<Catalog> Catalogs { get; }

        internal static IEnumerable<string> Folders(string path)
        {
            return Directory.Exists(path) ? Directory.GetDirectories(path) : Enumerable.Empty<string>();
        }
    }

    /// <summary>The objects of one level, read when used; the name indexer gives null for an unknown name.</summary>
    public class SsisCollection<T> : IEnumerable<T>
        where T : SsisObject
    {
        private readonly Func<IEnumerable<T>> read;

        internal SsisCollection(Func<IEnumerable<T>> read)
        {
            this.read = read;
        }

        public int Count => this.read().Count();

        public T this[string name] => this.read().FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<T> GetEnumerator() => this.read().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public abstract class SsisObject
    {
        internal SsisObject(string path, string name)
        {
            this.Path = path;
            this.Name = name;
        }

        public string Name { get; }

        internal string Path { get; }
    }

    public class Catalog : SsisObject
    {
        internal Catalog(string path)
            : base(path, System.IO.Path.GetFileName(path))
        {
            this.Folders = new SsisCollection<CatalogFolder>(() => IntegrationServices.Folders(path).Select(d => new CatalogFolder(d)));
        }

        public SsisCollection<CatalogFolder> Folders { get; }
    }

    public class CatalogFolder : SsisObject
    {
        private const string ProjectExtension = ".ispac";

        public CatalogFolder(Catalog catalog, string name, string description)
            : this(System.IO.Path.Combine(catalog.Path, name))
        {
        }

        internal CatalogFolder(string path)
            : base(path, System.IO.Path.GetFileName(path))
        {
            this.Projects = new SsisCollection<ProjectInfo>(() => Directory.Exists(path)
                ? Directory.GetFiles(path, "*" + ProjectExtension).Select(f => new ProjectInfo(f))
                : Enumerable.Empty<ProjectInfo>());
        }

        public SsisCollection<ProjectInfo> Projects { get; }

        /// <summary>Nothing to reload: the collections are read from the folder tree when used.</summary>
        public void Refresh()
        {
        }

        public void Create()
        {
            if (Directory.Exists(this.Path))
            {
                throw new InvalidOperationException("The folder '" + this.Name + "' already exists.");
            }

            Directory.CreateDirectory(this.Path);
        }

        /// <summary>Stores the project file; it must be a project archive holding at least one package.</summary>
        public void DeployProject(string projectName, byte[] projectStream)
        {
            using (var archive = new ZipArchive(new MemoryStream(projectStream), ZipArchiveMode.Read))
            {
                if (!archive.Entries.Any(ProjectInfo.IsPackage))
                {
                    throw new InvalidDataException("The project '" + projectName + "' holds no package.");
                }
            }

            File.WriteAllBytes(System.IO.Path.Combine(this.Path, projectName + ProjectExtension), projectStream);
        }
    }

    public class ProjectInfo : SsisObject
    {
        internal ProjectInfo(string path)
            : base(path, System.IO.Path.GetFileNameWithoutExtension(path))
        {
            this.Packages = new SsisCollection<PackageInfo>(this.ReadPackages);
        }

        public SsisCollection<PackageInfo> Packages { get; }

        public void Drop()
        {
            File.Delete(this.Path);
        }

        internal static bool IsPackage(ZipArchiveEntry entry) => entry.FullName.EndsWith(".dtsx", StringComparison.OrdinalIgnoreCase);

        private IEnumerable<PackageInfo> ReadPackages()
        {
            if (!File.Exists(this.Path))
            {
                return Enumerable.Empty<PackageInfo>();
            }

            using (var archive = new ZipArchive(File.OpenRead(this.Path), ZipArchiveMode.Read))
            {
                return archive.Entries.Where(IsPackage).Select(e => new PackageInfo(this.Path, Uri.UnescapeDataString(e.Name))).ToList();
            }
        }
    }

    public class PackageInfo : SsisObject
    {
        internal PackageInfo(string projectPath, string name)
            : base(projectPath, name)
        {
        }
    }
}
