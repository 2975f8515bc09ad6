// Stand-in for the LiveCharts package, which the package registry does not serve: only the
// ChartValues that the view models fill.
namespace LiveCharts
{
    using System.Collections.ObjectModel;
    /// <summary>
    /// The values of one series; a chart that shows them redraws when one changes.
    /// </summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}
