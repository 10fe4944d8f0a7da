/*
 * Holds one row of a data-type search result: an id, a selection flag, a code, a post name, the
 * observed year range and a data line count. Setting EndYear also rebuilds the period text and the
 * record count from both years.
 */
using Zenravo.Common;
using Zenravo.Common.StringHandle;
using ReactiveUI;
using System;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class FindDataTypeViewModel : ViewModelBase
    {
        private Guid _id;
        public Guid Id { get => _id; set => this.RaiseAndSetIfChanged(ref _id, value); }

        private bool _selected;
        public bool Selected { get => _selected; set => this.RaiseAndSetIfChanged(ref _selected, value); }

        private string _code = string.Empty;
        public string Code { get => _code; set => this.RaiseAndSetIfChanged(ref _code, value); }

        private string _postName = string.Empty;
        public string PostName { get => _postName; set => this.RaiseAndSetIfChanged(ref _postName, value); }

        private int _startYear = DateManipulator.FakeYear;
        public int StartYear { get => _startYear; set => this.RaiseAndSetIfChanged(ref _startYear, value); }

        private int _endYear = DateManipulator.FakeYear;
        /// <summary>
        /// StartYear has no such side effect, so it must be set before EndYear. The recompute runs
        /// on every EndYear assignment, even when the value is unchanged. Example: setting
        /// StartYear to 1950 and then EndYear to 2000 gives a count of 51.
        /// </summary>
        public int EndYear
        {
            get { return _endYear; }
            set
            {
                this.RaiseAndSetIfChanged(ref _endYear, value);
                ObservationPeriod = Strings.GetStringFromInteger(StartYear, true) + " - " + Strings.GetStringFromInteger(EndYear, true);
                // The count is inclusive. An EndYear one below StartYear gives zero, and anything
                // lower gives a negative count.
                ObservedDataRecordCount = EndYear - StartYear + 1;
            }
        }

        private string _observationPeriod = string.Empty;
        public string ObservationPeriod { get => _observationPeriod; set => this.RaiseAndSetIfChanged(ref _observationPeriod, value); }

        private int _observedDataRecordCount;
        public int ObservedDataRecordCount { get => _observedDataRecordCount; set => this.RaiseAndSetIfChanged(ref _observedDataRecordCount, value); }

        private int _dataLineCount;
        public int DataLineCount { get => _dataLineCount; set => this.RaiseAndSetIfChanged(ref _dataLineCount, value); }
    }
}
