/*
 * Holds the two collections a difference integral curve grid and a statistics grid bind to: one
 * row per year, and name/value statistic rows.
 */
using ReactiveUI;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class DifferenceIntegralCurveDialogContextViewModel : ViewModelBase
    {
        private ObservableCollection<DifferenceIntegralCurveViewModel> _differenceIntegralCurveDataTable = new ObservableCollection<DifferenceIntegralCurveViewModel>();
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged so bindings pick up the new
        /// instance; adding or removing rows is reported by the collection itself.
        /// </summary>
        public ObservableCollection<DifferenceIntegralCurveViewModel> DifferenceIntegralCurveDataTable { get => _differenceIntegralCurveDataTable; set => this.RaiseAndSetIfChanged(ref _differenceIntegralCurveDataTable, value); }

        private ObservableCollection<StatisticViewModel> _statisticDataTable = new ObservableCollection<StatisticViewModel>();
        public ObservableCollection<StatisticViewModel> StatisticDataTable { get => _statisticDataTable; set => this.RaiseAndSetIfChanged(ref _statisticDataTable, value); }
    }
}
