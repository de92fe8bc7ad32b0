using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a test in a fresh load of the game's assemblies, so each starts as a new run of the program
    /// does, with none of another run's static state.
    /// </summary>
    public static class Fresh
    {
        private static readonly string[] own = { "Stubs", "Sudoku", "Host", "Tests" };

        /// <summary>
        /// Called first in a test: outside a fresh load it runs the calling test in one and answers
        /// true; inside, it answers false and the test goes on.
        /// </summary>
        public static bool Start(object test, [CallerMemberName] string method = null)
        {
            if (AssemblyLoadContext.GetLoadContext(test.GetType().Assembly) != AssemblyLoadContext.Default)
            {
                return false;
            }
            Call(test.GetType(), method);
            return true;
        }

        /// <summary>
        /// Calls a method of a test class in a fresh load; arguments and answer cross as strings.
        /// </summary>
        public static object Call(Type type, string method, params object[] args)
        {
            var context = new Context();
            try
            {
                var fresh = context.LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
                var info = fresh.GetMethod(method);
                return info.Invoke(info.IsStatic ? null : Activator.CreateInstance(fresh), args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                context.Unload();
            }
        }

        private class Context : AssemblyLoadContext
        {
            public Context() : base(true)
            {
            }

            protected override Assembly Load(AssemblyName name) =>
                own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }
}
