using System;
using System.Reflection;

namespace Zaldato.TopologyEditor.Manager
{
  internal class AssemblyInfo
  {
    public Assembly Assembly { get; set; }
    public AssemblyName AssemblyName { get; set; }
    public Uri AssemblyUri { get; set; }
  }
}
