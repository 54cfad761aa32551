namespace TalroRio.AppLog.AppLogProvider
{
	/// <summary>
	/// 日志写入器的接口
	/// </summary>
	public interface IAppLogWriter
	{
		/// <summary>
		/// 写日志至文件
		/// </summary>
		/// <param name="LogContent">日志内容</param>
		/// <param name="AppenderInf">日志器的信息</param>
		/// <returns></returns>
		bool Write2Appender(string LogContent, string AppenderInf);

		/// <summary>
		/// 写日志至邮件
		/// </summary>
		/// <param name="MailReceiver">邮件接收者</param>
		/// <param name="MailContent">日志内容</param>
		/// <param name="Subject">邮件主题</param>
		/// <returns></returns>
		bool Write2Appender(string MailReceiver, string MailContent, string Subject);

		/// <summary>
		/// 把字符串写至关系型数据库
		/// </summary>
		/// <param name="AppenderStyle">日志器的样式</param>
		/// <param name="AppenderInf">日志器的信息</param>
		/// <param name="AppenderContent">日志信息</param>
		/// <returns></returns>
		bool Write2Appender(TalroRio.AppLog.DataTypeEnum.Appenders AppenderStyle, string AppenderInf, string AppenderContent);
	}
}
