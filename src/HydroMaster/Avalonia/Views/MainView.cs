/*
 * Builds the main view in code: a new MainViewModel becomes the DataContext, a DockPanel holds a
 * menu docked at the top and a content host below it, and the menu items, host content and host
 * visibility are bound to view model properties by name.
 */
using Avalonia.Controls;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia.ViewModels;

namespace Zenravo.HydroMaster.Avalonia.Views
{

    public class MainView : UserControl
    {

        private DockPanel dpMain;
        public Menu menuMain;
        private UserControl ucMain;

        public MainView()
        {
            MainViewModel vm = new MainViewModel();
            DataContext = vm;

            this.dpMain = new DockPanel();
            this.dpMain.LastChildFill = true;

            this.menuMain = new Menu();
            this.dpMain.Children.Add(this.menuMain);
            DockPanel.SetDock(this.menuMain, Dock.Top);

            // The menu's ItemsSource is bound two-way to MenuItems on the view model.
            var menuMainItemsSource = new global::Avalonia.Data.Binding("MenuItems")
            {
                Mode = global::Avalonia.Data.BindingMode.TwoWay
            };
            this.menuMain.Bind(Menu.ItemsSourceProperty, menuMainItemsSource);

            // Because LastChildFill is set and this host is the last child, it fills the space
            // left under the menu despite its Dock.Top setting.
            this.ucMain = new UserControl();
            this.dpMain.Children.Add(this.ucMain);
            DockPanel.SetDock(this.ucMain, Dock.Top);

            var ucMainContent = new global::Avalonia.Data.Binding("OpenedHydroDataBaseView");
            this.ucMain.Bind(UserControl.ContentProperty, ucMainContent);

            var ucMainVisible = new global::Avalonia.Data.Binding("OpenedHydroDataBaseVisibility");
            this.ucMain.Bind(UserControl.IsVisibleProperty, ucMainVisible);

            this.Content = dpMain;
        }

    }

}
