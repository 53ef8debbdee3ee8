/*
 * Code-behind for a WPF control whose per-module signal grids report two events: a selection
 * change passes the grid's selected rows to that grid's module command and then selects the module
 * in moduleView, and a context menu request is cancelled when the selected row's menu is hidden or
 * collapsed.
 */
using System.Windows.Controls;
using Zaldato.SignalConfigurationsControl.ViewModels;

namespace Zaldato.SignalConfigurationsControl
{
    /// <summary>
    /// Interaction logic for SignalConfigUI.xaml
    /// </summary>
    public partial class SignalConfigUI : UserControl
    {
        public SignalConfigUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the selected signals of a per-module signal grid to its module and selects that module, so the
        /// configuration dialog shows the module's current signal.
        /// </summary>
        private void signalViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            // Each grid's DataContext must be a GridModule, or this cast throws.
            GridModule gridModule = (GridModule)dataGrid.DataContext;
            gridModule.SignalSelectionChangedCommand.Execute(dataGrid.SelectedItems);
            // Selecting the module after the command runs means it already holds the new signals
            // when selected.
            moduleView.SelectedItem = gridModule;
        }

        private void signalViewContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (null != dataGrid)
            {
                // The selected row is checked, not the row under the pointer; with no selection
                // this is -1 and the lookup yields null.
                int rowIndex = dataGrid.SelectedIndex;
                DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
                if (null != dataGridRow)
                {
                    ContextMenu contextMenu = dataGridRow.ContextMenu;
                    if (null != contextMenu)
                    {
                        if ((contextMenu.Visibility == System.Windows.Visibility.Hidden) || (contextMenu.Visibility == System.Windows.Visibility.Collapsed))
                        {
                            contextMenu.IsOpen = false;
                            // Handling the event cancels the opening, so a hidden menu never
                            // appears.
                            e.Handled = true;
                        }
                    }
                }
            }
        }
    }
}
