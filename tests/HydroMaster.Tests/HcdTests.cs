using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using Xunit;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// File › Import HCD and File › Export HCD: the round trip and the effect of every option.
    /// Файл › Импорт HCD и Файл › Экспорт HCD: полный цикл и действие каждого параметра.
    /// </summary>
    public class HcdTests
    {
        private const int All = int.MinValue;
        private const int None = int.MaxValue;

        /// <summary>
        /// Sets every number, text and date property of Target to a distinct value, except codes, names and year.
        /// Задаёт каждому числовому, текстовому и датному свойству Target своё значение, кроме кодов, имён и года.
        /// </summary>
        private static void FillAll(object Target, int Seed)
        {
            foreach (PropertyInfo property in Target.GetType().GetProperties())
            {
                if (!property.CanWrite || property.Name is "Code" or "OwnerCode" or "Year" or "Name" or "PostName") continue;
                Seed++;
                if (property.PropertyType == typeof(double)) property.SetValue(Target, Seed + 0.125);
                else if (property.PropertyType == typeof(int)) property.SetValue(Target, Seed);
                else if (property.PropertyType == typeof(string)) property.SetValue(Target, "текст " + Seed);
                else if (property.PropertyType == typeof(DateTime)) property.SetValue(Target, new DateTime(1950, 1, 1).AddDays(Seed));
            }
        }

        /// <summary>
        /// Rivers A ← B and C (selected); post 70001 on B (selected) with years 2000 (all fields, daily values),
        /// 2001 and prolonged 1999; post 70002 on C with year 2005.
        /// Реки A ← B и C (выбрана); пост 70001 на B (выбран) с годами 2000 (все поля, ежедневные значения),
        /// 2001 и удлинённым 1999; пост 70002 на C с годом 2005.
        /// </summary>
        private static HydroDataBase BuildDataBase()
        {
            HydroDataBase db = new HydroDataBase("HCD");
            River a = new River("000000001", "A", string.Empty);
            FillAll(a, 100);
            db.Rivers.Add(a);
            db.Rivers.Add(new River("000000002", "B", "000000001"));
            db.Rivers.Add(new River("000000003", "C", string.Empty) { Selected = true });

            HydroPost p1 = new HydroPost("70001", "P1", "000000002");
            FillAll(p1, 200);
            p1.Selected = true;
            HydroDataSerie full = new HydroDataSerie(2000);
            FillAll(full, 300);
            full.QYearAverage = 301.125;
            full.QDay[0] = 1.5;
            full.QDay[371] = -0.1;
            p1.ObservedData.Add(full);
            p1.ObservedData.Add(new HydroDataSerie(2001) { QYearAverage = 1e-7 });
            HydroDataSerieProlonged prolonged = new HydroDataSerieProlonged(1999);
            prolonged.Set(HydroDictionaries.HCD_DataTypeIndex[0], 111.1, 2.5);
            prolonged.Set(HydroDictionaries.HCD_DataTypeIndex[49], -3, double.NaN);
            p1.ProlongedData.Add(prolonged);
            db.Posts.Add(p1);

            HydroPost p2 = new HydroPost("70002", "P2", "000000003");
            p2.ObservedData.Add(new HydroDataSerie(2005) { LevelYearMax = 250 });
            db.Posts.Add(p2);
            return db;
        }

        private static string Dump(HydroDataBase Db)
        {
            using StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(HydroDataBase)).Serialize(writer, Db);
            return writer.ToString();
        }

        /// <summary>
        /// "tag;code;year" (or "tag;code") of every record. / "тип;код;год" (или "тип;код") каждой записи.
        /// </summary>
        private static List<string> Keys(List<string> Lines)
        {
            return Lines.Select(l => string.Join(";", l.Split(';').Take(l.StartsWith("R;") || l.StartsWith("P;") ? 2 : 3))).ToList();
        }

        private static string SetField(string Line, int Index, string Value)
        {
            string[] fields = Line.Split(';');
            fields[Index] = Value;
            return string.Join(";", fields);
        }

        [Fact]
        public void ExportThenImportIntoEmptyDataBase_GivesSameData()
        {
            HydroDataBase source = BuildDataBase();
            HydroDataBase target = new HydroDataBase("HCD");

            target.ImportFromHCD(source.ExportToHCD(false, false, false, true, All, None), false, true, false, true, true);

            Assert.Equal((3, 2), (target.RiverImportCounter.NewlyImported, target.PostImportCounter.NewlyImported));
            Assert.False(target.IsSaved);
            // Identity and selection are not part of the exchange. / Идентичность и выбор не входят в обмен.
            for (int i = 0; i < 2; i++)
            {
                target.Posts[i].Id = source.Posts[i].Id;
                target.Posts[i].Selected = source.Posts[i].Selected;
                target.Posts[i].IsValid = source.Posts[i].IsValid;
            }
            target.Rivers[2].Selected = true;
            Assert.Equal(Dump(source), Dump(target));
        }

        [Fact]
        public void ExportOptions_SelectRecords()
        {
            HydroDataBase db = BuildDataBase();

            Assert.Equal(new[] { "HCD;1", "R;000000001", "R;000000002", "R;000000003", "P;70001", "O;70001;2000", "D;70001;2000", "O;70001;2001", "X;70001;1999", "X;70001;1999", "P;70002", "O;70002;2005" },
                Keys(db.ExportToHCD(false, false, false, true, All, None)));
            // Selected posts with the rivers they depend on (B and its owner A). / Выбранные посты с реками, от которых они зависят (B и её владелец A).
            Assert.Equal(new[] { "HCD;1", "R;000000001", "R;000000002", "P;70001", "O;70001;2000", "D;70001;2000", "O;70001;2001", "X;70001;1999", "X;70001;1999" },
                Keys(db.ExportToHCD(true, false, true, true, All, None)));
            // Selected rivers; no prolonged data. / Выбранные реки; без удлинённых данных.
            Assert.Equal(new[] { "HCD;1", "R;000000003", "P;70001", "O;70001;2000", "D;70001;2000", "O;70001;2001", "P;70002", "O;70002;2005" },
                Keys(db.ExportToHCD(false, true, false, false, All, None)));
            // Year range: observed and prolonged years outside it are left out. / Диапазон лет: наблюдённые и удлинённые годы вне его пропускаются.
            Assert.Equal(new[] { "HCD;1", "R;000000001", "R;000000002", "R;000000003", "P;70001", "X;70001;1999", "X;70001;1999", "P;70002" },
                Keys(db.ExportToHCD(false, false, false, true, 1990, 1999)));
        }

        [Theory]
        [InlineData(false, false, false)]
        [InlineData(true, false, true)]
        [InlineData(false, true, true)]
        [InlineData(true, true, false)]
        public void ImportOptions_OverwriteAndProlonged(bool Overwrite, bool OverwriteAdditionalTables, bool ImportProlonged)
        {
            List<string> lines = BuildDataBase().ExportToHCD(false, false, false, true, All, None);
            HydroDataBase db = new HydroDataBase("HCD");
            db.Rivers.Add(new River("000000001", "old", string.Empty) { Selected = true });
            HydroPost post = new HydroPost("70001", "old", string.Empty);
            HydroDataSerie year2000 = new HydroDataSerie(2000) { QYearAverage = -1 };
            year2000.QDay[5] = 7;
            post.ObservedData.Add(year2000);
            HydroDataSerieProlonged prolonged = new HydroDataSerieProlonged(1999);
            prolonged.Set(HydroDictionaries.HCD_DataTypeIndex[0], 1, 0);
            post.ProlongedData.Add(prolonged);
            db.Posts.Add(post);
            Guid id = post.Id;

            db.ImportFromHCD(lines, false, Overwrite, OverwriteAdditionalTables, ImportProlonged, true);

            Assert.Equal(Overwrite ? (1, 1, 0) : (1, 0, 1), (db.PostImportCounter.NewlyImported, db.PostImportCounter.Overwrited, db.PostImportCounter.Skipped));
            Assert.Equal(Overwrite ? (2, 1, 0) : (2, 0, 1), (db.RiverImportCounter.NewlyImported, db.RiverImportCounter.Overwrited, db.RiverImportCounter.Skipped));
            Assert.Equal(Overwrite ? "A" : "old", db.Rivers[0].Name);
            Assert.True(db.Rivers[0].Selected);
            HydroPost imported = db.Posts.Single(p => p.Code == "70001");
            Assert.Equal(id, imported.Id);
            Assert.Equal(Overwrite ? "P1" : "old", imported.PostName);
            // The missing year is added either way; the existing one only on overwrite.
            // Недостающий год добавляется в любом случае; имеющийся - только при перезаписи.
            Assert.Equal(new[] { 2000, 2001 }, imported.ObservedData.Select(s => s.Year));
            Assert.Equal(Overwrite ? 301.125 : -1, imported.ObservedData[0].QYearAverage);
            // Daily values are the additional tables. / Ежедневные значения - дополнительные таблицы.
            Assert.Equal(OverwriteAdditionalTables ? (1.5, double.NaN) : (double.NaN, 7), (imported.ObservedData[0].QDay[0], imported.ObservedData[0].QDay[5]));
            ProlongedData first = imported.ProlongedData.Single().GetSpecifiedValue(0);
            Assert.Equal(ImportProlonged && Overwrite ? (111.1, 2.5) : (1, 0), (first.Value, first.Error));
            Assert.Equal(ImportProlonged ? -3 : double.NaN, imported.ProlongedData.Single().GetSpecifiedValue(49).Value);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InvalidCode_SkippedOrAdded(bool AddInvalidCode)
        {
            List<string> lines = BuildDataBase().ExportToHCD(false, false, false, false, 2005, 2005)
                .Select(l => l.Replace("000000003", "3").Replace("70002", "7002x")).ToList();
            HydroDataBase db = new HydroDataBase("HCD");

            db.ImportFromHCD(lines, AddInvalidCode, true, false, true, true);

            Assert.Equal(AddInvalidCode ? new[] { "000000001", "000000002", "3" } : new[] { "000000001", "000000002" }, db.Rivers.Select(r => r.Code));
            Assert.Equal(AddInvalidCode ? new[] { "70001", "7002x" } : new[] { "70001" }, db.Posts.Select(p => p.Code));
            Assert.Equal(AddInvalidCode ? (3, 0) : (2, 1), (db.RiverImportCounter.NewlyImported, db.RiverImportCounter.Skipped));
            Assert.Equal(AddInvalidCode ? (2, 0) : (1, 1), (db.PostImportCounter.NewlyImported, db.PostImportCounter.Skipped));
            if (AddInvalidCode)
            {
                Assert.Equal(250, db.Posts[1].ObservedData.Single().LevelYearMax);
            }
        }

        [Fact]
        public void MalformedLines_CountedWrong_RestImported()
        {
            List<string> lines = BuildDataBase().ExportToHCD(true, false, true, false, 2001, 2001);
            string observed = lines.Single(l => l.StartsWith("O;"));
            lines.AddRange(new[]
            {
                SetField(lines[1], 4, "x"),                                         // river type not a number / тип реки не число
                "P;70003;short",                                                    // too few fields / мало полей
                SetField(SetField(observed, 2, "2002"), 60, "2002-13-40"),          // bad date / неверная дата
                SetField(SetField(observed, 2, "2003"), 3, "2,5"),                  // decimal comma is fine / десятичная запятая допустима
                "",
                "Z;1;2"                                                             // unknown record type / неизвестный тип записи
            });
            HydroDataBase db = new HydroDataBase("HCD");

            db.ImportFromHCD(lines, false, true, false, true, true);

            Assert.Equal((2, 1), (db.RiverImportCounter.NewlyImported, db.RiverImportCounter.Wrong));
            Assert.Equal((1, 3), (db.PostImportCounter.NewlyImported, db.PostImportCounter.Wrong));
            Assert.Equal(new[] { 2001, 2003 }, db.Posts.Single().ObservedData.Select(s => s.Year));
            Assert.Equal(2.5, db.Posts.Single().ObservedData[1].QYearAverage);

            // The counters restart; an import that changes nothing leaves the database saved.
            // Счётчики начинаются заново; импорт без изменений оставляет базу сохранённой.
            HydroDataBase empty = new HydroDataBase("HCD");
            empty.ImportFromHCD(lines.Take(1).ToList(), false, true, false, true, true);
            Assert.True(empty.IsSaved);
            db.ImportFromHCD(lines.Take(2).ToList(), false, false, false, true, true);
            Assert.Equal((0, 1, 0), (db.RiverImportCounter.NewlyImported, db.RiverImportCounter.Skipped, db.PostImportCounter.Wrong));
        }
    }
}
