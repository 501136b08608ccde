/*
 * Rebuilds the page's SqlDataSource outside ASP.NET and drives it through its default view. The
 * commands and typed parameters are parsed from the page markup, and the connection string and
 * provider come from the tests' configuration. The one test inserts, selects, updates and deletes
 * a row with a fresh code. Each data-changing call gets a callback that returns true, so an error
 * reaches the test instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// The data source of the asset shop table-lookup page (web/TableLookup/VF_AssetShop.aspx),
    /// built from the page's markup as ASP.NET builds it, lists, inserts, updates and deletes a row
    /// through the configured provider, and refuses a duplicate.
    /// </summary>
    [Collection("Database")]
    public class TableLookupPageTests
    {
        public TableLookupPageTests()
        {
            // Makes relative paths resolve from the tests' output folder.
            TestConfiguration.Use();
        }

        [Fact]
        public void AssetShopDataSourceListsInsertsUpdatesAndDeletes()
        {
            SqlDataSource source = DataSourceOfPage("VF_AssetShop.aspx", "AssetShopDataSource");
            DataSourceView view = ((IDataSource)source).GetView(string.Empty);
            // The trailing digits of the current ticks give a code that differs from run to run.
            string code = "T" + DateTime.Now.Ticks.ToString().Substring(8);

            view.Insert(new OrderedDictionary { { "AssetShop", code }, { "AssetShopDesc", "Test shop" }, { "IsObsolete", "" } }, (n, ex) => { Assert.Null(ex); return true; });
            DataRowView row = Select(view).Single(r => (string)r["AssetShop"] == code);
            Assert.Equal("Test shop", row["AssetShopDesc"]);
            // The key is passed as text, and the typed parameters from the markup convert it.
            var key = new OrderedDictionary { { "AssetShopID", Convert.ToString(row["AssetShopID"]) } };

            Exception duplicate = null;
            view.Insert(new OrderedDictionary { { "AssetShop", code }, { "AssetShopDesc", "Again" }, { "IsObsolete", "" } }, (n, ex) => { duplicate = ex; return true; });
            // If the insert is not refused, duplicate stays null and this line fails the test.
            Assert.Contains("Duplicate", duplicate.Message);

            view.Update(key, new OrderedDictionary { { "AssetShop", code }, { "AssetShopDesc", "Edited shop" }, { "IsObsolete", "True" } }, null, (n, ex) => { Assert.Null(ex); return true; });
            row = Select(view).Single(r => (string)r["AssetShop"] == code);
            Assert.Equal("Edited shop", row["AssetShopDesc"]);
            // "True" sent as text is stored and read back as a boolean.
            Assert.Equal(true, row["IsObsolete"]);

            view.Delete(key, null, (n, ex) => { Assert.Null(ex); return true; });
            Assert.DoesNotContain(Select(view), r => (string)r["AssetShop"] == code);
        }

        private static DataRowView[] Select(DataSourceView view)
        {
            IEnumerable rows = null;
            // SqlDataSourceView calls the callback before Select returns, so rows is already set
            // when it is read below.
            view.Select(DataSourceSelectArguments.Empty, data => rows = data);
            return rows.Cast<DataRowView>().ToArray();
        }

        /// <summary>The page's SqlDataSource: its commands and typed parameters from the markup, the
        /// connection string and provider named there (FasterDB) from the configuration.</summary>
        private static SqlDataSource DataSourceOfPage(string page, string id)
        {
            string markup = File.ReadAllText(Path.Combine(WebFolder(), "TableLookup", page));
            // The lazy groups stop at the first closing quote followed by '>' and at the first end
            // tag. So attrs holds the opening tag's attributes, and body holds the parameter
            // sections.
            Match tag = Regex.Match(markup, "<asp:SqlDataSource ID=\"" + id + "\"(?<attrs>.*?\")>(?<body>.*?)</asp:SqlDataSource>", RegexOptions.Singleline);
            Assert.True(tag.Success);
            // An attribute absent from the tag yields an empty string rather than an error.
            Func<string, string> attr = name => Regex.Match(tag.Groups["attrs"].Value, name + "=\"(?<v>[^\"]*)\"").Groups["v"].Value;
            // Checks that the markup names FasterDB, the same connection the configuration lookup
            // below uses.
            Assert.Equal("<%$ ConnectionStrings:FasterDB %>", attr("ConnectionString"));

            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["FasterDB"];
            var source = new SqlDataSource(settings.ProviderName, settings.ConnectionString, attr("SelectCommand"))
            {
                ID = id,
                InsertCommand = attr("InsertCommand"),
                UpdateCommand = attr("UpdateCommand"),
                DeleteCommand = attr("DeleteCommand")
            };
            AddParameters(tag.Groups["body"].Value, "InsertParameters", source.InsertParameters);
            AddParameters(tag.Groups["body"].Value, "UpdateParameters", source.UpdateParameters);
            AddParameters(tag.Groups["body"].Value, "DeleteParameters", source.DeleteParameters);
            return source;
        }

        private static void AddParameters(string body, string section, ParameterCollection parameters)
        {
            string inner = Regex.Match(body, "<" + section + ">(?<p>.*?)</" + section + ">", RegexOptions.Singleline).Groups["p"].Value;
            // Matches only parameters written with Name before Type. A missing section gives no
            // parameters, and an unknown Type name makes Enum.Parse throw.
            foreach (Match p in Regex.Matches(inner, "<asp:Parameter Name=\"(?<name>[^\"]+)\" Type=\"(?<type>[^\"]+)\""))
            {
                parameters.Add(new Parameter(p.Groups["name"].Value, (TypeCode)Enum.Parse(typeof(TypeCode), p.Groups["type"].Value)));
            }
        }

        private static string WebFolder([CallerFilePath] string sourceFile = "")
        {
            // CallerFilePath supplies this source file's path at compile time, so the web folder
            // is found two levels above the test project's source directory, not the output
            // folder.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "web"));
        }
    }
}
