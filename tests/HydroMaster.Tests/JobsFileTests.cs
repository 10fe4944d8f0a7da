using System.IO;
using Avalonia.Headless.XUnit;
using Xunit;
using Zenravo.HydroMaster.Avalonia.Views;
using CommonKey = Zenravo.Common.Resource.Key;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// Jobs J1–J14 from the started program: start, file, view, about.
    /// </summary>
    public class JobsFileTests
    {
        [AvaloniaFact]
        public void J1_StartShowsMenusWithFileJobsDisabled()
        {
            var app = AppDriver.Start();

            Assert.Equal(Resource.Text(Resource.Key.Application_Name), app.Window.Title);
            Assert.Equal(5, app.Main.MenuItems.Count);
            Assert.True(app.IsEnabled("CREATE"));
            Assert.True(app.IsEnabled("OPEN"));
            Assert.False(app.IsEnabled("SAVE"));
            Assert.False(app.IsEnabled("PROLONG_DATA"));
            Assert.Null(app.View);
        }

        [AvaloniaFact]
        public void J2_CreateNamesTheDatabaseAndEmptyNameCreatesNothing()
        {
            var app = AppDriver.Start();

            app.Click("CREATE");
            var dlg = app.Dialog<Dialog_CreateNewDatabase>();
            Assert.False(AppDriver.CanPress(dlg, CommonKey.Button_OK));
            AppDriver.Press(dlg, CommonKey.Button_Cancel);
            Assert.Null(app.View);

            app.Click("CREATE");
            dlg = app.Dialog<Dialog_CreateNewDatabase>();
            AppDriver.Type(dlg, 0, "Basin");
            AppDriver.Press(dlg, CommonKey.Button_OK);

            Assert.NotNull(app.View);
            Assert.Equal("Basin", app.Db.HydroDataBaseInstance.Name);
            Assert.True(app.IsEnabled("SAVE"));
        }
    }
}
