using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zaldato.TopologyEditor.Manager
{
  /// <summary>
  /// Loads assemblies from given files and answers the application domain's AssemblyResolve
  /// with them by name and culture, so the satellite assemblies beside the editor are found
  /// when a frame from another folder hosts it.
  /// </summary>
  internal class AssemblyResolver
  {
    private readonly List<AssemblyInfo> assemblies = new List<AssemblyInfo>();

    public AssemblyResolver()
    {
      AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
    }

    public void LoadAssemblyFrom(string path)
    {
      Assembly assembly = Assembly.LoadFrom(path);
      assemblies.Add(new AssemblyInfo { Assembly = assembly, AssemblyName = assembly.GetName(), AssemblyUri = new Uri(path) });
    }

    private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
      AssemblyName requested = new AssemblyName(args.Name);
      AssemblyInfo found = assemblies.FirstOrDefault(a => a.AssemblyName.Name == requested.Name
        && string.Equals(a.AssemblyName.CultureName, requested.CultureName, StringComparison.OrdinalIgnoreCase));
      return found == null ? null : found.Assembly;
    }
  }
}
