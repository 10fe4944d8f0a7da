/*
 * Models one hydrological post: passport scalars, a list of observed years and a list of prolonged
 * years, keyed by a Guid. Unset scalars hold sentinel defaults: NaN for doubles, -1 for integer
 * codes, DateManipulator.FakeDate for dates and empty strings for text. GetSpecifiedHydroDataLine
 * pulls one data type out of the observed years into a HydroDataLine. Write and Read form a
 * matching binary pair: the Guid, every passport field in a fixed order, then each list as a count
 * followed by its items, which delegate to the series' own Write and Read.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Zenravo.Common;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// A hydrological post: passport fields, observed years and prolonged years. Its Guid identifies it
    /// across edits and both file formats.
    /// Гидрологический пост: паспортные поля, наблюдённые и удлинённые ряды. Guid опознаёт пост при
    /// правке и в обоих форматах файлов.
    /// </summary>
    public class HydroPost : IComparable<HydroPost>
    {
        /// <summary>
        /// Backing field for ObservedData. Only the setter sorts, so items added through the
        /// getter, as Read does, keep their insertion order.
        /// </summary>
        private List<HydroDataSerie> _observedData = new List<HydroDataSerie>();

        /// <summary>
        /// The identity; public read-write only so that XmlSerializer keeps it. / Идентификатор;
        /// открыт для записи только ради XmlSerializer.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Exposes the same Guid as Id without a setter.
        /// </summary>
        public Guid GetId
        {
            get => Id;
        }

        /// <summary>
        /// IsValid and Selected are plain flags here, and both are persisted by Write.
        /// </summary>
        public bool IsValid { get; set; }
        public bool Selected { get; set; }
        public string Code { get; set; } = string.Empty;
        public string PostName { get; set; } = string.Empty;
        /// <summary>
        /// Code of the river the post stands on. / Код реки, на которой стоит пост.
        /// </summary>
        public string OwnerCode { get; set; } = string.Empty;
        public double MouthDistance { get; set; } = double.NaN;
        public double SourceDistance { get; set; } = double.NaN;
        public double Latitude { get; set; } = double.NaN;
        public double Longitude { get; set; } = double.NaN;
        public string TerritoryCode { get; set; } = string.Empty;
        public string LandscapeZoneCode { get; set; } = string.Empty;
        public double DrainageArea { get; set; } = double.NaN;
        public double NullHeight { get; set; } = double.NaN;
        /// <summary>
        /// Integer codes use -1 for "not set", since int has no NaN.
        /// </summary>
        public int HeightSystemCode { get; set; } = -1;
        public int AdmCode { get; set; } = -1;
        public int UGMSCode { get; set; } = -1;
        public DateTime OpenDate { get; set; } = DateManipulator.FakeDate;
        public DateTime CloseDate { get; set; } = DateManipulator.FakeDate;
        public DateTime ReopeningDate { get; set; } = DateManipulator.FakeDate;
        public string CategoryCode { get; set; } = string.Empty;
        public string TypeCode { get; set; } = string.Empty;
        public string DepartmentCode { get; set; } = string.Empty;
        public string DepartmentName { get; set; } = string.Empty;
        public double AverageWatershedHeight { get; set; } = double.NaN;
        public double AverageWatershedSlope { get; set; } = double.NaN;
        public double RiverBedNetworkDensity { get; set; } = double.NaN;
        public double LakeDensity { get; set; } = double.NaN;
        public double WetlandDensity { get; set; } = double.NaN;
        public double ForestDensity { get; set; } = double.NaN;
        public double ArableDensity { get; set; } = double.NaN;
        public double GlaciationDensity { get; set; } = double.NaN;
        public double DrainLandArea { get; set; } = double.NaN;
        public double DrainForestArea { get; set; } = double.NaN;
        public double TundraDensity { get; set; } = double.NaN;
        public int ArableDetectYear { get; set; } = -1;
        public double AverageRiverSlope { get; set; } = double.NaN;
        public double WeightedRiverSlope { get; set; } = double.NaN;
        public int UnknownCode { get; set; } = -1;
        public double UnknownData1 { get; set; } = double.NaN;
        public double UnknownData2 { get; set; } = double.NaN;

        /// <summary>
        /// Observed years; an assigned list is sorted by year, because the difference integral curve
        /// sums in list order.
        /// Наблюдённые годы; присвоенный список сортируется по году, так как разностная интегральная
        /// кривая суммирует в порядке списка.
        /// </summary>
        public List<HydroDataSerie> ObservedData
        {
            get => _observedData;
            set
            {
                // The caller's list is kept and sorted in place, not copied, so the caller sees
                // the new order; assigning null throws from Sort.
                _observedData = value;
                _observedData.Sort();
            }
        }

        /// <summary>
        /// Not sorted by this class, so its order is the order of Add calls, or of the stream in
        /// Read.
        /// </summary>
        public List<HydroDataSerieProlonged> ProlongedData { get; set; } = new List<HydroDataSerieProlonged>();

        public HydroPost()
        {
            // Gives each new post a fresh identity. XmlSerializer goes through this constructor
            // and then overwrites Id through its setter when the element is present.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Keeps a given identity, as Read does with the Guid from the stream, so a reloaded post
        /// matches its earlier self.
        /// </summary>
        public HydroPost(Guid Id)
        {
            this.Id = Id;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so it also gets a new Guid.
        /// </summary>
        public HydroPost(string Code, string PostName, string OwnerCode) : this()
        {
            this.Code = Code;
            this.PostName = PostName;
            this.OwnerCode = OwnerCode;
        }

        /// <summary>
        /// Orders by Code (ordinal), then by PostName. / Порядок по коду (ординально), затем по имени.
        /// </summary>
        public int CompareTo(HydroPost? other)
        {
            // A null other sorts first.
            if (other == null) return 1;
            // Ordinal compares UTF-16 code units, not numbers or culture order: "100" sorts before
            // "20" because '1' < '2', and "Z" sorts before "a". Equal codes fall through to
            // PostName.
            int result = string.CompareOrdinal(Code, other.Code);
            return result != 0 ? result : string.CompareOrdinal(PostName, other.PostName);
        }

        /// <summary>
        /// The observed (not prolonged) values of one data type (0..49), computed.
        /// Наблюдённые (не удлинённые) значения одного типа данных (0..49), рассчитанные.
        /// </summary>
        public HydroDataLine GetSpecifiedHydroDataLine(int DataTypeIndex)
        {
            // Built fresh on each call, so later edits to ObservedData are not reflected in a line
            // already returned.
            HydroDataLine line = new HydroDataLine();
            // Follows list order, which is year order only when the list was assigned or otherwise
            // kept sorted.
            foreach (HydroDataSerie serie in ObservedData)
            {
                double value = serie.GetSpecifiedValue(DataTypeIndex);
                // Years whose value is NaN are skipped, so the line can have gaps in years instead
                // of NaN entries.
                if (!double.IsNaN(value))
                {
                    line.Add(serie.Year, value);
                }
            }
            // Calc runs once, after all points are added.
            line.Calc();
            return line;
        }

        /// <summary>
        /// Binary layout of version 1. / Двоичный формат версии 1.
        /// </summary>
        internal void Write(BinaryWriter Writer)
        {
            // ToByteArray gives 16 bytes, which is exactly what Read takes back with
            // ReadBytes(16).
            Writer.Write(Id.ToByteArray());
            Writer.Write(IsValid);
            Writer.Write(Selected);
            // BinaryWriter.Write(string) throws on null, so null strings are written as empty and
            // come back as empty, not null.
            Writer.Write(Code ?? string.Empty);
            Writer.Write(PostName ?? string.Empty);
            Writer.Write(OwnerCode ?? string.Empty);
            Writer.Write(MouthDistance);
            Writer.Write(SourceDistance);
            Writer.Write(Latitude);
            Writer.Write(Longitude);
            Writer.Write(TerritoryCode ?? string.Empty);
            Writer.Write(LandscapeZoneCode ?? string.Empty);
            Writer.Write(DrainageArea);
            Writer.Write(NullHeight);
            Writer.Write(HeightSystemCode);
            Writer.Write(AdmCode);
            Writer.Write(UGMSCode);
            // Only Ticks is written, so DateTimeKind is lost and Read rebuilds each date as
            // Unspecified.
            Writer.Write(OpenDate.Ticks);
            Writer.Write(CloseDate.Ticks);
            Writer.Write(ReopeningDate.Ticks);
            Writer.Write(CategoryCode ?? string.Empty);
            Writer.Write(TypeCode ?? string.Empty);
            Writer.Write(DepartmentCode ?? string.Empty);
            Writer.Write(DepartmentName ?? string.Empty);
            Writer.Write(AverageWatershedHeight);
            Writer.Write(AverageWatershedSlope);
            Writer.Write(RiverBedNetworkDensity);
            Writer.Write(LakeDensity);
            Writer.Write(WetlandDensity);
            Writer.Write(ForestDensity);
            Writer.Write(ArableDensity);
            Writer.Write(GlaciationDensity);
            Writer.Write(DrainLandArea);
            Writer.Write(DrainForestArea);
            Writer.Write(TundraDensity);
            Writer.Write(ArableDetectYear);
            Writer.Write(AverageRiverSlope);
            Writer.Write(WeightedRiverSlope);
            Writer.Write(UnknownCode);
            Writer.Write(UnknownData1);
            Writer.Write(UnknownData2);
            // Each list is prefixed by its Int32 count so Read knows how many items follow, with
            // observed years before prolonged years.
            Writer.Write(ObservedData.Count);
            foreach (HydroDataSerie serie in ObservedData)
            {
                serie.Write(Writer);
            }
            Writer.Write(ProlongedData.Count);
            foreach (HydroDataSerieProlonged serie in ProlongedData)
            {
                serie.Write(Writer);
            }
        }

        internal static HydroPost Read(BinaryReader Reader)
        {
            // Initializer assignments run in written order, each consuming the next field of the
            // stream, so their order must match Write line for line; moving one shifts every later
            // field. If fewer than 16 bytes remain, the Guid constructor throws ArgumentException.
            HydroPost post = new HydroPost(new Guid(Reader.ReadBytes(16)))
            {
                IsValid = Reader.ReadBoolean(),
                Selected = Reader.ReadBoolean(),
                Code = Reader.ReadString(),
                PostName = Reader.ReadString(),
                OwnerCode = Reader.ReadString(),
                MouthDistance = Reader.ReadDouble(),
                SourceDistance = Reader.ReadDouble(),
                Latitude = Reader.ReadDouble(),
                Longitude = Reader.ReadDouble(),
                TerritoryCode = Reader.ReadString(),
                LandscapeZoneCode = Reader.ReadString(),
                DrainageArea = Reader.ReadDouble(),
                NullHeight = Reader.ReadDouble(),
                HeightSystemCode = Reader.ReadInt32(),
                AdmCode = Reader.ReadInt32(),
                UGMSCode = Reader.ReadInt32(),
                OpenDate = new DateTime(Reader.ReadInt64()),
                CloseDate = new DateTime(Reader.ReadInt64()),
                ReopeningDate = new DateTime(Reader.ReadInt64()),
                CategoryCode = Reader.ReadString(),
                TypeCode = Reader.ReadString(),
                DepartmentCode = Reader.ReadString(),
                DepartmentName = Reader.ReadString(),
                AverageWatershedHeight = Reader.ReadDouble(),
                AverageWatershedSlope = Reader.ReadDouble(),
                RiverBedNetworkDensity = Reader.ReadDouble(),
                LakeDensity = Reader.ReadDouble(),
                WetlandDensity = Reader.ReadDouble(),
                ForestDensity = Reader.ReadDouble(),
                ArableDensity = Reader.ReadDouble(),
                GlaciationDensity = Reader.ReadDouble(),
                DrainLandArea = Reader.ReadDouble(),
                DrainForestArea = Reader.ReadDouble(),
                TundraDensity = Reader.ReadDouble(),
                ArableDetectYear = Reader.ReadInt32(),
                AverageRiverSlope = Reader.ReadDouble(),
                WeightedRiverSlope = Reader.ReadDouble(),
                UnknownCode = Reader.ReadInt32(),
                UnknownData1 = Reader.ReadDouble(),
                UnknownData2 = Reader.ReadDouble()
            };
            // A count of zero or less reads no items. Items are appended without sorting, keeping
            // the order they were written in.
            int count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                post.ObservedData.Add(HydroDataSerie.Read(Reader));
            }
            count = Reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                post.ProlongedData.Add(HydroDataSerieProlonged.Read(Reader));
            }
            return post;
        }
    }
}
