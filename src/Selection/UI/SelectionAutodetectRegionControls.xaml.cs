/*
 * Code-behind for a XAML user control. Its constructor only loads the markup through
 * InitializeComponent and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using Selection.UI;
using WPFCommonControls;
using WPFCommonViewModel.ViewModel;


namespace Selection.UI
{
    /// <summary>
    /// Interaction logic for SelectionAutodetectRegionControls.xaml
    /// </summary>
    public partial class SelectionAutodetectRegionControls : UserControl
    {
        public SelectionAutodetectRegionControls()
        {
            InitializeComponent();
        }
    }
}
