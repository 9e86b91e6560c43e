using System.Windows;
using System.Windows.Controls;

namespace JalbeTro;

/// <summary>
/// Logica di interazione per TableGrid.xaml
/// </summary>
public partial class TableGrid : Table
{
    /// <summary>
    /// Only loads the XAML; everything else comes from Table.
    /// </summary>
    public TableGrid()
    {
        InitializeComponent();
    }
}
