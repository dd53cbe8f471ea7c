// Заглушка (stand-in) рендерера OxyPlot.Wpf: пакет OxyPlot.Wpf не раздаётся здесь.
// Хранит только модель графика (Model), которую читает и задаёт MainWindow; ничего не рисует.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : Control
    {
        /// <summary>
        /// This is a plain property. OxyPlot's PlotView makes Model a dependency property that can
        /// be bound.
        /// </summary>
        public PlotModel Model { get; set; }
    }
}
