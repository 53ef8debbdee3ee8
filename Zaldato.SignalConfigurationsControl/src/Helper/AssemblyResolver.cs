using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Helper
{
    /// <summary>
    /// Loads assemblies from given files and answers the application domain's AssemblyResolve with them, so a
    /// control started by a host from another folder finds the assemblies beside it.
    /// </summary>
    public class AssemblyResolver
    {
        private readonly Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        public AssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        /// Loads the assembly of the file and remembers it by full and by simple name. A file that is no
        /// loadable assembly, such as a native dll, is passed over.
        /// </summary>
        public void LoadAssemblyFrom(string path)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(path);
                assemblies[assembly.FullName] = assembly;
                assemblies[assembly.GetName().Name] = assembly;
            }
            catch (BadImageFormatException)
            {
            }
            catch (FileLoadException)
            {
            }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly;
            if (assemblies.TryGetValue(args.Name, out assembly) || assemblies.TryGetValue(new AssemblyName(args.Name).Name, out assembly))
            {
                return assembly;
            }
            return null;
        }
    }
}
