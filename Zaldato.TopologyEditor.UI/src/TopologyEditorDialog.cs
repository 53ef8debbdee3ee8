using System;
using System.Reflection;
using System.Windows;
using Zaldato.TopologyEditor.UI.ViewModels;

namespace Zaldato.TopologyEditor.UI
{
	public partial class TopologyEditorDialog : Window
	{
		public TopologyEditorDialog( TopologyEditorViewModel model)
		{
			// Registered before InitializeComponent so the markup's toolkit reference resolves
			// from this assembly's folder. Other names return null and fall through. Closing the
			// dialog removes the handler again.
			ResolveEventHandler toolkitResolve = (sender, args) =>
			{
				if (args.Name == "Xceed.Wpf.Toolkit, Version=2.4.0.0, Culture=neutral, PublicKeyToken=3e4669d2f30244f4")
				{
					var executingAssembly = GetType().Assembly;
					var filePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(executingAssembly.Location), "Xceed.Wpf.Toolkit.dll");
					return Assembly.LoadFile(filePath);
				}
				return null;
			};
			AppDomain.CurrentDomain.AssemblyResolve += toolkitResolve;
			Closed += delegate { AppDomain.CurrentDomain.AssemblyResolve -= toolkitResolve; };
			DataContext = model;
            InitializeComponent();
        }
    }

}
