using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI.Interface;
using Zaldato.TopologyEditor.UI.Properties;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zaldato.TopologyEditor.UI
{
  public partial class TopologyEditorControl : UserControl
  {
    /// <summary>
    /// The collapse state is tracked only through the button's Content string. "&gt;" means the
    /// panel is shown and "&lt;" means it is collapsed.
    /// </summary>
    private const string constShow = ">";
    private const string constCollapse = "<";

    // One resolver for all instances, so opening the editor again neither stacks handlers nor keeps
    // old controls alive.
    private static ResolveEventHandler toolkitResolve;
    // The window that holds the control's key bindings while it is loaded.
    private Window bindingWindow;

    public static DependencyProperty ModelProperty =
    DependencyProperty.Register("Model", typeof(Zaldato.TopologyEditor.UI.ViewModels.TopologyEditorViewModel),
      typeof(TopologyEditorControl),
      null);


    public Zaldato.TopologyEditor.UI.ViewModels.TopologyEditorViewModel Model
    {
      get { return (Zaldato.TopologyEditor.UI.ViewModels.TopologyEditorViewModel)this.GetValue(ModelProperty); }
      set
      {
        this.SetValue(ModelProperty, value);

        // Both commands are rebuilt on every Model assignment. Model must be non-null here,
        // because CanExecute is bound to this model's DeleteElementCommand at the time of the
        // assignment.
        DeleteCommand = new DelegateCommand<Interface.ISelectable>(
            new Action<Interface.ISelectable>((x) =>
            {
              EnumMessageBoxResult result = EnumMessageBoxResult.Cancel;

              // Connections are deleted at once. Only other selectables, such as devices, trigger
              // the Yes/No/Cancel prompt.
              if (x is IConnection)
              {
                // Es wird kein MessageBox für die Verbindungen angezeigt.
                result = EnumMessageBoxResult.Yes;
              }
              else
              {
                result = Model.Topology.MessageBoxShow(Properties.Resources.AskRemoveDeviceMessage, Properties.Resources.AskRemoveDeviceTitel, EnumMessageBoxButton.YesNoCancel, EnumMessageBoxImage.Question);
              }

              switch (result)
              {
                case EnumMessageBoxResult.Yes:
                  {
                    // MessageBox positive Antwort.

                    Model.DeleteElementCommand.Execute(x);
                    break;
                  }
                case EnumMessageBoxResult.Cancel:
                  {
                    break;
                  }
                case EnumMessageBoxResult.No:
                  {
                    // MessageBox negative Antwort.
                    break;

                  }
                // Any result other than Yes, including closing the box, leaves the element in
                // place.
                default:
                  // Es wurde auf dem Kreuz zum Schließen der MaseageBox geklickt.
                  break;
              }
            }
            ), new Func<Interface.ISelectable, bool>(Model.DeleteElementCommand.CanExecute)
            );

        HelpCommand = new DelegateCommand<Interface.ISelectable>(
            new Action<Interface.ISelectable>((x) =>
            {
              Model.Topology.CallHelp();

            }), (x) => { return true; });
      }
    }

    public static DependencyProperty DeleteProperty =
    DependencyProperty.Register("DeleteCommand", typeof(ICommand),
      typeof(TopologyEditorControl),
      null);


    public ICommand DeleteCommand
    {
      // The getter casts to DelegateCommand<ISelectable>, so only values of that type can be read
      // back.
      get { return (DelegateCommand<Zaldato.TopologyEditor.UI.Interface.ISelectable>)this.GetValue(DeleteProperty); }
      set { this.SetValue(DeleteProperty, value); }
    }

    public static DependencyProperty HelpProperty =
    DependencyProperty.Register("HelpCommand", typeof(ICommand),
      typeof(TopologyEditorControl),
      null);

    public ICommand HelpCommand
    {
      get { return (DelegateCommand<Zaldato.TopologyEditor.UI.Interface.ISelectable>)this.GetValue(HelpProperty); }
      set { this.SetValue(HelpProperty, value); }
    }

    public TopologyEditorControl()
    {
      // Damit die Version der WPFToolkit passt.
      AppDomain.CurrentDomain.AssemblyResolve -= toolkitResolve;
      toolkitResolve = (sender, args) =>
      {
        // Only this exact assembly identity is redirected. Any other name returns null, so the
        // other resolvers and the default probing still get their turn.
        if (args.Name == "Xceed.Wpf.Toolkit, Version=2.4.0.0, Culture=neutral, PublicKeyToken=3e4669d2f30244f4")
        {
          Assembly asm = typeof(TopologyEditorControl).Assembly;
          // The toolkit DLL is loaded from the folder of this control's own assembly, not from the
          // application's base directory.
          var pathName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(asm.Location), "Xceed.Wpf.Toolkit.dll");
          return Assembly.LoadFile(pathName);
        }
        return null;
      };
      AppDomain.CurrentDomain.AssemblyResolve += toolkitResolve;

      InitializeComponent();

      this.Loaded += new RoutedEventHandler(UserControl_Loaded);
      TopologyScrollViewer.PreviewDragOver += new DragEventHandler(ScrollViewer_PreviewDragOver);
      GridSplitter.DragDelta += new DragDeltaEventHandler(GridSplitter_DragDelta);
      CollapseButton.Click += new RoutedEventHandler(CollapseButton_Click);
      this.Unloaded += new RoutedEventHandler(UserControl_Unloaded);
    }

    /// <summary>
    /// Auf DragOver den ScrollViewer verschieben.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ScrollViewer_PreviewDragOver(object sender, DragEventArgs e)
    {
      ScrollViewer sv = sender as ScrollViewer;
      if (sv == null)
      {
        return;
      }

      Point scrollMousePos = e.GetPosition(sv);
      ScrollChange(sv, scrollMousePos);
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      Window window = Window.GetWindow(this);
      if (window != null && window.InputBindings != null)
      {
        // The control's key bindings are copied onto the hosting window so shortcuts work while
        // focus is elsewhere in the window. Each Loaded event adds them again; Unloaded removes them.
        bindingWindow = window;
        foreach (InputBinding binding in InputBindings)
        {
          if (binding != null)
          {
            window.InputBindings.Add(binding);
          }
        }
      }
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      if (bindingWindow != null)
      {
        foreach (InputBinding binding in InputBindings)
        {
          bindingWindow.InputBindings.Remove(binding);
        }
        bindingWindow = null;
      }

      if (Model != null && Model.Topology != null)
      {
        // Unloading clears the topology source, so reloading the control starts without the
        // previous source.
        Model.Topology.TopologySourceClear();
      }
    }

    #region Drag And Drop

    private void HandleDrop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(typeof(string)))
      {
        string dataString = e.Data.GetData(typeof(string)) as string;
        // A device is created only for string payloads that CanCreateDevice accepts. The drop is
        // marked handled either way.
        if (Model.Topology.topologyEditorInvoke.CanCreateDevice(dataString))
        {
          Model.Topology.topologyEditorInvoke.CreateDevice(dataString);
        }
      }
      // Every drop, a device moved by its row or a new one placed, ends a layout change.
      Model.Topology.SaveUIParameters();
      e.Handled = true;
    }

    private void HandleDragOver(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(typeof(string)))
      {
        string dataString = e.Data.GetData(typeof(string)) as string;
        // The effect is forced to None only for rejected strings. Accepted or non-string data keep
        // the default drag effect.
        if (!Model.Topology.topologyEditorInvoke.CanCreateDevice(dataString))
        {
          e.Effects = DragDropEffects.None;
          e.Handled = true;
        }
      }
    }

    #endregion
    void PropertyGrid_PropertyValueChanged(object sender, Xceed.Wpf.Toolkit.PropertyGrid.PropertyValueChangedEventArgs e)
    {
    }

    #region "ScrollViewer"

    /// <summary>
    /// Abhängig von der Position der Maus wird der ScrollViewer horizontal und vertikal
    /// nach links, rechts, oben oder unten verschoben.
    /// </summary>
    /// <param name="target">Der ScrollViewer</param>
    /// <param name="point">Die Position der Maus</param>
    private void ScrollChange(ScrollViewer target, Point point)
    {
      // Mindestweg (nach oben, unten, links, rechts) des Mauszeigers, ab dem der ScrollViewer beginnt, nachzuziehen. 
      double stepDown = 10;
      double stepTop = 10;
      double stepLeft = 10;
      double stepRight = 10;

      // wenn der Mauszeiger außerhalfb des ScrollViewers ist, nichts tun.
      if (point.X > target.ViewportWidth)
      {
        return;
      }

      if (point.Y > target.ViewportHeight)
      {
        return;
      }

      // Abstand der Maus zum rechten Rand
      double dxr = target.ViewportWidth - point.X;
      // aktueller horizontaler Offset der ScrollView
      double offsetX = target.HorizontalOffset;
      // Befindet sich die Maus innerhalb des ScrollViewers?
      if (point.X < stepLeft)
      {
        // Maus befindet sich links vom ScrollViewer
        // Nachziehen nach links
        target.ScrollToHorizontalOffset(offsetX - stepDown);
      }
      else if (dxr < stepRight)
      {
        // Maus befindet sich rechts vom ScrolLViewer
        // Nachziehen nach rechts
        target.ScrollToHorizontalOffset(offsetX + stepRight);
      }

      // Abstand der Maus zum unteren Rand
      double dyb = target.ViewportHeight - point.Y;
      // aktueller vertikaler Offset
      double offsetY = target.VerticalOffset;
      // The vertical axis is checked separately, so near a corner both offsets change in the same
      // event.
      if (point.Y < stepTop)
      {
        // Maus befindet sich oberhalb vom ScrollViewer
        // Nachziehen nach oben
        target.ScrollToVerticalOffset(offsetY - stepTop);

      }
      else if (dyb < stepDown)
      {
        // Maus befindet sich unterhalb vom ScrolLViewer
        // Nachziehen nach unten
        target.ScrollToVerticalOffset(offsetY + stepDown);
      }
    }

    /// <summary>
    /// Öffnet und verbirgt die Property-Window
    /// </summary>
    /// <param name="sender">der angeklickte Senden-Schaltfläche</param>
    /// <param name="e"></param>
    private void CollapseButton_Click(object sender, RoutedEventArgs e)
    {
      Button button = sender as Button;
      Grid grid = button.Parent as Grid;
      // Aktuelle Column des TopologyEditor Control
      int currentCol = Grid.GetColumn(this);
      // The properties column is taken as two columns after the control's own column. Without that
      // column, nothing changes.
      if (currentCol + 2 >= grid.ColumnDefinitions.Count)
      {
        // Die Letzteren Column ist nicht vorhanden.
        return;
      }
      // die Column des Eigenschaftsfensters bestimmen
      ColumnDefinition propertiesCol = grid.ColumnDefinitions[currentCol + 2];
      if (button != null)
      {
        // Collapsing sets the column width to 0 and flips the button to "<".
        if (button.Content.ToString() == constShow)
        {
          // collapsed
          //fenstergröße = 0 
          propertiesCol.Width = new GridLength(0);
          // Schaltfläche wechsel auf Anzeigemodus für das Eigenschaftsfenster
          button.Content = constCollapse;
        }
        else
        {
          // expand
          //fenstergröße =  Breite des PropertyGrid
          double width = TopologyPropertyGrid.ActualWidth;
          propertiesCol.Width = new GridLength(width);
          // Schaltfläche wechsel auf Verbergemodus für das Eigenschaftsfenster
          button.Content = constShow;
        }
      }
    }

    /// <summary>
    /// wenn der Nutzer den Maßstab ändert
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GridSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
    {
      GridSplitter splitter = sender as GridSplitter;
      Grid grid = splitter.Parent as Grid;
      // Aktuelle Column des TopologyEditor Control
      int currentCol = Grid.GetColumn(this);
      if (currentCol + 2 >= grid.ColumnDefinitions.Count)
      {
        return;
      }
      // die Column des Eigenschaftsfensters bestimmen
      ColumnDefinition propertiesCol = grid.ColumnDefinitions[currentCol + 2];
      // Dragging the splitter can hide or reveal the panel, so the button text is resynchronised
      // with the column's actual width. A width of 0 means collapsed and any positive width means
      // shown.
      if (propertiesCol.ActualWidth == 0 && CollapseButton.Content.ToString() == constShow)
      {
        // wenn das Fenster verbirgt ist
        // Content von dem Button CollapseButton in "<" umändern
        CollapseButton.Content = constCollapse;
      }
      else if ((propertiesCol.ActualWidth > 0) && (CollapseButton.Content.ToString() == constCollapse))
      {
        // wenn das Fenster ausgebreitet ist
        // Content von dem Button CollapseButton in ">" umändern
        CollapseButton.Content = constShow;

      }
    }
    #endregion "ScrollViewer"
  }
}
