/*
 * Writes one log record, given as the semicolon-separated fields
 * EventDate;Level;Source;Trigger;Message;Exception, to a file, a mail, SQL Server or Oracle, as
 * chosen by a renderer section of the configuration. Each constructor loads that section into _ht,
 * and every later step reads its settings from there: AppenderStyle, AppenderType, AppenderInf,
 * AppenderContent and Level. Control runs from WriteLog or Write2Log through the level check to
 * CreateLog, which picks the target and calls one of the three Write2Appender overloads. When
 * BufferSize is above zero, CreateLog holds records in a shared cache entry for each style, under
 * one static lock, and writes them all at once when the buffer is full.
 */
using System;
using System.Collections.Generic;
using TalroRio.Data.DataProvider;
using TalroRio.AppLog.Configuration;
using System.Collections;
using TalroRio.AppLog.DataTypeEnum;
using TalroRio.ILDateTime;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using TalroRio.Message.Mail;
using TalroRio.HttpContent.HttpContentProvider;
using System.Text.RegularExpressions;

namespace TalroRio.AppLog.AppLogProvider
{
	/// <summary>
	/// 应用程序日志的提供程序 数据存储格式如下：
	/// EventDate;Level;Source;Trigger;Message;Exception
	/// 例如：
	/// 2006-10-25 07:47:18;Info ;Source;Trigger;Message;Exception
	/// 2006-10-25 07:47:18;Debug;Source;Trigger;Message;Exception
	/// </summary>
	/// <remarks>
	/// 日志信息可以写至文本和数据库中，如何写及控制信息在ApplicationConfig.config里面配置
	/// 等级分为几个，不需要用户输入，由程序向Exception向一个catch里面抛出被程序认为指定等级以上的时候入库
	/// fw和数据层用一个ApplicationConfig，这样就不用注意每层用分别的配置文件了
	/// </remarks>
	public class LogProvider : ATalroRioLog, IAppLogProvider, IAppLogWriter
	{
		/// <summary>
		/// Renderer settings loaded by the constructor; no method reloads them, so a change to the
		/// configuration reaches only instances created after it.
		/// </summary>
		private Hashtable _ht;
		/// <summary>
		/// Read once for each new instance; Enum.Parse throws if the configured item is not a Level
		/// name or number, so a bad value stops the constructor.
		/// </summary>
		private TalroRio.AppLog.DataTypeEnum.Level _globalLevel = (TalroRio.AppLog.DataTypeEnum.Level)Enum.Parse(typeof(TalroRio.AppLog.DataTypeEnum.Level), SuitConfigProvider.GetItem("TalroRio.AppLog.Configuration.Level"));
		//log buffer每次写入的buffer大小
		private int _globalBufferSize = Convert.ToInt32(SuitConfigProvider.GetItem("TalroRio.AppLog.Configuration.BufferSize"));
		//日志内容格式中的占位符，依次对应 EventDate;Level;Source;Trigger;Message;Exception，数据库写入时即为参数名
		private static readonly string[] LogTokens = { "@eventDate", "@level", "@source", "@trigger", "@message", "@exception" };
		//读取、加入及写出缓存中的日志时须先取得此锁
		private static readonly object _logBufferLock = new object();

		#region 构造函数
		/// <summary>
		/// 初始化日志提供器实例默认为数据库sqlserver日志
		/// </summary>
		public LogProvider()
		{
			// With no argument the instance takes the SQL Server stored-procedure renderer
			// section.
			_ht = GetLogConfiguration("SQLServerUsingSPRender");
		}

		/// <summary>
		/// 初始化日志提供器实例
		/// </summary>
		/// <param name="RenderType">日志渲染器类型</param>
		public LogProvider(TalroRio.AppLog.DataTypeEnum.Appenders RenderType)
		{
			// Each Appenders value maps to a fixed section name; the string constructor below can
			// load any other name.
			switch (RenderType)
			{
				case Appenders.File:
					_ht = GetLogConfiguration("FileRender");
					break;
				case Appenders.OracleUsingSP:
					_ht = GetLogConfiguration("OracleUsingSPRender");
					break;
				case Appenders.OracleUsingText:
					_ht = GetLogConfiguration("OracleUsingTextRender");
					break;
				case Appenders.SQLServerUsingSP:
					_ht = GetLogConfiguration("SQLServerUsingSPRender");
					break;
				case Appenders.SQLServerUsingText:
					_ht = GetLogConfiguration("SQLServerUsingTextRender");
					break;
				case Appenders.Mail:
					_ht = GetLogConfiguration("MailRender");
					break;
			}
		}

