namespace TalroRio.AppLog.AppLogProvider
{
	/// <summary>
	/// 系统核心日志类
	/// </summary>
	public abstract class ATalroRioLog
	{
		#region Write2Log 写日志
		/// <summary>
		/// 写日志
		/// </summary>
		/// <param name="LogContent">日志内容</param>
		/// <returns>true ok false error</returns>
		public abstract bool Write2Log(string LogContent);
		#endregion Write2Log
	}
}
