/*
 * Holds the tables a prolongation dialog binds to: per-year prolongation rows, statistics rows and
 * the list of candidate analog stations, plus a plain list of AnalogPostComparator entries. The
 * three observable tables notify on replacement through RaiseAndSetIfChanged, but the comparator
 * list does not, so swapping it raises no change. AnalogPostComparator orders stations by the R
 * value of its HydroDataLineComparator, with NaN ranked lowest.
 */
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class ProlongDataActionDialogContextViewModel : ViewModelBase
    {
        private ObservableCollection<ProlongDataActionViewModel> _prolongActionDataTable = new ObservableCollection<ProlongDataActionViewModel>();
        private ObservableCollection<StatisticViewModel> _statisticDataTable = new ObservableCollection<StatisticViewModel>();
        private ObservableCollection<ProlongDataActionAnalogPostListViewModel> _analogPostList = new ObservableCollection<ProlongDataActionAnalogPostListViewModel>();
        private List<AnalogPostComparator> _comparators = new List<AnalogPostComparator>();

        public ObservableCollection<ProlongDataActionViewModel> ProlongActionDataTable { get => _prolongActionDataTable; set => this.RaiseAndSetIfChanged(ref _prolongActionDataTable, value); }
        public ObservableCollection<StatisticViewModel> StatisticDataTable { get => _statisticDataTable; set => this.RaiseAndSetIfChanged(ref _statisticDataTable, value); }
        public ObservableCollection<ProlongDataActionAnalogPostListViewModel> AnalogPostList { get => _analogPostList; set => this.RaiseAndSetIfChanged(ref _analogPostList, value); }
        public List<AnalogPostComparator> Comparators { get => _comparators; set => _comparators = value; }

    }
    public class AnalogPostComparator : IComparable<AnalogPostComparator>
    {
        private Guid _id;
        private string _code = string.Empty;
        private string _postName = string.Empty;
        private HydroDataLineComparator _comparator = new HydroDataLineComparator();

        public Guid Id { get => _id; set => _id = value; }
        public string Code { get => _code; set => _code = value; }
        public string PostName { get => _postName; set => _postName = value; }
        public HydroDataLineComparator Comparator { get => _comparator; set => _comparator = value; }

        /// <summary>
        /// A station with a NaN R ranks below any station with a number, so after the descending
        /// sort stations with no correlation come last. Two NaN stations rank equal.
        /// Станция с R = NaN ниже любой другой; две такие станции равны.
        /// </summary>
        public int CompareTo(AnalogPostComparator? other)
        {
            // A null other counts as lower, so any instance ranks above null.
            if (other == null) return 1;

            // NaN is tested before the numeric comparisons because NaN == NaN is false. Without
            // these checks, a pair of NaN stations would fall through to -1 from both sides.
            if (double.IsNaN(other.Comparator.R))
                return double.IsNaN(Comparator.R) ? 0 : 1;
            if (double.IsNaN(Comparator.R))
                return -1;
            // Example: R 0.8 against 0.6 returns 1 and 0.6 against 0.8 returns -1, so an ascending
            // sort puts the larger R later.
            if (Comparator.R > other.Comparator.R)
                return 1;
            if (Comparator.R == other.Comparator.R)
                return 0;

            return -1;
        }
    }
}
