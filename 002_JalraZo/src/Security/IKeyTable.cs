namespace JalraZo.Security
{
    /// <summary>
    /// Only the indexer's read side is part of the contract; key numbers are ushort.
    /// </summary>
    public interface IKeyTable
    {
        /// <summary>
        /// キー情報
        /// </summary>
        /// <param name="param">キー番号</param>
        /// <returns>キー値</returns>
        string this[ushort param] { get; }
    }
}