		/// <summary>
		/// 初始化日志提供器实例
		/// </summary>
		/// <param name="RenderName">配置文件中定义的渲染器名称</param>
		public LogProvider(string RenderName)
		{
			_ht = GetLogConfiguration(RenderName);
		}
		#endregion 构造函数end

		#region GetLogConfiguration 获取配置
		/// <summary>
		/// 获取日志的配置文件
		/// </summary>
		/// <param name="RenderName">渲染器的名称</param>
		/// <remarks>
		/// 从IsLine.AppLog.Configuration节下面的具体的渲染器实现各自的存储机制
		/// </remarks>
		/// <returns></returns>
		public Hashtable GetLogConfiguration(string RenderName)
		{
			// For example RenderName "FileRender" reads section
			// "TalroRio.AppLog.Configuration/FileRender".
			return SuitConfigProvider.GetSection("TalroRio.AppLog.Configuration/" + RenderName);
		}
		#endregion GetLogConfiguration获取配置end

		#region Write2Appender 写日志を指定ログに
		#region 写文件
		/// <summary>
		/// 写日志至文件
		/// </summary>
		/// <param name="LogContent">日志内容</param>
		/// <param name="AppenderInf">日志器的信息</param>
		/// <returns></returns>
		public bool Write2Appender(string LogContent, string AppenderInf)
		{
			// AppenderContent is the line template; its @ tokens are filled from the record's
			// fields by position.
			string tmpstr = _ht["AppenderContent"].ToString();
			// The record must have a field for every token the template uses; with fewer fields, a
			// template naming a missing one throws IndexOutOfRangeException. A ';' inside a field
			// shifts every later field.
			string[] ModInfStr = LogContent.Split(';');
			tmpstr += "\r\n\r\n";
			tmpstr += @"------------------------------------------------------------------------------------------------------------------------------------------------";
			// This runs before the tokens are filled in, so only arrows in the template get a line
			// break; arrows inside the logged fields are left as they are.
			tmpstr = tmpstr.Replace("->", "\r\n ->");//回车换行一下好看点
			//所有占位符一次替换，日志内容中的占位符文字不再被替换
			tmpstr = Regex.Replace(tmpstr, string.Join("|", LogTokens), m => ModInfStr[Array.IndexOf(LogTokens, m.Value)]);

			// AppenderInf is passed to TextProvider.AppendFile as the target file, and its result
			// becomes the result of this method.
			return TextProvider.AppendFile(tmpstr, AppenderInf);
		}
		#endregion 写文件end

