namespace AlveRio.View
{
    using System.Windows.Controls;
    /// <summary>
    /// The page of a PedalsVM, which is its DataContext.
    /// </summary>
    public partial class PedalsView : UserControl
    {
        public PedalsView()
        {
            InitializeComponent();
        }
    }
}
