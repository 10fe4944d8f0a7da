using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;

namespace Zenravo.HydroMaster.Avalonia
{
    /// <summary>
    /// The application, built in code: Fluent theme with the DataGrid styles, and the main window.
    /// Приложение, созданное в коде: тема Fluent со стилями DataGrid и главное окно.
    /// </summary>
    public class App : Application
    {
        public override void Initialize()
        {
            RequestedThemeVariant = ThemeVariant.Light;
            Styles.Add(new FluentTheme());
            Styles.Add(new StyleInclude(new Uri("avares://HydroMaster/")) { Source = new Uri("avares://Avalonia.Controls.DataGrid/Themes/Fluent.xaml") });
        }

        public override void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                desktop.MainWindow = new Views.MainWindow();
            }
            base.OnFrameworkInitializationCompleted();
        }
    }
}
