namespace AlveRio
{
    using System.Windows;
    /// <summary>
    /// The main window: page buttons over the current page of its NavigationVM.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
