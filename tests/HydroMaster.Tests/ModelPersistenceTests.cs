/*
 * Builds a small database with two rivers and two posts, saves it to a temporary .hmdb or .xml
 * file, reads it back and compares XmlSerializer dumps of the original and the loaded copy.
 * SaveAndOpen wraps the write in KillEmptyQDay and RestoreEmptyQDay on the original and runs
 * RestoreEmptyQDay on the loaded copy as well. The round-trip test then checks members that the
 * dump cannot show. A second test writes an empty file or plain text under a .hmdb name and
 * expects BinaryFile.Read to leave IsRead false.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Xunit;
using Zenravo.Common;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// The database survives .hmdb and .xml round trips the way MainViewModel saves and opens it.
    /// База данных переживает запись и чтение .hmdb и .xml так, как их выполняет MainViewModel.
    /// </summary>
    public class ModelPersistenceTests
    {
        private static HydroDataBase BuildDataBase()
        {
            HydroDataBase db = new HydroDataBase("Тестовая база") { MinR = 0.8, MinCommonPeriod = 7, MaxRelativeError = 30 };
            db.Rivers.Add(new River("000000001", "Волга", string.Empty) { Selected = true, Type = 1, AreaTotal = 1360000.5, LenghtTotal = 3530 });
            db.Rivers.Add(new River("000000002", "Ока", "000000001") { LakeCount = 12, ExtendedProperty = "x" });

            HydroPost p1 = new HydroPost("70001", "Ока - Калуга", "000000002") { Selected = true, IsValid = true, Latitude = 54.5, TerritoryCode = "123456789", AdmCode = 40, OpenDate = new DateTime(1900, 5, 1) };
            HydroDataSerie withDays = new HydroDataSerie(2000) { QYearAverage = 123.4, UserValue5 = 1e-7, QYearAverage_Note = 3, SpringFloodDuration = 40, SpringFloodStart_Date = new DateTime(2000, 4, 2), UserString2 = "примечание" };
            // Days are stored 31 slots per month, so 29 Feb is (2 − 1)·31 + 29 − 1 = 59, the same
            // index as 31 + 28 that the round-trip test reads back.
            withDays.QDay[(2 - 1) * 31 + 29 - 1] = 55.5; // 29 Feb
            withDays.QDay[371] = 0.25;
            p1.ObservedData.Add(withDays);
            p1.ObservedData.Add(new HydroDataSerie(2001) { QYearAverage = 99 });
            HydroDataSerieProlonged prolonged = new HydroDataSerieProlonged(1999);
            // Entries 0 and 49 of the data type index are read back as GetSpecifiedValue(0) and
            // UserValue_5, and the second one is given a NaN error.
            prolonged.Set(HydroDictionaries.HCD_DataTypeIndex[0], 111.1, 2.5);
            prolonged.Set(HydroDictionaries.HCD_DataTypeIndex[49], -3, double.NaN);
            p1.ProlongedData.Add(prolonged);
            db.Posts.Add(p1);
            // This post has no observed or prolonged series, so the round trip also covers empty
            // lists.
            db.Posts.Add(new HydroPost("70002", "Волга - Тверь", "000000001") { UGMSCode = 5, CloseDate = new DateTime(1990, 12, 31) });
            return db;
        }

        /// <summary>
        /// Every public read-write member, as XmlSerializer sees it. / Все открытые изменяемые члены, как их видит XmlSerializer.
        /// </summary>
        private static string Dump(HydroDataBase db)
        {
            using StringWriter writer = new StringWriter();
            // Two databases count as equal when these strings match, since the dump holds every
            // public read-write member.
            new XmlSerializer(typeof(HydroDataBase)).Serialize(writer, db);
            return writer.ToString();
        }

        private static HydroDataBase SaveAndOpen(HydroDataBase db, bool binary)
        {
            // A GUID in "N" format makes the file name unique, so parallel test cases never share
            // a file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (binary ? ".hmdb" : ".xml"));
            try
            {
                object? result;
                bool isSaved, isRead;
                // The original is changed before writing and restored afterwards, because the test
                // later needs its dump to match the dump taken before saving.
                db.KillEmptyQDay();
                if (binary)
                {
                    BinaryFile file = new BinaryFile("hmdb");
                    file.WriteAs(path, db, db.GetSerializationVersion);
                    isSaved = file.IsSaved;
                    result = file.Read(path, typeof(HydroDataBase));
                    isRead = file.IsRead;
                }
                else
                {
                    XMLFile file = new XMLFile();
                    file.WriteAs(path, true, db);
                    isSaved = file.IsSaved;
                    result = file.Read(path, typeof(HydroDataBase));
                    isRead = file.IsRead;
                }
                db.RestoreEmptyQDay();
                Assert.True(isSaved && isRead);
                HydroDataBase loaded = Assert.IsType<HydroDataBase>(result);
                // The file holds the form produced by KillEmptyQDay, so the loaded copy must be
                // restored too before it can match the original.
                loaded.RestoreEmptyQDay();
                return loaded;
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RoundTripGivesBackEqualData(bool binary)
        {
            HydroDataBase db = BuildDataBase();
            string before = Dump(db);

            HydroDataBase loaded = SaveAndOpen(db, binary);

            // This shows that KillEmptyQDay followed by RestoreEmptyQDay leaves the caller's
            // database exactly as it was.
            Assert.Equal(before, Dump(db));
            Assert.Equal(before, Dump(loaded));
            // Members XmlSerializer cannot show or that Kill/Restore touch. / Члены, которых не видно в дампе или которые меняют Kill/Restore.
            Assert.Equal(db.Posts[0].GetId, loaded.Posts[0].GetId);
            Assert.Equal(db.Posts[1].GetId, loaded.Posts[1].GetId);
            Assert.Equal(55.5, loaded.Posts[0].ObservedData[0].QDay[31 + 28]);
            // The 2001 series had no daily values set, so it must come back as the full 372 slots,
            // each one NaN.
            Assert.Equal(372, loaded.Posts[0].ObservedData[1].QDay.Length);
            Assert.All(loaded.Posts[0].ObservedData[1].QDay, v => Assert.True(double.IsNaN(v)));
            ProlongedData value = loaded.Posts[0].ProlongedData[0].GetSpecifiedValue(0);
            Assert.Equal((111.1, 2.5), (value.Value, value.Error));
            Assert.Equal(-3, loaded.Posts[0].ProlongedData[0].UserValue_5.Value);
        }

        [Theory]
        [InlineData("")]
        [InlineData("This is not a database, just some text.")]
        public void FileThatIsNotADataBaseIsRefused(string content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hmdb");
            try
            {
                File.WriteAllText(path, content);
                BinaryFile file = new BinaryFile("hmdb");
                // The return value is ignored and only the IsRead flag decides the result, for
                // both the empty and the text content.
                file.Read(path, typeof(HydroDataBase));
                Assert.False(file.IsRead);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
