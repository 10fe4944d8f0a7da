using System;
using System.IO;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// A river of the database; its Code links posts (HydroPost.OwnerCode) and tributaries (OwnerCode).
    /// Река базы данных; по её коду привязываются посты (HydroPost.OwnerCode) и притоки (OwnerCode).
    /// </summary>
    public class River : IComparable<River>
    {
        public bool Selected { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Code of the river this one flows into, "" = none. / Код реки, в которую впадает эта, "" = нет.
        /// </summary>
        public string OwnerCode { get; set; } = string.Empty;
        /// <summary>
        /// Key of HydroDictionaries.RiverType, -1 = none. / Ключ HydroDictionaries.RiverType, -1 = нет.
        /// </summary>
        public int Type { get; set; } = -1;
        public double MouthDistance { get; set; } = double.NaN;
        public double AreaTotal { get; set; } = double.NaN;
        public double AreaUSSR { get; set; } = double.NaN;
        public double LenghtTotal { get; set; } = double.NaN;
        public double LenghtUSSR { get; set; } = double.NaN;
        public int ParentRiverCount { get; set; } = -1;
        public double ParenRiverLength { get; set; } = double.NaN;
        public int LakeCount { get; set; } = -1;
        public double LakeArea { get; set; } = double.NaN;
        public string ExtendedProperty { get; set; } = string.Empty;
        public string NaturalResourceMinistryName { get; set; } = string.Empty;

        public River()
        {
        }

        public River(string Code, string Name, string OwnerCode)
        {
            this.Code = Code;
            this.Name = Name;
            this.OwnerCode = OwnerCode;
        }

        /// <summary>
        /// Orders by Code (ordinal), then by Name. / Порядок по коду (ординально), затем по имени.
        /// </summary>
        public int CompareTo(River? other)
        {
            if (other == null) return 1;
            int result = string.CompareOrdinal(Code, other.Code);
            return result != 0 ? result : string.CompareOrdinal(Name, other.Name);
        }

        /// <summary>
        /// Binary layout of version 1. / Двоичный формат версии 1.
        /// </summary>
        internal void Write(BinaryWriter Writer)
        {
            Writer.Write(Selected);
            Writer.Write(Code ?? string.Empty);
            Writer.Write(Name ?? string.Empty);
            Writer.Write(OwnerCode ?? string.Empty);
            Writer.Write(Type);
            Writer.Write(MouthDistance);
            Writer.Write(AreaTotal);
            Writer.Write(AreaUSSR);
            Writer.Write(LenghtTotal);
            Writer.Write(LenghtUSSR);
            Writer.Write(ParentRiverCount);
            Writer.Write(ParenRiverLength);
            Writer.Write(LakeCount);
            Writer.Write(LakeArea);
            Writer.Write(ExtendedProperty ?? string.Empty);
            Writer.Write(NaturalResourceMinistryName ?? string.Empty);
        }

        internal static River Read(BinaryReader Reader)
        {
            return new River
            {
                Selected = Reader.ReadBoolean(),
                Code = Reader.ReadString(),
                Name = Reader.ReadString(),
                OwnerCode = Reader.ReadString(),
                Type = Reader.ReadInt32(),
                MouthDistance = Reader.ReadDouble(),
                AreaTotal = Reader.ReadDouble(),
                AreaUSSR = Reader.ReadDouble(),
                LenghtTotal = Reader.ReadDouble(),
                LenghtUSSR = Reader.ReadDouble(),
                ParentRiverCount = Reader.ReadInt32(),
                ParenRiverLength = Reader.ReadDouble(),
                LakeCount = Reader.ReadInt32(),
                LakeArea = Reader.ReadDouble(),
                ExtendedProperty = Reader.ReadString(),
                NaturalResourceMinistryName = Reader.ReadString()
            };
        }
    }
}
