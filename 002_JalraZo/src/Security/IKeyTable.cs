namespace JalraZo.Security
{
    /// <summary>
    /// キーテーブル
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
