using System;
using System.Collections.Generic;
using System.Globalization;

using Zenravo.Common;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// HCD exchange: a plain text file, one record per line, fields separated by ';', the first field
    /// the record type (see the README). Numbers use the invariant culture; NaN, -1 and FakeDate are
    /// empty fields.
    /// Обмен HCD: простой текстовый файл, одна запись на строку, поля через ';', первое поле - тип
    /// записи (см. README). Числа в инвариантной культуре; NaN, -1 и FakeDate - пустые поля.
    /// </summary>
    public partial class HydroDataBase
    {
        private const string HcdHeader = "HCD";
        private const string HcdRiver = "R";
        private const string HcdPost = "P";
        private const string HcdObserved = "O";
        private const string HcdDaily = "D";
        private const string HcdProlonged = "X";

        // Field counts including the record type. / Число полей вместе с типом записи.
        private const int HcdRiverFields = 16;
        private const int HcdPostFields = 39;
        private const int HcdObservedFields = 80;
        private const int HcdDailyFields = 375;
        private const int HcdProlongedFields = 6;

        private const string HcdDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Writes the rivers, the posts with their observed years, daily values and (optionally)
        /// prolonged values. Years outside StartYear..FinishYear are left out (Int32.MinValue/MaxValue = all).
        /// OnlyDependentRivers keeps the rivers on which the exported posts stand and the rivers these
        /// flow into, up the owner chain.
        /// Пишет реки, посты с их наблюдёнными годами, ежедневными значениями и (по выбору) удлинёнными
        /// значениями. Годы вне StartYear..FinishYear пропускаются (Int32.MinValue/MaxValue = все).
        /// OnlyDependentRivers оставляет реки, на которых стоят выгружаемые посты, и реки, в которые
        /// они впадают, вверх по цепочке владельцев.
        /// </summary>
        public List<string> ExportToHCD(bool OnlySelectedPosts, bool OnlySelectedRivers, bool OnlyDependentRivers, bool IncludeProlongedData, int StartYear, int FinishYear)
        {
            List<string> lines = new List<string> { HcdHeader + ";1" };
            List<HydroPost> posts = Posts.FindAll(p => !OnlySelectedPosts || p.Selected);

            // Owner chain of the exported posts; the set stops a cycle. / Цепочка владельцев выгружаемых постов; множество прерывает цикл.
            HashSet<string> dependent = new HashSet<string>();
            foreach (HydroPost post in posts)
            {
                string code = post.OwnerCode;
                while (!string.IsNullOrEmpty(code) && dependent.Add(code))
                {
                    River? owner = Rivers.Find(r => r.Code == code);
                    code = owner?.OwnerCode;
                }
            }

            foreach (River river in Rivers)
            {
                if ((OnlySelectedRivers && !river.Selected) || (OnlyDependentRivers && !dependent.Contains(river.Code)))
                {
                    continue;
                }
                lines.Add(string.Join(";", HcdRiver, HcdText(river.Code), HcdText(river.Name), HcdText(river.OwnerCode), HcdInt(river.Type),
                    HcdDouble(river.MouthDistance), HcdDouble(river.AreaTotal), HcdDouble(river.AreaUSSR), HcdDouble(river.LenghtTotal),
                    HcdDouble(river.LenghtUSSR), HcdInt(river.ParentRiverCount), HcdDouble(river.ParenRiverLength), HcdInt(river.LakeCount),
                    HcdDouble(river.LakeArea), HcdText(river.ExtendedProperty), HcdText(river.NaturalResourceMinistryName)));
            }

            foreach (HydroPost post in posts)
            {
                string code = HcdText(post.Code);
                lines.Add(string.Join(";", HcdPost, code, HcdText(post.PostName), HcdText(post.OwnerCode),
                    HcdDouble(post.MouthDistance), HcdDouble(post.SourceDistance), HcdDouble(post.Latitude), HcdDouble(post.Longitude),
                    HcdText(post.TerritoryCode), HcdText(post.LandscapeZoneCode), HcdDouble(post.DrainageArea), HcdDouble(post.NullHeight),
                    HcdInt(post.HeightSystemCode), HcdInt(post.AdmCode), HcdInt(post.UGMSCode),
                    HcdDate(post.OpenDate), HcdDate(post.CloseDate), HcdDate(post.ReopeningDate),
                    HcdText(post.CategoryCode), HcdText(post.TypeCode), HcdText(post.DepartmentCode), HcdText(post.DepartmentName),
                    HcdDouble(post.AverageWatershedHeight), HcdDouble(post.AverageWatershedSlope), HcdDouble(post.RiverBedNetworkDensity),
                    HcdDouble(post.LakeDensity), HcdDouble(post.WetlandDensity), HcdDouble(post.ForestDensity), HcdDouble(post.ArableDensity),
                    HcdDouble(post.GlaciationDensity), HcdDouble(post.DrainLandArea), HcdDouble(post.DrainForestArea), HcdDouble(post.TundraDensity),
                    HcdInt(post.ArableDetectYear), HcdDouble(post.AverageRiverSlope), HcdDouble(post.WeightedRiverSlope),
                    HcdInt(post.UnknownCode), HcdDouble(post.UnknownData1), HcdDouble(post.UnknownData2)));

                foreach (HydroDataSerie serie in post.ObservedData)
                {
                    if (serie.Year < StartYear || serie.Year > FinishYear)
                    {
                        continue;
                    }
                    List<string> fields = new List<string> { HcdObserved, code, HcdInt(serie.Year) };
                    for (int i = 0; i < DataTypeCount; i++)
                    {
                        fields.Add(HcdDouble(serie.GetSpecifiedValue(i)));
                    }
                    fields.AddRange(new string[]
                    {
                        HcdInt(serie.QYearAverage_Note), HcdInt(serie.QMomentYearMax_Note), HcdInt(serie.QMomentYearMin_Note),
                        HcdInt(serie.QMonthYearMinAverage_Note), HcdInt(serie.Q30DaysYearMin_Note), HcdInt(serie.LevelYearMax_Note),
                        HcdDate(serie.QSpringFloodMomentMax_Date), HcdDate(serie.QSpringFloodMaxAveragePerDay_Date), HcdDate(serie.SpringFloodStart_Date),
                        HcdDate(serie.SpringFloodEnd_Date), HcdDate(serie.QRainFloodMomentMax_Date), HcdDate(serie.QRainFlood_Before_Date),
                        HcdDate(serie.QRainFlood_End_Date), HcdDate(serie.LevelYearMax_Date), HcdDate(serie.LevelSpringIceDriftMax_Date),
                        HcdDate(serie.QMomentSummerMin_Date), HcdDate(serie.QMonthSummerMinAverage_Date), HcdDate(serie.QMomentWinterMin_Date),
                        HcdDate(serie.QMonthWinterMinAverage_Date), HcdDate(serie.QMomentYearMin_Date), HcdDate(serie.QMonthYearMinAverage_Date),
                        HcdInt(serie.SpringFloodDuration), HcdInt(serie.RainFloodRaiseDuration), HcdInt(serie.RainFloodFadingDuration),
                        HcdText(serie.UserString1), HcdText(serie.UserString2), HcdText(serie.UserString3)
                    });
                    lines.Add(string.Join(";", fields));

                    // Daily values only when there is at least one. / Ежедневные значения, только если есть хотя бы одно.
                    if (serie.QDay != null && !Array.TrueForAll(serie.QDay, double.IsNaN))
                    {
                        fields = new List<string> { HcdDaily, code, HcdInt(serie.Year) };
                        for (int i = 0; i < DateManipulator.Months * DateManipulator.Days; i++)
                        {
                            fields.Add(i < serie.QDay.Length ? HcdDouble(serie.QDay[i]) : string.Empty);
                        }
                        lines.Add(string.Join(";", fields));
                    }
                }

                if (IncludeProlongedData)
                {
                    foreach (HydroDataSerieProlonged serie in post.ProlongedData)
                    {
                        if (serie.Year < StartYear || serie.Year > FinishYear)
                        {
                            continue;
                        }
                        for (int i = 0; i < DataTypeCount; i++)
                        {
                            ProlongedData data = serie.GetSpecifiedValue(i);
                            if (!double.IsNaN(data.Value) && HydroDictionaries.HCD_DataTypeIndex.TryGetValue(i, out int hcdCode))
                            {
                                lines.Add(string.Join(";", HcdProlonged, code, HcdInt(serie.Year), HcdInt(hcdCode), HcdDouble(data.Value), HcdDouble(data.Error)));
                            }
                        }
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// Reads an HCD file into this database. Rivers and posts are matched by code; a code that fails
        /// validation is skipped (counted Skipped) unless AddRiversAndPostsWithInvalidCode. OverwriteImportData
        /// replaces existing rivers, posts (keeping their Id, selection and series), observed years (keeping
        /// their daily values) and prolonged values; without it these are skipped and only what is missing is
        /// added. OverwriteAdditionalTables replaces daily values a year already has. A malformed line counts
        /// Wrong (data lines and unknown record types in the post counter) and the rest is still imported.
        /// Читает файл HCD в эту базу. Реки и посты сопоставляются по коду; код, не прошедший проверку,
        /// пропускается (счётчик Skipped), если не задано AddRiversAndPostsWithInvalidCode. OverwriteImportData
        /// заменяет имеющиеся реки, посты (с сохранением Id, выбора и рядов), наблюдённые годы (с сохранением
        /// ежедневных значений) и удлинённые значения; без него они пропускаются и добавляется только
        /// недостающее. OverwriteAdditionalTables заменяет уже имеющиеся ежедневные значения года. Ошибочная
        /// строка считается Wrong (строки данных и неизвестные типы записей - в счётчике постов), остальное
        /// импортируется.
        /// </summary>
        public void ImportFromHCD(List<string> Contents, bool AddRiversAndPostsWithInvalidCode, bool OverwriteImportData, bool OverwriteAdditionalTables, bool ImportProlongedData, bool ResetImportCounters)
        {
            if (ResetImportCounters)
            {
                RiverImportCounter.Reset();
                PostImportCounter.Reset();
            }
            bool changed = false;

            List<string[]> records = new List<string[]>();
            foreach (string line in Contents)
            {
                if (line.Trim() != string.Empty && !line.StartsWith('#'))
                {
                    records.Add(line.Split(';'));
                }
            }

            // Pass 1: rivers and posts. / Проход 1: реки и посты.
            foreach (string[] fields in records)
            {
                string tag = fields[0].Trim();
                try
                {
                    if (tag == HcdRiver)
                    {
                        ImportRiver(new HcdReader(fields, HcdRiverFields), AddRiversAndPostsWithInvalidCode, OverwriteImportData, ref changed);
                    }
                    else if (tag == HcdPost)
                    {
                        ImportPost(new HcdReader(fields, HcdPostFields), AddRiversAndPostsWithInvalidCode, OverwriteImportData, ref changed);
                    }
                    else if (tag != HcdHeader && tag != HcdObserved && tag != HcdDaily && tag != HcdProlonged)
                    {
                        PostImportCounter.Wrong++;
                    }
                }
                catch (FormatException)
                {
                    if (tag == HcdRiver) RiverImportCounter.Wrong++;
                    else PostImportCounter.Wrong++;
                }
            }

            // First post of each code. / Первый пост каждого кода.
            Dictionary<string, HydroPost> postByCode = new Dictionary<string, HydroPost>();
            foreach (HydroPost post in Posts)
            {
                postByCode.TryAdd(post.Code ?? string.Empty, post);
            }

            // Pass 2: observed years, before pass 3 may create a year for its daily values.
            // Проход 2: наблюдённые годы, до того как проход 3 может создать год для ежедневных значений.
            // Pass 3: daily values and prolonged values. / Проход 3: ежедневные и удлинённые значения.
            for (int pass = 2; pass <= 3; pass++)
            {
                foreach (string[] fields in records)
                {
                    string tag = fields[0].Trim();
                    bool inPass = pass == 2 ? tag == HcdObserved : (tag == HcdDaily || (tag == HcdProlonged && ImportProlongedData));
                    if (!inPass)
                    {
                        continue;
                    }
                    try
                    {
                        HcdReader reader = new HcdReader(fields, tag == HcdObserved ? HcdObservedFields : tag == HcdDaily ? HcdDailyFields : HcdProlongedFields);
                        string code = reader.Text();
                        if (HydroDictionaries.HydroPostCodeIsValid(code, out string normalizedCode))
                        {
                            code = normalizedCode;
                        }
                        int year = reader.Integer();
                        if (year == -1)
                        {
                            throw new FormatException();
                        }
                        // Lines of a post that is not in the database are ignored. / Строки поста, которого нет в базе, игнорируются.
                        if (!postByCode.TryGetValue(code, out HydroPost? post))
                        {
                            continue;
                        }
                        if (tag == HcdObserved)
                        {
                            ImportObserved(reader, post, year, OverwriteImportData, ref changed);
                        }
                        else if (tag == HcdDaily)
                        {
                            ImportDaily(reader, post, year, OverwriteAdditionalTables, ref changed);
                        }
                        else
                        {
                            ImportProlonged(reader, post, year, OverwriteImportData, ref changed);
                        }
                    }
                    catch (FormatException)
                    {
                        PostImportCounter.Wrong++;
                    }
                }
            }

            if (changed)
            {
                foreach (HydroPost post in Posts)
                {
                    post.ObservedData.Sort();
                    post.ProlongedData.Sort();
                }
                IsSaved = false;
            }
        }

        private void ImportRiver(HcdReader Reader, bool AddInvalidCode, bool Overwrite, ref bool Changed)
        {
            River river = new River
            {
                Code = Reader.Text(),
                Name = Reader.Text(),
                OwnerCode = Reader.Text(),
                Type = Reader.Integer(),
                MouthDistance = Reader.Double(),
                AreaTotal = Reader.Double(),
                AreaUSSR = Reader.Double(),
                LenghtTotal = Reader.Double(),
                LenghtUSSR = Reader.Double(),
                ParentRiverCount = Reader.Integer(),
                ParenRiverLength = Reader.Double(),
                LakeCount = Reader.Integer(),
                LakeArea = Reader.Double(),
                ExtendedProperty = Reader.Text(),
                NaturalResourceMinistryName = Reader.Text()
            };

            // A river code is 9 digits. / Код реки - 9 цифр.
            bool isValid = river.Code.Length == 9;
            foreach (char c in river.Code)
            {
                isValid = isValid && char.IsAsciiDigit(c);
            }
            int index = Rivers.FindIndex(r => r.Code == river.Code);

            if (!isValid && !AddInvalidCode)
            {
                RiverImportCounter.Skipped++;
            }
            else if (index < 0)
            {
                Rivers.Add(river);
                RiverImportCounter.NewlyImported++;
                Changed = true;
            }
            else if (Overwrite)
            {
                river.Selected = Rivers[index].Selected;
                Rivers[index] = river;
                RiverImportCounter.Overwrited++;
                Changed = true;
            }
            else
            {
                RiverImportCounter.Skipped++;
            }
        }

        private void ImportPost(HcdReader Reader, bool AddInvalidCode, bool Overwrite, ref bool Changed)
        {
            HydroPost post = new HydroPost
            {
                Code = Reader.Text(),
                PostName = Reader.Text(),
                OwnerCode = Reader.Text(),
                MouthDistance = Reader.Double(),
                SourceDistance = Reader.Double(),
                Latitude = Reader.Double(),
                Longitude = Reader.Double(),
                TerritoryCode = Reader.Text(),
                LandscapeZoneCode = Reader.Text(),
                DrainageArea = Reader.Double(),
                NullHeight = Reader.Double(),
                HeightSystemCode = Reader.Integer(),
                AdmCode = Reader.Integer(),
                UGMSCode = Reader.Integer(),
                OpenDate = Reader.Date(),
                CloseDate = Reader.Date(),
                ReopeningDate = Reader.Date(),
                CategoryCode = Reader.Text(),
                TypeCode = Reader.Text(),
                DepartmentCode = Reader.Text(),
                DepartmentName = Reader.Text(),
                AverageWatershedHeight = Reader.Double(),
                AverageWatershedSlope = Reader.Double(),
                RiverBedNetworkDensity = Reader.Double(),
                LakeDensity = Reader.Double(),
                WetlandDensity = Reader.Double(),
                ForestDensity = Reader.Double(),
                ArableDensity = Reader.Double(),
                GlaciationDensity = Reader.Double(),
                DrainLandArea = Reader.Double(),
                DrainForestArea = Reader.Double(),
                TundraDensity = Reader.Double(),
                ArableDetectYear = Reader.Integer(),
                AverageRiverSlope = Reader.Double(),
                WeightedRiverSlope = Reader.Double(),
                UnknownCode = Reader.Integer(),
                UnknownData1 = Reader.Double(),
                UnknownData2 = Reader.Double()
            };

            bool isValid = HydroDictionaries.HydroPostCodeIsValid(post.Code, out string normalizedCode);
            if (isValid)
            {
                post.Code = normalizedCode;
            }
            int index = Posts.FindIndex(p => p.Code == post.Code);

            if (!isValid && !AddInvalidCode)
            {
                PostImportCounter.Skipped++;
            }
            else if (index < 0)
            {
                Posts.Add(post);
                PostImportCounter.NewlyImported++;
                Changed = true;
            }
            else if (Overwrite)
            {
                // The passport is replaced; identity, selection and series stay.
                // Паспорт заменяется; идентификатор, выбор и ряды остаются.
                HydroPost existing = Posts[index];
                post.Id = existing.Id;
                post.IsValid = existing.IsValid;
                post.Selected = existing.Selected;
                post.ObservedData = existing.ObservedData;
                post.ProlongedData = existing.ProlongedData;
                Posts[index] = post;
                PostImportCounter.Overwrited++;
                Changed = true;
            }
            else
            {
                PostImportCounter.Skipped++;
            }
        }

        private static void ImportObserved(HcdReader Reader, HydroPost Post, int Year, bool Overwrite, ref bool Changed)
        {
            HydroDataSerie serie = new HydroDataSerie(Year);
            for (int i = 0; i < DataTypeCount; i++)
            {
                serie.SetSpecifiedValue(i, Reader.Double());
            }
            serie.QYearAverage_Note = Reader.Integer();
            serie.QMomentYearMax_Note = Reader.Integer();
            serie.QMomentYearMin_Note = Reader.Integer();
            serie.QMonthYearMinAverage_Note = Reader.Integer();
            serie.Q30DaysYearMin_Note = Reader.Integer();
            serie.LevelYearMax_Note = Reader.Integer();
            serie.QSpringFloodMomentMax_Date = Reader.Date();
            serie.QSpringFloodMaxAveragePerDay_Date = Reader.Date();
            serie.SpringFloodStart_Date = Reader.Date();
            serie.SpringFloodEnd_Date = Reader.Date();
            serie.QRainFloodMomentMax_Date = Reader.Date();
            serie.QRainFlood_Before_Date = Reader.Date();
            serie.QRainFlood_End_Date = Reader.Date();
            serie.LevelYearMax_Date = Reader.Date();
            serie.LevelSpringIceDriftMax_Date = Reader.Date();
            serie.QMomentSummerMin_Date = Reader.Date();
            serie.QMonthSummerMinAverage_Date = Reader.Date();
            serie.QMomentWinterMin_Date = Reader.Date();
            serie.QMonthWinterMinAverage_Date = Reader.Date();
            serie.QMomentYearMin_Date = Reader.Date();
            serie.QMonthYearMinAverage_Date = Reader.Date();
            serie.SpringFloodDuration = Reader.Integer();
            serie.RainFloodRaiseDuration = Reader.Integer();
            serie.RainFloodFadingDuration = Reader.Integer();
            serie.UserString1 = Reader.Text();
            serie.UserString2 = Reader.Text();
            serie.UserString3 = Reader.Text();

            int index = Post.ObservedData.FindIndex(s => s.Year == Year);
            if (index < 0)
            {
                Post.ObservedData.Add(serie);
                Changed = true;
            }
            else if (Overwrite)
            {
                // Daily values belong to the additional tables. / Ежедневные значения относятся к дополнительным таблицам.
                serie.QDay = Post.ObservedData[index].QDay;
                Post.ObservedData[index] = serie;
                Changed = true;
            }
        }

        private static void ImportDaily(HcdReader Reader, HydroPost Post, int Year, bool OverwriteAdditionalTables, ref bool Changed)
        {
            double[] qDay = HydroDataSerie.GetEmptyQDay();
            for (int i = 0; i < qDay.Length; i++)
            {
                qDay[i] = Reader.Double();
            }

            HydroDataSerie? serie = Post.ObservedData.Find(s => s.Year == Year);
            if (serie == null)
            {
                serie = new HydroDataSerie(Year);
                Post.ObservedData.Add(serie);
            }
            else if (serie.QDay != null && !Array.TrueForAll(serie.QDay, double.IsNaN) && !OverwriteAdditionalTables)
            {
                return;
            }
            serie.QDay = qDay;
            Changed = true;
        }

        private static void ImportProlonged(HcdReader Reader, HydroPost Post, int Year, bool Overwrite, ref bool Changed)
        {
            int hcdCode = Reader.Integer();
            double value = Reader.Double();
            double error = Reader.Double();

            int dataTypeIndex = -1;
            foreach (var pair in HydroDictionaries.HCD_DataTypeIndex)
            {
                if (pair.Value == hcdCode) dataTypeIndex = pair.Key;
            }
            if (dataTypeIndex < 0)
            {
                throw new FormatException();
            }

            HydroDataSerieProlonged? serie = Post.ProlongedData.Find(s => s.Year == Year);
            if (serie == null)
            {
                serie = new HydroDataSerieProlonged(Year);
                Post.ProlongedData.Add(serie);
            }
            else if (!double.IsNaN(serie.GetSpecifiedValue(dataTypeIndex).Value) && !Overwrite)
            {
                return;
            }
            serie.Set(hcdCode, value, error);
            Changed = true;
        }

        private static string HcdText(string Value)
        {
            return (Value ?? string.Empty).Replace(';', ',').Replace('\r', ' ').Replace('\n', ' ');
        }

        private static string HcdDouble(double Value)
        {
            return double.IsNaN(Value) ? string.Empty : Value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string HcdInt(int Value)
        {
            return Value == -1 ? string.Empty : Value.ToString(CultureInfo.InvariantCulture);
        }

        private static string HcdDate(DateTime Value)
        {
            return Value.Year == DateManipulator.FakeYear ? string.Empty : Value.ToString(HcdDateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the fields of one record in order, after the record type; a short record or a field
        /// that does not parse throws FormatException.
        /// Читает поля одной записи по порядку после типа записи; короткая запись или поле, которое не
        /// разбирается, вызывает FormatException.
        /// </summary>
        private class HcdReader
        {
            private readonly string[] _fields;
            private int _next = 1;

            public HcdReader(string[] Fields, int Count)
            {
                if (Fields.Length < Count)
                {
                    throw new FormatException();
                }
                _fields = Fields;
            }

            public string Text()
            {
                return _fields[_next++];
            }

            /// <summary>
            /// Empty = NaN; a decimal comma is accepted. / Пусто = NaN; допускается десятичная запятая.
            /// </summary>
            public double Double()
            {
                string text = Text().Trim();
                if (text == string.Empty)
                {
                    return double.NaN;
                }
                if (!double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                {
                    throw new FormatException();
                }
                return value;
            }

            /// <summary>
            /// Empty = -1. / Пусто = -1.
            /// </summary>
            public int Integer()
            {
                string text = Text().Trim();
                if (text == string.Empty)
                {
                    return -1;
                }
                if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                {
                    throw new FormatException();
                }
                return value;
            }

            /// <summary>
            /// yyyy-MM-dd; empty = FakeDate. / yyyy-MM-dd; пусто = FakeDate.
            /// </summary>
            public DateTime Date()
            {
                string text = Text().Trim();
                if (text == string.Empty)
                {
                    return DateManipulator.FakeDate;
                }
                if (!DateTime.TryParseExact(text, HcdDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value))
                {
                    throw new FormatException();
                }
                return value;
            }
        }
    }
}
