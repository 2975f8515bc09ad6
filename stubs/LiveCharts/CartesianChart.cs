// Stand-in for the LiveCharts.Wpf package, which the package registry does not serve: only the
// chart and the line series that the pages draw each curve with.
namespace LiveCharts.Wpf
{
    using System.Windows.Controls;
    /// <summary>
    /// A chart whose Series are drawn over each other across its whole area.
    /// </summary>
    public class CartesianChart : Grid
    {
        public UIElementCollection Series
        {
            get { return Children; }
        }
    }
}
