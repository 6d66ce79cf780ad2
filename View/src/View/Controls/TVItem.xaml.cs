/*
 * Code-behind for a user control that only loads its XAML content when it is constructed.
 */
using System.Windows.Controls;

namespace ObviVex.View.Controls
{
    public partial class TVItem : UserControl
    {
        public TVItem()
        {
            InitializeComponent();
        }
    }
}
