/*
 * One name/value row of the statistics table, with both parts held as display strings that raise
 * change notifications for binding.
 */
using Zenravo.Common.StringHandle;
using ReactiveUI;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class StatisticViewModel : ViewModelBase
    {
        private string _propertyName = string.Empty;
        public string PropertyName { get => _propertyName; set => this.RaiseAndSetIfChanged(ref _propertyName, value); }

        private string _simpleValue = string.Empty;
        public string SimpleValue { get => _simpleValue; set => this.RaiseAndSetIfChanged(ref _simpleValue, value); }
    }
}
