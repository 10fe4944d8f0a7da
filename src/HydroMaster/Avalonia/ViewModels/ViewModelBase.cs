/*
 * Common base giving the view models ReactiveObject change notification through
 * RaiseAndSetIfChanged.
 */
using ReactiveUI;

namespace Zenravo.HydroMaster.Avalonia.ViewModels;

public class ViewModelBase: ReactiveObject
{
}
