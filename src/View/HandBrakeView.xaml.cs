namespace AlveRio.View
{
    using System.Windows.Controls;
    /// <summary>
    /// The page of a HandBrakeVM, which is its DataContext.
    /// </summary>
    public partial class HandBrakeView : UserControl
    {
        public HandBrakeView()
        {
            InitializeComponent();
        }
    }
}
