namespace TalroRio.AppLog.DataTypeEnum
{	
	/// <summary>
	/// 日志渲染器的输出类型
	/// </summary>
	/// <remarks>两种输出的格式决定了记录日志所使用的方式</remarks>
	public enum Appender
	{
		/// <summary>
		/// Sql语句方式
		/// </summary>
		Text,

		/// <summary>
		/// 存储过程
		/// </summary>
		StoredProcedure,
	 
	 /// <summary>
	 /// 邮件形式输出
	 /// </summary>
	 HTML

	}

	/// <summary>
	/// 日志写入的渲染器位置
	/// </summary>
	public enum Appenders
	{
		/// <summary>
		/// 文件形式
		/// </summary>
		File,

		/// <summary>
		/// 文内容Oracle中且写入方式为Text
		/// </summary>
		OracleUsingText,

		/// <summary>
		/// 文件内容为Oracle中且写入方式为存储过程 
		/// </summary>
		OracleUsingSP,

		/// <summary>
		/// 文件内容为SQLServer中且写入方式为Text
		/// </summary>
		SQLServerUsingText,

		/// <summary>
		/// 文件内容为SQLServer中且写入方式为SP
		/// </summary>
		SQLServerUsingSP,

		/// <summary>
		///  邮件形式输出
		/// </summary>
		Mail

	}


	/// <summary>
	/// 应用程序日志的等级
	/// </summary>
	public enum Level
	{
		/// <summary>
		/// 所有级别
		/// </summary>
		All = 0,

		/// <summary>
		/// 消息级别
		/// </summary>
		Info,
		/// <summary>
		/// 警告级别
		/// </summary>
		Warn,

		/// <summary>
		/// 排错级别
		/// </summary>
		Debug,
		/// <summary>
		/// 错误级别
		/// </summary>
		Error,
		/// <summary>
		/// 致命级别
		/// </summary>
		Fatal,

		/// <summary>
		/// 关闭级别
		/// </summary>
		Off
	}

}
