using System;
using Avalonia;
using Avalonia.ReactiveUI;

namespace Zenravo.HydroMaster.Avalonia
{
    /// <summary>
    /// Entry point: starts the App with the classic desktop lifetime.
    /// Точка входа: запускает App с классическим жизненным циклом рабочего стола.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace().UseReactiveUI();
    }
}