		#region 邮件
		/// <summary>
		/// 写日志至邮件
		/// </summary>
		/// <param name="MailReceiver">邮件接收者</param>
		/// <param name="MailContent">日志内容</param>
		/// <param name="Subject">邮件主题</param>
		/// <returns></returns>
		public bool Write2Appender(string MailReceiver, string MailContent, string Subject)
		{
			// Only the exact string "True" turns on the debug file; the item is read again on
			// every call.
			bool IsDebug = SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.IsOpenDebugInfo") == "True" ? true : false;
			try
			{
				string tmpstr = _ht["AppenderContent"].ToString();
				string[] ModInfStr = MailContent.Split(';');

				// The mail body uses <br> where the file writer uses CR LF.
				tmpstr = tmpstr.Replace("->", "<br> ->");//回车换行一下好看点
				//所有占位符一次替换，日志内容中的占位符文字不再被替换
				tmpstr = Regex.Replace(tmpstr, string.Join("|", LogTokens), m => ModInfStr[Array.IndexOf(LogTokens, m.Value)]);

				ILMail ilm = new ILMail();
				ilm.Receiver = MailReceiver;
				ilm.Subject = Subject;
				ilm.Body = tmpstr;
				ilm.SendMail();
			}
			catch (Exception e)
			{
				// Either way the exception is rethrown, so true is returned only after SendMail
				// returns; debug mode only adds a copy of the error details to the DebugInfo file.
				if (IsDebug)
				{
					TalroRio.Data.DataProvider.TextProvider.AppendFile("TalroRio(" + DateTimeFun.GetFullDateTime() + ")>\r\n" + e.Message + "\r\n" + e.Source + "\r\n" + e.StackTrace + "\r\n" + e.TargetSite, TalroRio.Data.DataProvider.SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.DebugInfo"));
					throw;
				}
				else
				{
					throw;
				}
			}

			return true;
		}
		#endregion 邮件end

		#region 关系型数据库存储
		/// <summary>
		/// 把字符串写至数据库,数据存储格式为：
		/// 2006-03-31 10:10:00;Trace;Global;Service;[请在存储过程或执行语句中自己分割字符串];null
		/// 2006-03-31 10:10:00;Trace;Global;Service;null;null
		/// </summary>
		/// <param name="AppenderStyle">日志器的样式</param>
		/// <param name="AppenderInf">日志器的信息</param>
		/// <param name="LogData">日志信息</param>
		/// <returns></returns>
		public bool Write2Appender(Appenders AppenderStyle, string AppenderInf, string LogData)
		{
			// Same debug switch as the mail writer: errors are always rethrown, and with "True"
			// they are also appended to the DebugInfo file.
			bool IsDebug = SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.IsOpenDebugInfo") == "True" ? true : false;
			try
			{
				// An Appenders value with no case here, such as File or Mail, writes nothing and
				// still returns true.
				switch (AppenderStyle)
				{
					#region SQLServerUsingText
					case Appenders.SQLServerUsingText:
						string tmpSqlText = _ht["AppenderContent"].ToString();
						string[] ParmsTextArray = LogData.Split(';');
						//语句中的占位符即为参数
						SqlParameter[] SqlTextParas = new SqlParameter[LogTokens.Length];
						for (int i = 0; i < LogTokens.Length; i++)
							SqlTextParas[i] = new SqlParameter(LogTokens[i], ParmsTextArray[i]);
						SqlProvider.ExecuteNonQuery(tmpSqlText, AppenderInf, false, CommandType.Text, SqlTextParas);
						break;
					#endregion SQLServerUsingText

					#region SQLServerUsingSP
					case Appenders.SQLServerUsingSP:
						string tmpSqlStoreProcedure = _ht["AppenderContent"].ToString();
						string[] ParmsStoreProceduresArray = LogData.Split(';');
						SqlParameter[] SqlParas = new SqlParameter[6];
						// The stored procedure gets fixed parameter names and sizes, filled from
						// the record fields in order; the date field is sent as a DateTime
						// parameter, so the provider must be able to convert the date text.
						SqlParas[0] = new SqlParameter("@ILEventDate", System.Data.SqlDbType.DateTime, 32);
						SqlParas[0].Value = ParmsStoreProceduresArray[0];
						SqlParas[1] = new SqlParameter("@ILLevel", System.Data.SqlDbType.NVarChar, 20);
						SqlParas[1].Value = ParmsStoreProceduresArray[1];
						SqlParas[2] = new SqlParameter("@ILSource", System.Data.SqlDbType.NVarChar, 50);
						SqlParas[2].Value = ParmsStoreProceduresArray[2];
						SqlParas[3] = new SqlParameter("@ILTrigger", System.Data.SqlDbType.NVarChar, 100);
						SqlParas[3].Value = ParmsStoreProceduresArray[3];
						SqlParas[4] = new SqlParameter("@ILMessage", System.Data.SqlDbType.NVarChar, 1000);
						SqlParas[4].Value = ParmsStoreProceduresArray[4];
						SqlParas[5] = new SqlParameter("@ILException", System.Data.SqlDbType.NVarChar, 1000);
						SqlParas[5].Value = ParmsStoreProceduresArray[5];

						SqlProvider.ExecuteNonQuery(tmpSqlStoreProcedure, AppenderInf, false, CommandType.StoredProcedure, SqlParas);
						break;
					#endregion SQLServerUsingSP

					#region OracleUsingText
					case Appenders.OracleUsingText:
						string tmpOraText = _ht["AppenderContent"].ToString();
						string[] ParmsTextArrayOra = LogData.Split(';');
						//语句中的占位符改为Oracle的绑定变量(:eventDate等)，只传语句用到的参数
						List<OracleParameter> OraTextPara = new List<OracleParameter>();
						// Oracle binds with ':' instead of '@', so each token in the template is
						// rewritten and bound only if the template contains it. Example:
						// "values(@level,@message)" becomes "values(:level,:message)" with two
						// parameters, "level" from field 1 and "message" from field 4.
						for (int i = 0; i < LogTokens.Length; i++)
						{
							if (tmpOraText.IndexOf(LogTokens[i]) < 0)
								continue;
							// Replace rewrites every occurrence of the token, and the parameter is
							// added once, so a token used twice still binds one value.
							tmpOraText = tmpOraText.Replace(LogTokens[i], ":" + LogTokens[i].Substring(1));
							OraTextPara.Add(new OracleParameter(LogTokens[i].Substring(1), ParmsTextArrayOra[i]));
						}
						OracleProvider.ExecuteNonQuery(tmpOraText, AppenderInf, false, CommandType.Text, OraTextPara.ToArray());
						break;
					#endregion OracleUsingText

					#region OracleUsingSP
					case Appenders.OracleUsingSP:
						string tmpOraStoreProcedure = _ht["AppenderContent"].ToString();
						string[] ParmsStoreProceduresArrayOra = LogData.Split(';');
						OracleParameter[] OraPara = new OracleParameter[6];
						// Unlike SQL Server, the Oracle procedure gets its names without a prefix
						// and the date as VarChar text.
						OraPara[0] = new OracleParameter("ILEventDate", System.Data.OracleClient.OracleType.VarChar, 32);
						OraPara[0].Value = ParmsStoreProceduresArrayOra[0];
						OraPara[1] = new OracleParameter("ILLevel", System.Data.OracleClient.OracleType.VarChar, 20);
						OraPara[1].Value = ParmsStoreProceduresArrayOra[1];
						OraPara[2] = new OracleParameter("ILSource", System.Data.OracleClient.OracleType.VarChar, 50);
						OraPara[2].Value = ParmsStoreProceduresArrayOra[2];
						OraPara[3] = new OracleParameter("ILTrigger", System.Data.OracleClient.OracleType.VarChar, 100);
						OraPara[3].Value = ParmsStoreProceduresArrayOra[3];
						OraPara[4] = new OracleParameter("ILMessage", System.Data.OracleClient.OracleType.VarChar, 1000);
						OraPara[4].Value = ParmsStoreProceduresArrayOra[4];
						OraPara[5] = new OracleParameter("ILException", System.Data.OracleClient.OracleType.VarChar, 1000);
						OraPara[5].Value = ParmsStoreProceduresArrayOra[5];

						OracleProvider.ExecuteNonQuery(tmpOraStoreProcedure, AppenderInf, false, CommandType.StoredProcedure, OraPara);
						break;
					#endregion OracleUsingSP
				}
			}
			catch (Exception e)
			{
				if (IsDebug)
				{
					TalroRio.Data.DataProvider.TextProvider.AppendFile(e.Message + "\r\n" + e.Source + "\r\n" + e.StackTrace + "\r\n" + e.TargetSite, TalroRio.Data.DataProvider.SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.DebugInfo"));
					throw;
				}
				else
				{
					throw;
				}
			}

			return true;
		}
		#endregion 关系型数据库end
		#endregion Write2Appender end

		#region CreateLog 创建日志
		/// <summary>
		///  创建日志
		/// </summary>
		/// <param name="LogContent"></param>
		/// <returns></returns>
		private bool CreateLog(string LogContent)
		{
			string AppenderInf_file;
			CacheProvider cp;
			ArrayList al_file;
			// Only the styles "File", "Mail", "SQLServer" and "Oracle" write anything; any other
			// AppenderStyle falls through and still returns true.
			switch (_ht["AppenderStyle"].ToString())
			{
				case "File":
					AppenderInf_file = _ht["AppenderInf"].ToString();
					// Buffering trace with BufferSize 3: calls one to three store the record and
					// leave 1, 2 and 3 entries; the fourth call finds 3, not below 3, adds its
					// record and writes all four. A flush therefore writes BufferSize + 1 records,
					// which the capacity of BufferSize + 2 leaves room for.
					if (_globalBufferSize > 0)
					{
						// The lock is static and shared by all styles, so it keeps the read,
						// change and write of the cached list in one step across threads.
						lock (_logBufferLock)
						{
							// The cache name depends only on the style, so all File instances
							// share one buffer, and a flush writes every buffered record to the
							// AppenderInf of the instance whose call fills it.
							cp = new CacheProvider("TalroRioAppLog_File");
							al_file = new ArrayList(_globalBufferSize + 2);
							// When cp.IsExit() reports an entry, its list replaces the empty one
							// just created.
							if (cp.IsExit())
								al_file = (ArrayList)cp.GetContent();
							if (al_file.Count < _globalBufferSize)
							{
								al_file.Add(LogContent);
								cp.UpdateContent(al_file);
							}
							else
							{
								al_file.Add(LogContent);
								//先移除缓存，写出失败时已写出的日志不会再被写出
								cp.Remove();
								foreach (string tmp in al_file)
								{
									Write2Appender(tmp, AppenderInf_file);
								}
								//写完application之后，释放application的内存
								al_file.Clear();
								al_file = null;
							}
						}
					}
					else
						Write2Appender(LogContent, AppenderInf_file);
					break;
				// For mail, AppenderInf is the receiver; each buffered record goes out as its own
				// mail with a fixed subject.
				case "Mail":
					if (_globalBufferSize > 0)
					{
						lock (_logBufferLock)
						{
							//邮件缓存到配置的数值后才一起发送
							//从application读取数据
							cp = new CacheProvider("TalroRioAppLog_Mail");
							al_file = new ArrayList(_globalBufferSize + 2);
							if (cp.IsExit())
								al_file = (ArrayList)cp.GetContent();
							if (al_file.Count < _globalBufferSize)
							{
								al_file.Add(LogContent);
								cp.UpdateContent(al_file);
							}
							else
							{
								al_file.Add(LogContent);
								//先移除缓存，写出失败时已写出的日志不会再被写出
								cp.Remove();
								foreach (string tmp in al_file)
								{
									Write2Appender(_ht["AppenderInf"].ToString(), tmp, "TalroRioFW Log Message");
								}
								//写完application之后，释放application的内存
								al_file.Clear();
								al_file = null;
							}
						}
					}
					else
						Write2Appender(_ht["AppenderInf"].ToString(), LogContent, "TalroRioFW Log Message");
					break;
				// AppenderType chooses the statement form; "Text" and "StoredProcedure" are the
				// only ones handled.
				case "SQLServer":
					if (_globalBufferSize > 0)
					{
						lock (_logBufferLock)
						{
							//从application读取数据
							cp = new CacheProvider("TalroRioAppLog_SQLServer");
							al_file = new ArrayList(_globalBufferSize + 2);
							if (cp.IsExit())
								al_file = (ArrayList)cp.GetContent();

							if (al_file.Count < _globalBufferSize)
							{
								al_file.Add(LogContent);
								cp.UpdateContent(al_file);
							}
							else
							{
								al_file.Add(LogContent);
								//先移除缓存，写出失败时已写出的日志不会再被写出
								cp.Remove();
								// Any other AppenderType writes nothing here, and because the
								// cache entry was already removed, the buffered records are
								// discarded.
								switch (_ht["AppenderType"].ToString())
								{
									case "Text":
										foreach (string tmp in al_file)
										{
											Write2Appender(Appenders.SQLServerUsingText, _ht["AppenderInf"].ToString(), tmp);
										}
										break;
									case "StoredProcedure":
										foreach (string tmp in al_file)
										{
											Write2Appender(Appenders.SQLServerUsingSP, _ht["AppenderInf"].ToString(), tmp);
										}
										break;
								}

								//写完application之后，释放application的内存
								al_file.Clear();
								al_file = null;
							}
						}
					}
					else
					{
						switch (_ht["AppenderType"].ToString())
						{
							case "Text":
								Write2Appender(Appenders.SQLServerUsingText, _ht["AppenderInf"].ToString(), LogContent);
								break;
							case "StoredProcedure":
								Write2Appender(Appenders.SQLServerUsingSP, _ht["AppenderInf"].ToString(), LogContent);
								break;
						}
					}
					break;
				// The Oracle path mirrors the SQL Server path, using the Oracle writers and the
				// "TalroRioAppLog_Oracle" cache entry.
				case "Oracle":
					if (_globalBufferSize > 0)
					{
						lock (_logBufferLock)
						{
							//从application读取数据
							cp = new CacheProvider("TalroRioAppLog_Oracle");
							al_file = new ArrayList(_globalBufferSize + 2);
							if (cp.IsExit())
								al_file = (ArrayList)cp.GetContent();

							if (al_file.Count < _globalBufferSize)
							{
								al_file.Add(LogContent);
								cp.UpdateContent(al_file);
							}
							else
							{
								al_file.Add(LogContent);
								//先移除缓存，写出失败时已写出的日志不会再被写出
								cp.Remove();
								switch (_ht["AppenderType"].ToString())
								{
									case "Text":
										foreach (string tmp in al_file)
										{
											Write2Appender(Appenders.OracleUsingText, _ht["AppenderInf"].ToString(), tmp);
										}
										break;
									case "StoredProcedure":
										foreach (string tmp in al_file)
										{
											Write2Appender(Appenders.OracleUsingSP, _ht["AppenderInf"].ToString(), tmp);
										}
										break;
								}

								//写完application之后，释放application的内存
								al_file.Clear();
								al_file = null;
							}
						}
					}
					else
					{
						switch (_ht["AppenderType"].ToString())
						{
							case "Text":
								Write2Appender(Appenders.OracleUsingText, _ht["AppenderInf"].ToString(), LogContent);
								break;
							case "StoredProcedure":
								Write2Appender(Appenders.OracleUsingSP, _ht["AppenderInf"].ToString(), LogContent);
								break;
						}
					}
					break;
			}
			return true;
		}
		#endregion CreateLog end

		#region 实现抽象接口 IAppLogProvider
		#region Write2Log 写日志
		/// <summary>
		/// 将日志写至于指定appender：请保存好被写入的数据的格式
		/// </summary>
		/// <param name="LogContent"></param>
		/// <remarks>
		/// 不管日志的载体是哪种存储机制，关系型？文本？只要版本兼容向下兼容就可以了，比如当前的写入统一为
		/// EventDate;Level;Source;Trigger;Message;Exception 类型
		/// </remarks>
		public override bool Write2Log(string LogContent)
		{
			// The filter uses the renderer's own Level setting, not the Level field inside the
			// record. Enum order runs All=0, Info, Warn, Debug, Error, Fatal, Off: with global
			// Warn, a renderer at Debug (3 >= 2) writes, and one at Info (1) returns false.
			Level il_level = (TalroRio.AppLog.DataTypeEnum.Level)Enum.Parse(typeof(Level), _ht["Level"].ToString());
			//日志记录级别如果比全局日志等级低则不写入日志
			if (il_level >= _globalLevel)
			{
				// Past this check the result is CreateLog's, which returns true even when no style
				// or type matched.
				return CreateLog(LogContent);
			}
			return false;
		}
		#endregion Write2Log

		#region WriteLog 写日志
		/// <summary>
		/// 将日志写至于指定appender
		/// </summary>
		/// <param name="LogContent">日志内容</param>
		/// <remarks>
		/// 不管日志的载体是哪种存储机制，关系型？文本？只要版本兼容向下兼容就可以了，比如当前的写入统一为
		/// EventDate;Level;Source;Trigger;Message;Exception 类型
		/// </remarks>
		public bool WriteLog(string LogContent)
		{
			return Write2Log(LogContent);
		}
		#endregion

		#region WriteLog 写日志
		/// <summary>
		/// 写日志实体，请保证每一个都有内容，程序是以;来分割的
		/// </summary>
		/// <param name="le"></param>
		/// <returns></returns>
		public bool WriteLog(LogEntity le)
		{
			// A null property joins as an empty field, so the record still has six fields, but a
			// ';' inside any property adds a field and shifts the rest.
			string tmpLog = le.EventDate + ";" + le.Level + ";" + le.Source + ";" + le.Trigger + ";" + le.Message + ";" + le.Exception;
			return Write2Log(tmpLog);
		}
		#endregion WriteLog end
		#endregion 实现抽象接口
	}
}
