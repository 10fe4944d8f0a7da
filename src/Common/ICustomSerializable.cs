using System.IO;

namespace Zenravo.Common
{
    /// <summary>
    /// A type that BinaryFile can write and read: Version chooses the layout that Serialize writes.
    /// Тип, который BinaryFile умеет записать и прочитать: Version задаёт формат записи.
    /// </summary>
    public interface ICustomSerializable
    {
        bool Deserialize(BinaryReader Reader);

        void Serialize(BinaryWriter Writer, int Version);
    }
}
