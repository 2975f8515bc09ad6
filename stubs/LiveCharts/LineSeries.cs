// Stand-in for the LiveCharts.Wpf package, which the package registry does not serve: only the
// chart and the line series that the pages draw each curve with.
namespace LiveCharts.Wpf
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    /// <summary>
    /// Draws its Values as a line, evenly spaced from left to right and scaled to the largest
    /// value. Values may change on another thread, so it redraws through its Dispatcher.
    /// </summary>
    public class LineSeries : FrameworkElement
    {
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(
            "Values", typeof(IList), typeof(LineSeries), new PropertyMetadata(null, ValuesChanged));

        public IList Values
        {
            get { return (IList)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        private static void ValuesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LineSeries series = (LineSeries)sender;
            if (e.OldValue is INotifyCollectionChanged oldValues) oldValues.CollectionChanged -= series.Redraw;
            if (e.NewValue is INotifyCollectionChanged newValues) newValues.CollectionChanged += series.Redraw;
            series.InvalidateVisual();
        }

        private void Redraw(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double[] values = Values == null ? new double[0] : Values.Cast<object>().Select(Convert.ToDouble).ToArray();
            if (values.Length < 2) return;
            double top = Math.Max(1, values.Max());
            StreamGeometry line = new StreamGeometry();
            using (StreamGeometryContext context = line.Open())
            {
                for (int i = 0; i < values.Length; i++)
                {
                    Point point = new Point(ActualWidth * i / (values.Length - 1), ActualHeight * (1 - values[i] / top));
                    if (i == 0) context.BeginFigure(point, false, false);
                    else context.LineTo(point, true, true);
                }
            }
            drawingContext.DrawGeometry(null, new Pen(Brushes.SteelBlue, 2), line);
        }
    }
}
