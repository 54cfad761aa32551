/*
 * Render holds one renderer's settings as plain strings, with no checks. Its property names match
 * the keys LogProvider reads from its configuration hashtable: AppenderStyle, AppenderType,
 * AppenderInf, AppenderContent and Level. LayoutInf is not among the keys that LogProvider reads.
 */
namespace TalroRio.AppLog.Configuration
{
	/// <summary>
	/// 日志渲染器
	/// </summary>
	public class Render
	{
		private string _AppenderStyle;
		/// <summary>
		/// 日志器样子
		/// </summary>
		public string AppenderStyle
		{
			get
			{
				return _AppenderStyle;
			}
			set
			{
				_AppenderStyle = value;
			}
		}

		/// <summary>
		/// LogProvider acts only on the values "Text" and "StoredProcedure" for the SQL Server and
		/// Oracle styles.
		/// </summary>
		private string _AppenderType;
		/// <summary>
		/// 日志器类别 一般对应数据库日志的需要
		/// </summary>
		public string AppenderType
		{
			get
			{
				return _AppenderType;
			}
			set
			{
				_AppenderType = value;
			}
		}

		private string _AppenderInf;
		/// <summary>
		/// 日志器信息
		/// </summary>
		public string AppenderInf
		{
			get
			{
				return _AppenderInf;
			}
			set
			{
				_AppenderInf = value;
			}
		}

		private string _AppenderContent;
		/// <summary>
		/// 日志内容格式
		/// </summary>
		public string AppenderContent
		{
			get
			{
				return _AppenderContent;
			}
			set
			{
				_AppenderContent = value;
			}
		}

		private string _LayoutInf;
		/// <summary>
		/// 日志的等级值(控制指定等级以下的日志不入库)
		/// </summary>
		public string LayoutInf
		{
			get
			{
				return _LayoutInf;
			}
			set
			{
				_LayoutInf = value;
			}
		}
		
		/// <summary>
		/// Must hold a Level enum name, because LogProvider parses it with Enum.Parse and compares
		/// it with the global level.
		/// </summary>
		private string _Level;
		/// <summary>
		/// 当前渲染器日志等级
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

		public Render()
		{ }
	}
}
