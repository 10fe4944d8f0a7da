using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using Avalonia.VisualTree;
using Zenravo.Common.UIControls;
using static Zenravo.HydroMaster.Resource;
using Key = Zenravo.HydroMaster.Resource.Key;

namespace Zenravo.HydroMaster.Avalonia.Views
{

    /// <summary>
    /// Класс описывает само главное окно, которое содержит UserControl c именем MainView
    /// </summary>
    internal class MainWindow : Window
    {

        /// <summary>
        /// Конструктор
        /// MainWindow.xaml в Avalonie 10 отсутстует и Avalonie автоматически создаёт это недостающее окно.
        /// А нам нужны перегруженные события.
        /// При этом можно было бы создавать MainWindow.xaml
        /// (<Window x:Class="HydroMasterAvalonia.MainWindow" /> как это сделано для HydroMasterAvalonia.App
        /// (<Application x:Class="HydroMasterAvalonia.App", , но также будет автоматически создан файл
        /// App.axaml.cs, который нужно переделать ручками или убить его... мне показалось проще создать
        /// это MainWindow.cs.
        /// </summary>
        internal MainWindow()
        {
            // изменить любой текст в ресурсах возможно через объект Resource

            Title = Text(Key.Application_Name);

            // MainView sets its own DataContext to a MainViewModel in its constructor, so the view
            // model is available right away.
            MainView mainView = new MainView();
            Content = mainView;

            // Closing is hooked up only when a view model is present. The cast assumes MainView's
            // DataContext is always a MainViewModel.
            if (mainView.DataContext != null)
            {
                var mainViewModel = (ViewModels.MainViewModel)mainView.DataContext;
                // The view model handles window closing itself, which lets it act before the
                // window shuts.
                Closing += mainViewModel.OnMainWindowClosing;
            }

        }

    }

}
