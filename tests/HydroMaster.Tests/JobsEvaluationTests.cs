using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Xunit;
using Zenravo.Common;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.HydroMaster.Avalonia.Views;
using CommonKey = Zenravo.Common.Resource.Key;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// Jobs J34–J38: Evaluations › Data line count, Correlation matrix, Difference integral curve,
    /// Prolong data with its Conditions dialog, on a database of four posts (mean annual discharge):
    ///   10001 Alpha 2001–2010: 80 90 100 110 120 100 90 110 92 116
    ///   10002 Beta  2001–2008: 51 54 61 64 70 61 55 64
    ///   10003 Gamma 2003–2010: 40 34 50 (2006 without a value) 46 30 44 36
    ///   10004 Delta one year (2005) with a water level only.
    /// Beta on Alpha (8 common years): x̄ = 100, ȳ = 60, Sxx = 1200, Syy = 276, Sxy = 570,
    /// R = 570 / √(1200·276) = 0.990, a = 570 / 1200 = 0.475, b = 60 − 47.5 = 12.5,
    /// Sigma_e = √(276 / 7) · √(1 − R²) = √0.75 = 0.866.
    /// </summary>
    public class JobsEvaluationTests
    {
        private static readonly string[] Codes = { "10001", "10002", "10003", "10004" };

        /// <summary>
        /// Writes the database (posts ticked by code) as File › Save does and opens it with File › Open.
        /// </summary>
        private static string OpenBasin(AppDriver app, params string[] ticked)
        {
            HydroDataBase db = new HydroDataBase("Basin");
            db.Rivers.Add(new River("000000001", "Volga", string.Empty));
            HydroPost Post(int index, string name, int firstYear, params double[] values)
            {
                HydroPost post = new HydroPost(Codes[index], name, "000000001") { DrainageArea = 100 * (index + 1), Selected = ticked.Contains(Codes[index]) };
                post.ObservedData = values.Select((v, i) => new HydroDataSerie(firstYear + i) { QYearAverage = v }).ToList();
                db.Posts.Add(post);
                return post;
            }
            Post(0, "Alpha", 2001, 80, 90, 100, 110, 120, 100, 90, 110, 92, 116);
            Post(1, "Beta", 2001, 51, 54, 61, 64, 70, 61, 55, 64);
            Post(2, "Gamma", 2003, 40, 34, 50, double.NaN, 46, 30, 44, 36);
            Post(3, "Delta", 2005).ObservedData.Add(new HydroDataSerie(2005) { LevelYearAverage = 150 });

            string path = Path.Combine(Path.GetTempPath(), "eval-" + Guid.NewGuid() + ".hmdb");
            app.Open(db, path);
            Assert.Equal(4, app.Db.HydroDataBaseInstance.Posts.Count);
            return path;
        }

        private static List<RadioButton> Radios(Window dlg) => dlg.GetLogicalDescendants().OfType<RadioButton>().ToList();

        /// <summary>
        /// Answers the data type dialog with "mean annual discharge" (type 0).
        /// </summary>
        private static void PickMeanAnnualDischarge(AppDriver app)
        {
            var dlg = app.Dialog<Dialog_SelectHydroDataType>();
            AppDriver.Click(Radios(dlg).First(r => (string)r.Content == HydroDataTypeName.GetByIndex(0)));
            AppDriver.Press(dlg, CommonKey.Button_OK);
        }

        // The shown tab's content is met twice in the logical tree. / Содержимое открытой вкладки встречается дважды.
        private static DataGrid Grid<T>(Window dlg) =>
            dlg.GetLogicalDescendants().OfType<DataGrid>().Distinct().Single(g => g.ItemsSource is IEnumerable<T>);

        private static List<T> Rows<T>(Window dlg) => ((IEnumerable<T>)Grid<T>(dlg).ItemsSource).ToList();

        private static string[] Statistics(Window dlg) => Rows<StatisticViewModel>(dlg).Select(s => s.SimpleValue).ToArray();

        /// <summary>
        /// A shown number read back, rounded to Digits decimals (hand values have no more).
        /// </summary>
        private static double Shown(string text, int digits = 3) =>
            Math.Round(double.Parse(text, CultureInfo.InvariantCulture), digits);

        /// <summary>
        /// Posts › Add of 10005 Epsilon with the first row selected: the posts grid shows it
        /// second, the model and the post combo boxes last.
        /// </summary>
        private static void AddPostBelowFirst(AppDriver app)
        {
            app.Tab(1);
            app.ViewPart<DataGrid>("dgPosts").SelectedIndex = 0;
            AppDriver.Pump();
            app.Click("ADD_POST");
            var dlg = app.Dialog<Dialog_PostProperties>();
            AppDriver.Type(dlg, Resource.Text(Resource.Key.Dialog_PostProperties_Code), "10005");
            AppDriver.Type(dlg, Resource.Text(Resource.Key.Dialog_PostProperties_PostName), "Epsilon");
            AppDriver.Press(dlg, CommonKey.Button_OK);
        }

        [AvaloniaFact]
        public void J34_DataLineCountShowsPeriodsAndCountsAndTicksPostsBack()
        {
            var app = AppDriver.Start();
            string path = OpenBasin(app);

            app.Click("DATA_LINE_COUNT");
            PickMeanAnnualDischarge(app);
            // Check: no post is ticked, so "selected posts" cannot be chosen.
            var select = app.Dialog<Dialog_SelectPost>();
            Assert.False(Radios(select)[1].IsEnabled);
            AppDriver.Click(Radios(select)[0]);
            AppDriver.Press(select, CommonKey.Button_OK);

            var dlg = app.Dialog<Dialog_DataLineCount>();
            var rows = Rows<FindDataTypeViewModel>(dlg);
            Assert.Equal(Codes, rows.Select(r => r.Code));
            Assert.Equal(new[] { "2001 - 2010", "2001 - 2008", "2003 - 2010", "" }, rows.Select(r => r.ObservationPeriod));
            Assert.Equal(new[] { 10, 8, 8, 0 }, rows.Select(r => r.ObservedDataRecordCount));
            Assert.Equal(new[] { 10, 8, 7, 0 }, rows.Select(r => r.DataLineCount));

            // The user ticks Alpha and Gamma in the table; the ticks reach the posts and the posts grid.
            var grid = Grid<FindDataTypeViewModel>(dlg);
            AppDriver.Tick(grid, 0);
            AppDriver.Tick(grid, 2);
            AppDriver.Press(dlg, CommonKey.Button_Close);
            Assert.False(app.IsOpen<Dialog_DataLineCount>());
            Assert.Equal(new[] { true, false, true, false }, app.Db.HydroDataBaseInstance.Posts.Select(p => p.Selected));
            Assert.Equal(new[] { true, false, true, false }, app.Db.PostDataTable.Select(p => p.Selected));
            File.Delete(path);
        }

        [AvaloniaFact]
        public void J35_CorrelationMatrixShowsRAndCommonPeriodOfSelectedPosts()
        {
            var app = AppDriver.Start();
            string path = OpenBasin(app, "10001", "10002", "10003");

            app.Click("CORRELATION_MATRIX");
            // Check: on a tab where no type is chosen (water levels) OK is disabled.
            var type = app.Dialog<Dialog_SelectHydroDataType>();
            type.GetLogicalDescendants().OfType<TabControl>().Single().SelectedIndex = 3;
            AppDriver.Pump();
            Assert.False(AppDriver.CanPress(type, CommonKey.Button_OK));
            type.GetLogicalDescendants().OfType<TabControl>().Single().SelectedIndex = 0;
            PickMeanAnnualDischarge(app);
            // Three posts are ticked, so "selected posts" comes preselected.
            var select = app.Dialog<Dialog_SelectPost>();
            Assert.True(Radios(select)[1].IsChecked);
            AppDriver.Press(select, CommonKey.Button_OK);

            // R(Alpha, Gamma) over 2003–2005, 2007–2010: −116 / √(304·813.71) = −0.233;
            // R(Beta, Gamma) over 2003–2005, 2007–2008: 6 / √(272·118.8) = 0.033.
            var dlg = app.Dialog<Dialog_CorrelationMatrix>();
            var rows = Rows<CorrelationMatrixViewModel>(dlg);
            Assert.Equal(new[] { "10001", "10002", "10003" }, rows.Select(r => r.Code));
            Assert.Equal(new[] { "", "0.990 / 8", "-0.233 / 7" }, rows[0].CellContent);
            Assert.Equal(new[] { "0.990 / 8", "", "0.033 / 5" }, rows[1].CellContent);
            Assert.Equal(new[] { "-0.233 / 7", "0.033 / 5", "" }, rows[2].CellContent);
            Assert.Equal(Colors.DodgerBlue, rows[0].BackgroundColor[1].Color);
            Assert.Equal(7, Grid<CorrelationMatrixViewModel>(dlg).Columns.Count);
            AppDriver.Press(dlg, CommonKey.Button_Close);
            Assert.False(app.IsOpen<Dialog_CorrelationMatrix>());
            File.Delete(path);
        }

        [AvaloniaFact]
        public void J36_DifferenceIntegralCurveShowsKiAndRunningSums()
        {
            var app = AppDriver.Start();
            string path = OpenBasin(app);
            AddPostBelowFirst(app);

            app.Click("DIFFERENCE_INTEGRAL_CURVE");
            var dlg = app.Dialog<Dialog_DifferenceIntegralCurve>();
            dlg.GetLogicalDescendants().OfType<ComboBox>().Single().SelectedIndex = 2;
            AppDriver.Pump();

            // Gamma: 7 values, average 280 / 7 = 40, Ki = value / 40, Σ(Ki − 1)² = 0.19,
            // Cv = √(0.19 / 6) = 0.178; 2006 has no value.
            var rows = Rows<DifferenceIntegralCurveViewModel>(dlg);
            Assert.Equal(Enumerable.Range(2003, 8), rows.Select(r => r.Year));
            Assert.Equal("", rows[3].Ki);
            var valued = rows.Where(r => r.Ki != "").ToList();
            Assert.Equal(new[] { 1.0, 0.85, 1.25, 1.15, 0.75, 1.1, 0.9 }, valued.Select(r => Shown(r.Ki)));
            Assert.Equal(new[] { 0.0, -0.15, 0.1, 0.25, 0.0, 0.1, 0.0 }, valued.Select(r => Shown(r.SumKiMinus1)));
            Assert.Equal(new[] { 0.0, -0.84, 0.56, 1.40, 0.0, 0.56, 0.0 }, valued.Select(r => Shown(r.SumKiMinus1Cv, 2)));
            Assert.Equal(new[] { "7", "7", "40.0", "0.178" }, Statistics(dlg));

            // Check: 2006 has no value and cannot be ticked; unticking 2003 (40) leaves six values,
            // average 240 / 6 = 40, Cv = √(0.19 / 5) = 0.195.
            var grid = Grid<DifferenceIntegralCurveViewModel>(dlg);
            AppDriver.EditCell(grid, 3, "Selected", null);
            Assert.False(rows[3].Selected);
            AppDriver.EditCell(grid, 0, "Selected", null);
            Assert.False(rows[0].Selected);
            Assert.Equal("", rows[0].SumKiMinus1);
            Assert.Equal(-0.15, Shown(rows[1].SumKiMinus1));
            Assert.Equal(new[] { "7", "6", "40.0", "0.195" }, Statistics(dlg));
            AppDriver.Press(dlg, CommonKey.Button_Close);
            File.Delete(path);
        }

        [AvaloniaFact]
        public void J37_ProlongBetaByAlphaAndSaveIntoProlongedData()
        {
            var app = AppDriver.Start();
            string path = OpenBasin(app);
            AddPostBelowFirst(app);
            app.Tab(2);
            app.ViewPart<ComboBox>("cbObservedDataPostSelector").SelectedIndex = 1;
            AppDriver.Pump();

            app.Click("PROLONG_DATA");
            PickMeanAnnualDischarge(app);
            var dlg = app.Dialog<Dialog_ProlongDataAction>();
            Assert.Equal("10002 | Beta", dlg.GetLogicalDescendants().OfType<ComboBox>().Distinct().Single().SelectedItem);
            // The analog list follows the posts grid: Alpha, Epsilon, Beta, Gamma, Delta.
            var tabs = dlg.GetLogicalDescendants().OfType<TabControl>().Single();
            tabs.SelectedIndex = 1;
            AppDriver.Pump();
            var analogs = Grid<ProlongDataActionAnalogPostListViewModel>(dlg);
            // Check: the target post cannot be its own analog.
            AppDriver.EditCell(analogs, 2, "Selected", null);
            Assert.Contains(Resource.Text(Resource.Key.Message_PostIsTargetPost), app.Message());
            Assert.False(AppDriver.IsEditing(analogs, "Selected")); // its check box takes no click
            AppDriver.EditCell(analogs, 0, "Selected", null);
            var alpha = Rows<ProlongDataActionAnalogPostListViewModel>(dlg)[0];
            Assert.Equal(new object[] { true, "0.990", 8, 2, "y = 0.475x + 12.5" },
                new object[] { alpha.Selected, alpha.R, alpha.CommonObservationPeriod, alpha.ExtraPeriod, alpha.RegressionEquation });
            Assert.False(Rows<ProlongDataActionAnalogPostListViewModel>(dlg)[2].Selected);
            tabs.SelectedIndex = 0;
            AppDriver.Pump();

            // 2009: 0.475·92 + 12.5 = 56.2, 2010: 0.475·116 + 12.5 = 67.6; error 0.866, i.e.
            // 0.866 / 56.2 = 1.54 % and 0.866 / 67.6 = 1.28 %.
            var rows = Rows<ProlongDataActionViewModel>(dlg);
            Assert.Equal(Enumerable.Range(2001, 10), rows.Select(r => r.Year));
            Assert.Equal(new[] { "10001", "92.0", "56.2", "0.866", "1.54" },
                new[] { rows[8].AnalogPostCode, rows[8].AnalogValue, rows[8].ProlongedValue, rows[8].ErrorAbs, rows[8].ErrorPercent });
            Assert.Equal(new[] { "10001", "116", "67.6", "0.866", "1.28" },
                new[] { rows[9].AnalogPostCode, rows[9].AnalogValue, rows[9].ProlongedValue, rows[9].ErrorAbs, rows[9].ErrorPercent });
            // 8 observed, 2 prolonged; averages 480 / 8 = 60.0 and (480 + 56.2 + 67.6) / 10 = 60.4;
            // halves 51..70 (s² = 58.5) and 61..67.6 (s² = 27.83): F = 2.10, t = 0.76 / √(43.16·0.4) = 0.183.
            Assert.Equal(new[] { "8", "2", "60.0", "60.4", "2.10", "0.183" }, Statistics(dlg));

            // Save writes the ten years at once (nothing stored yet), then Close.
            AppDriver.Press(dlg, Resource.Text(Resource.Key.Button_SaveProlongedValues));
            Assert.Contains(Resource.Text(Resource.Key.Message_ProlongedValueSavedCount) + "10", app.Message());
            AppDriver.Press(dlg, CommonKey.Button_Close);
            Assert.True(app.Db.IsChanged);

            // The prolonged tab (Beta already chosen) offers the type and shows the series.
            app.Tab(3);
            var choose = app.ViewPart<Button>("btnSelectProlongedDataType");
            Assert.True(choose.IsEffectivelyEnabled);
            AppDriver.Click(choose);
            PickMeanAnnualDischarge(app);
            var shown = ((IEnumerable<ProlongedDataViewModel>)app.ViewPart<DataGrid>("dgProlongedData").ItemsSource).ToList();
            Assert.Equal(Enumerable.Range(2001, 10), shown.Select(r => r.Year));
            Assert.Equal(new[] { "51.0", "54.0", "61.0", "64.0", "70.0", "61.0", "55.0", "64.0", "56.2", "67.6" }, shown.Select(r => r.ProlongedValue));
            Assert.Equal(new[] { "0.00", "0.866", "0.866" }, new[] { shown[0].ErrorAbs, shown[8].ErrorAbs, shown[9].ErrorAbs });
            File.Delete(path);
        }

        [AvaloniaFact]
        public void J38_ConditionsRaiseMinRAndDropTheAnalog()
        {
            var app = AppDriver.Start();
            string path = OpenBasin(app, "10001");
            app.Tab(2);
            app.ViewPart<ComboBox>("cbObservedDataPostSelector").SelectedIndex = 1;
            AppDriver.Pump();

            app.Click("PROLONG_DATA");
            PickMeanAnnualDischarge(app);
            var dlg = app.Dialog<Dialog_ProlongDataAction>();
            Assert.Equal("56.2", Rows<ProlongDataActionViewModel>(dlg)[8].ProlongedValue);

            // Conditions sits in the shown tab, met twice, so AppDriver.Press (Single) can't take it.
            AppDriver.Click(dlg.GetLogicalDescendants().OfType<Button>().First(b => (b.Content as TextBlock)?.Text == Resource.Text(Resource.Key.Button_Conditions)));
            var settings = app.Dialog<Dialog_HydroDataBaseSettings>();
            string minR = Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_MinR);
            // Check: a value that is not a number keeps the dialog open.
            AppDriver.Type(settings, minR, "high");
            AppDriver.Press(settings, CommonKey.Button_OK);
            Assert.Contains(Resource.Text(Resource.Key.Message_UnableConvertValue), app.Message());
            Assert.True(app.IsOpen<Dialog_HydroDataBaseSettings>());
            AppDriver.Type(settings, minR, "0.995");
            AppDriver.Press(settings, CommonKey.Button_OK);

            // R = 0.990 < 0.995: Alpha is no analog any more, only Beta's 2001–2008 remain.
            Assert.Equal(0.995, app.Db.HydroDataBaseInstance.MinR);
            Assert.True(app.Db.IsChanged);
            Assert.False(Rows<ProlongDataActionAnalogPostListViewModel>(dlg)[0].Selected);
            Assert.Equal(Enumerable.Range(2001, 8), Rows<ProlongDataActionViewModel>(dlg).Select(r => r.Year));
            Assert.Equal(new[] { "8", "0", "60.0" }, Statistics(dlg).Take(3));
            AppDriver.Press(dlg, CommonKey.Button_Close);
            File.Delete(path);
        }
    }
}
