/*
 * Holds the six text fields of one log record, which LogProvider.WriteLog joins in this order with
 * ';' before writing. Both constructors stamp the current date and time and fill unset fields with
 * "Default", so the joined record always has six non-empty fields unless a caller later sets one
 * to null or empty.
 */
using System;
using TalroRio.ILDateTime;
using TalroRio.Data.DataProvider;

namespace TalroRio.AppLog.Configuration
{
	/// <summary>
	/// 日志实体
	/// </summary>
	public class LogEntity
	{
		private string _EventDate;
		/// <summary>
		/// The field initializer runs before either constructor body, so each new record carries
		/// the global configured level unless the caller sets Level.
		/// </summary>
		private string _Level = SuitConfigProvider.GetItem("TalroRio.AppLog.Configuration.Level");
		private string _Source;
		private string _Trigger;
		private string _Message;
		private string _Exception;

		#region 构造函数
		public LogEntity()
		{
			EventDate = DateTimeFun.GetFullDateTime();
			Source = "Default";
			Trigger = "Default";
			Message = "Default";
			Exception = "Default";
		}

		public LogEntity(string Msg)
		{
			EventDate = DateTimeFun.GetFullDateTime();
			Source = "Default";
			Trigger = "Default";
			// Only Message differs from the parameterless constructor; EventDate is still taken at
			// construction, not at write time.
			Message = Msg;
			Exception = "Default";
		}
		#endregion 构造函数end

		#region 访问属性
		/// <summary>
		/// 时间
		/// </summary>
		public string EventDate
		{
			get
			{
				return _EventDate;
			}
			set
			{
				_EventDate = value;
			}
		}

		/// <summary>
		/// 日志等级
		/// </summary>
		public string Level
		{
			get
			{
				return _Level;
			}
			set
			{
				_Level = value;
			}
		}

		/// <summary>
		/// 日志来源
		/// </summary>
		public string Source
		{
			get
			{
				return _Source;
			}
			set
			{
				_Source = value;
			}
		}

		/// <summary>
		/// 产生触发器
		/// </summary>
		public string Trigger
		{
			get
			{
				return _Trigger;
			}
			set
			{
				_Trigger = value;
			}
		}

		/// <summary>
		/// 日志信息
		/// </summary>
		public string Message
		{
			get
			{
				return _Message;
			}
			set
			{
				_Message = value;
			}
		}

		/// <summary>
		/// 发生的异常
		/// </summary>
		public string Exception
		{
			get
			{
				return _Exception;
			}
			set
			{
				_Exception = value;
			}
		}
		#endregion 访问属性end



	}
}
