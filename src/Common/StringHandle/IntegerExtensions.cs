namespace Zenravo.Common
{
    /// <summary>
    /// Extension form of Strings.GetStringFromInteger.
    /// Форма расширения для Strings.GetStringFromInteger.
    /// </summary>
    public static class IntegerExtensions
    {
        public static string GetStringFromInteger(this int Value, bool NegativeAsEmpty)
        {
            return StringHandle.Strings.GetStringFromInteger(Value, NegativeAsEmpty);
        }
    }
}
