using System.Collections;
using TalroRio.AppLog.DataTypeEnum;

namespace TalroRio.AppLog.AppLogProvider
{
	/// <summary>
	/// 应用程序日志的操作接口
	/// </summary>
	public interface IAppLogProvider
	{
		/// <summary>
		/// 将日志保存至掘
		/// </summary>
		/// <param name="LogContent">日志内容</param>
		bool WriteLog(string LogContent);

		/// <summary>
		/// 保存日志实体
		/// </summary>
		/// <param name="le">日志实体</param>
		/// <returns></returns>
		bool WriteLog(TalroRio.AppLog.Configuration.LogEntity le);

		/// <summary>
		/// 获取日志的配置文件
		/// </summary>
		/// <param name="RenderName">渲染器名称</param>
		/// <returns></returns>
		Hashtable GetLogConfiguration(string RenderName);
	}
}
