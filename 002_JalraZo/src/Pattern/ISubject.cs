using System;

namespace JalraZo.Pattern
{
    /// <summary>
    /// オブザーバー監視対象
    /// </summary>
    public interface ISubject<T_NOTIFY_TYPE>
    {
        /// <summary>
        /// オブザーバー全削除
        /// </summary>
        void ClearObserver();
        /// <summary>
        /// オブザーバー追加
        /// </summary>
        /// <param name="observer">オブザーバー登録</param>
        void Attach( IObserver<T_NOTIFY_TYPE> observer );
        /// <summary>
        /// オブザーバー解除
        /// </summary>
        /// <param name="observer">オブザーバー解除</param>
        /// <returns>結果true=成功、false=失敗</returns>
        bool Detach( IObserver<T_NOTIFY_TYPE> observer );
        /// <summary>
        /// オブザーバー通知
        /// </summary>
        /// <param name="notify_type">使用しない</param>

        void Notify( T_NOTIFY_TYPE notify_type );
    }
}
