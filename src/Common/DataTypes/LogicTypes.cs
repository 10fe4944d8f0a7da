namespace Zenravo.Common.DataTypes
{
    /// <summary>
    /// An integer with a validity flag: Flag is true when the value was parsed or is valid.
    /// Целое число с признаком достоверности: Flag = true, если значение прочитано или допустимо.
    /// </summary>
    public struct LogicInteger
    {
        public bool Flag;
        public int Value;

        public LogicInteger(bool Flag, int Value)
        {
            this.Flag = Flag;
            this.Value = Value;
        }
    }

    /// <summary>
    /// A real number with a validity flag.
    /// Вещественное число с признаком достоверности.
    /// </summary>
    public struct LogicDouble
    {
        public bool Flag;
        public double Value;

        public LogicDouble(bool Flag, double Value)
        {
            this.Flag = Flag;
            this.Value = Value;
        }
    }

    /// <summary>
    /// A text with a validity flag.
    /// Строка с признаком достоверности.
    /// </summary>
    public struct LogicString
    {
        public bool Flag;
        public string Value;

        public LogicString(bool Flag, string Value)
        {
            this.Flag = Flag;
            this.Value = Value;
        }
    }
}
