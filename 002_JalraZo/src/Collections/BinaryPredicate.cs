namespace JalraZo.Collections
{
    /// <summary>
    /// 二項関数用デリゲート。
    /// この条件を満たせばtrueとなるBool関数をstaticなメソッドから代入して使用する。
    /// </summary>
    /// <typeparam name="T">比較対象の要素型</typeparam>
    /// <param name="item1">比較対象1</param>
    /// <param name="item2">比較対象2</param>
    /// <returns>条件を満たせば真、その他は偽</returns>
    public delegate bool BinaryPredicate<T>( T item1, T item2 );
}
