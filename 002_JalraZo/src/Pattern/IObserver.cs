using System;

namespace JalraZo.Pattern
{
	/// <summary>
	/// オブザーバー
	/// </summary>
	/// <typeparam name="T_NOTIFY_TYPE">通知時の型</typeparam>
	public interface IObserver<T_NOTIFY_TYPE>
	{
		/// <summary>
		/// 更新通知
		/// </summary>
		/// <param name="subject">更新通知したオブジェクト</param>
		/// <param name="notify_type">使用しない</param>
		void Update( ISubject<T_NOTIFY_TYPE> subject, T_NOTIFY_TYPE notify_type );
	}
}
