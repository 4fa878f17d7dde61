namespace JalraZo.Collections
{
    /// <summary>
    /// 挿入時重複動作ポリシー
    /// </summary>
    internal enum DuplicatePolicy
    {
        /// <summary> 引数2番目を前に挿入 </summary>
        InsertFirst,
        /// <summary> 引数2番目を後に挿入 </summary>
        InsertLast,
        /// <summary> 引数2番目と見つけた要素を交換 </summary>
        ReplaceFirst,
        /// <summary> 引数2番目と見つけた最後の要素を交換 </summary>
        ReplaceLast,
        /// <summary> 何もしないで即終了 </summary>
        DoNothing,
    }
}
