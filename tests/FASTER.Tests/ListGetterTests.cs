using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Every public static parameterless list getter (GetXxxList(), GetInfoList(),
    /// GetNameValueList(), ...) of FASTER.Application, FASTER.BusinessInfo and FASTER.Business runs
    /// on the loaded database, signed in as the program signs in. A getter that throws is
    /// reported with its message: a procedure missing from db/, a column its reader reads that the
    /// procedure does not give, a fetch in a form that no method of the class takes.
    /// </summary>
    [Collection("Database")]
    public class ListGetterTests
    {
        public ListGetterTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static IEnumerable<MethodInfo> Getters()
        {
            var assemblies = new[]
            {
                typeof(FASTER.Application.Security.User).Assembly,
                typeof(FASTER.BusinessInfo.Asset.AssetInfo).Assembly,
                typeof(FASTER.Business.Asset.Asset).Assembly
            };
            return from assembly in assemblies
                   from type in assembly.GetTypes()
                   where type.IsPublic && !type.ContainsGenericParameters
                   from method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                   where method.Name.StartsWith("Get") && method.Name.EndsWith("List") && method.GetParameters().Length == 0
                         && !method.IsGenericMethodDefinition && typeof(IEnumerable).IsAssignableFrom(method.ReturnType)
                   orderby type.FullName, method.Name
                   select method;
        }

        [Fact]
        public void EveryParameterlessListGetterRuns()
        {
            var failures = new List<string>();
            int ran = 0;
            foreach (MethodInfo getter in Getters())
            {
                string name = getter.DeclaringType.FullName + "." + getter.Name;
                try
                {
                    getter.Invoke(null, null);
                    ran++;
                }
                catch (TargetInvocationException ex)
                {
                    Exception inner = ex.InnerException.GetBaseException();
                    failures.Add(name + ": " + inner.GetType().Name + ": " + inner.Message.Split('\n')[0]);
                }
            }
            Assert.True(failures.Count == 0, ran + " ran, " + failures.Count + " failed:\n" + string.Join("\n", failures));
        }
    }
}
