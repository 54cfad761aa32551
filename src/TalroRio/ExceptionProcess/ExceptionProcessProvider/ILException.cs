/*
 * Handles a caught exception in the way named by a processing style that is read from
 * configuration when an instance is built. Both WriteLog overloads copy the exception's details
 * into private fields, taken from the instance itself or from a passed exception, and then call
 * Write2Log. Write2Log picks a branch by style: rethrow the original, write an HTML page and end
 * the response, write a short notice and continue, or do nothing, each optionally logged first.
 * GetFriendlyMessage and GetLogFormating build the page and the log line only from the copied
 * fields.
 */
using System;
using System.Text;
using TalroRio.Data.DataProvider;
using TalroRio.AppLog.AppLogProvider;
using System.Collections;
using System.Runtime.ExceptionServices;
using TalroRio.ILDateTime;

namespace TalroRio.ExceptionProcess.ExceptionProcessProvider
{
    public class ILException : System.Exception, IExceptionProcess
    {
        #region 属性

        /// <summary>
        /// 提示信息
        /// </summary>
        public override string Message
        {
            get
            {
                return "该操作引发了IsLineFrameWork中定义的异常！";
            }
        }
        /// <summary>
        /// 帮助链接地址
        /// </summary>
        public override string HelpLink
        {
            // Returns a constant and ignores any assigned value; WriteLog(Exception) uses the same
            // address.
            get { return "http://help.example"; }
        }
        /// <summary>
        /// 异常报错的程序
        /// </summary>
        public override string Source
        {
            get
            {
                return base.Source;
            }
        }
        /// <summary>
        /// 异常跟踪
        /// </summary>
        public override string StackTrace
        {
            get
            {
                return base.StackTrace;
            }
        }
        /// <summary>
        /// 引发的方法
        /// </summary>
        public System.Reflection.MethodBase TargetSite
        {
            get
            {
                return base.TargetSite;
            }
        }
        /// <summary>
        /// HResult
        /// </summary>
        public int HResult
        {
            get
            {
                return base.HResult;
            }
        }

        /// <summary>
        /// 处理方式
        /// </summary>
        private DataTypeEnum.ProcessStyle _ps = (DataTypeEnum.ProcessStyle)Enum.Parse(typeof(DataTypeEnum.ProcessStyle), SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.Configuration.ProcessStyle"));
        /// <summary>
        /// 记录中间件
        /// </summary>
        private string RenderName = SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.Configuration.RenderName");

        /// <summary>
        /// This is a snapshot of the exception being handled, filled by a WriteLog overload before
        /// Write2Log reads it.
        /// </summary>
        string _Message = string.Empty;
        int _HResult = 0;
        string _StackTrace = string.Empty;
        string _HelpLink = string.Empty;
        string _Source = string.Empty;
        System.Reflection.MethodBase _TargetSite;
        #endregion

        #region 方法
        /// <summary>
        /// 按照编辑器异常捕捉处理
        /// </summary>
        public bool WriteLog()
        {
            // Here the handled exception is this instance, so Message is the fixed notice.
            // StackTrace stays null unless the instance has already been thrown, so this should be
            // called after catching it.
            _ex = this;
            _Message = this.Message;
            _HResult = this.HResult;
            _TargetSite = this.TargetSite;
            _StackTrace = this.StackTrace;
            _HelpLink = this.HelpLink;
            _Source = this.Source;
            return Write2Log();
        }
        System.Exception _ex;
        /// <summary>
        /// 按照配置文件处理异常
        /// </summary>
        /// <param name="ex"></param>
        public bool WriteLog(System.Exception ex)
        {
            // A null ex throws NullReferenceException here, before anything is logged or written.
            _ex = ex;
            _Message = _ex.Message;
            // The passed exception's own HelpLink is replaced by the fixed address used by the
            // HelpLink property.
            _HelpLink = "http://help.example";
            _Source = _ex.Source;
            _StackTrace = _ex.StackTrace;
            _TargetSite = _ex.TargetSite;
            _HResult = _ex.HResult;
            return Write2Log();
        }

        /// <summary>
        /// 写入日志东东
        /// </summary>
        private bool Write2Log()
        {
            // The provider is created on every call, even for styles that never log.
            IAppLogProvider log_ = new LogProvider(RenderName);
            bool successlog = false;
            // _ps came from Enum.Parse, which accepts a name or a number. A configured "2" selects
            // ThrowFriendlyWithLog, while "12" parses, matches no case and returns false. Text
            // that is neither a name nor a number makes construction throw.
            switch (_ps)
            {
                //{统一原样抛出源异常 0:ThrowOriginalWithoutLog,}
                case DataTypeEnum.ProcessStyle.ThrowOriginalWithoutLog:
                    // Rethrows with the original stack trace kept, so control leaves here and the
                    // break is never reached.
                    ExceptionDispatchInfo.Capture(_ex).Throw();//保留源异常的堆栈跟踪
                    break;
                //{统一原样抛出源异常 +写入日志文件或数据库1:ThrowOriginalWithLog,}
                case DataTypeEnum.ProcessStyle.ThrowOriginalWithLog:
                    // The log result is discarded because the rethrow on the next line leaves the
                    // method.
                    log_.WriteLog(GetLogFormating());
                    ExceptionDispatchInfo.Capture(_ex).Throw();//保留源异常的堆栈跟踪
                    break;
                //{捕捉源异常，处理后显示有含义的异常 +写入日志文件或数据库2:ThrowFriendlyWithLog,}
                case DataTypeEnum.ProcessStyle.ThrowFriendlyWithLog:
                    // Logging comes before output because Response.End stops the request, so the
                    // final return is not reached. These branches need HttpContext.Current, which
                    // is null outside a request.
                    successlog = log_.WriteLog(GetLogFormating());
                     System.Web.HttpContext.Current.Response.Write(GetFriendlyMessage());
                     System.Web.HttpContext.Current.Response.End();
                    break;
                //{捕捉源异常，处理后显示有含义的异常3:ThrowFriendlyWithoutLog,}
                case DataTypeEnum.ProcessStyle.ThrowFriendlyWithoutLog:
                    System.Web.HttpContext.Current.Response.Write(GetFriendlyMessage());
                     System.Web.HttpContext.Current.Response.End();
                    break;
                //{捕捉源异常，处理后显示简洁的中断页面(友好即响) +写入日志文件或数据库4:ThrowSimpleWithLog,}
                case DataTypeEnum.ProcessStyle.ThrowSimpleWithLog:
                    successlog=log_.WriteLog(GetLogFormating());
                     System.Web.HttpContext.Current.Response.Write(SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.FriendlySimpleText"));
                     System.Web.HttpContext.Current.Response.End();
                    break;
                //{捕捉源异常，处理后显示简洁的中断页面(友好即响)5:ThrowSimpleWithoutLog,}
                case DataTypeEnum.ProcessStyle.ThrowSimpleWithoutLog:
                     System.Web.HttpContext.Current.Response.Write(SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.FriendlySimpleText"));
                     System.Web.HttpContext.Current.Response.End();
                    break;
                //{捕捉源异常，统一显示处理正常,即不抛出异常了，但提示操作有误 +写入日志文件或数据库6:ShowSimpleWithLog,}
                case DataTypeEnum.ProcessStyle.ShowSimpleWithLog:
                    // The response is not ended, so the short text is added to the output and the
                    // page goes on rendering.
                    successlog = log_.WriteLog(GetLogFormating());
                     System.Web.HttpContext.Current.Response.Write(SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.FriendlySimpleText"));
                    break;
                //{捕捉源异常，统一显示处理正常,即不抛出异常了，但提示操作有误7:ShowSimpleWithoutLog,}
                case DataTypeEnum.ProcessStyle.ShowSimpleWithoutLog:
                                        System.Web.HttpContext.Current.Response.Write(SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.ExceptionProcessProvider.FriendlySimpleText"));
                    break;
                //{吞掉异常并处理正常 +写入日志文件或数据库8:HideWithLog,}
                case DataTypeEnum.ProcessStyle.HideWithLog:
                    successlog = log_.WriteLog(GetLogFormating());
                    break;
                //{吞掉异常并处理正常9: HideWithoutLog,
                case DataTypeEnum.ProcessStyle.HideWithoutLog:
                    break;
            }
            // Returns true only from a logging branch that lets the method return and whose log
            // write succeeded. The styles without logging give false even though the exception was
            // handled.
            return successlog;
        }

        /// <summary>
        /// 有含义的异常提示
        /// </summary>
        private string GetFriendlyMessage()
        {
            // Each template is looked up by key; a missing key yields null, and the ToString call
            // then throws NullReferenceException.
            Hashtable table = SuitConfigProvider.GetSection("TalroRio.ExceptionProcess.Configuration/ILExceptionModel");
            StringBuilder messages = new StringBuilder();
            messages.Append("<br>");
            messages.Append("TalroRio.ExceptionProcess.ExceptionProcessProvider 提示，当前页面存在错误，您的操作已被中断：");
            messages.Append("<br>");
            messages.Append("<br>");
            // Each template's placeholder, such as @EventDate, is replaced by its value; a
            // template without its placeholder is output unchanged.
            messages.Append(table["EventDate"].ToString().Replace("@EventDate", DateTimeFun.GetFullDateTime()));
            messages.Append(" <br>");
            // Shows the parsed member name, so a configured 2 appears as ThrowFriendlyWithLog.
            messages.Append(table["Level"].ToString().Replace("@Level", _ps.ToString()));
            messages.Append(" <br>");
            // The message text is HTML-encoded, so a message containing <b> is displayed literally
            // instead of as markup.
            messages.Append(table["Message"].ToString().Replace("@Message", System.Web.HttpUtility.HtmlEncode(_Message)));
            messages.Append("<br>");
            messages.Append(table["HelpLink"].ToString().Replace("@HelpLink", "<a href=" + _HelpLink + " target=_blank>" + _HelpLink + "</a>"));
            messages.Append("<br>");
            messages.Append(table["Source"].ToString().Replace("@Source", System.Web.HttpUtility.HtmlEncode(_Source)));
            messages.Append("<br>");
            messages.Append(table["StackTrace"].ToString().Replace("@StackTrace", System.Web.HttpUtility.HtmlEncode(_StackTrace)));
            messages.Append("<br>");
            // Convert.ToString turns a null target method into an empty string.
            messages.Append(table["TargetSite"].ToString().Replace("@TargetSite", System.Web.HttpUtility.HtmlEncode(Convert.ToString(_TargetSite))));
            messages.Append("<br>");
            messages.Append(table["HResult"].ToString().Replace("@HResult", _HResult.ToString()));
            messages.Append("<br>");
            messages.Append(table["OtherPlus"].ToString());
            messages.Append("<br>");
            messages.Append("<br>");
            messages.Append("By TalroRioFrameWork^-^");
            return messages.ToString();
        }

        /// <summary>
        /// 获取日志的字符串格式
        /// </summary>
        private string GetLogFormating()
        {
            // Builds one semicolon-separated line: time, style, source, target method, stack
            // trace, message. The style is the raw configured text, so a setting of 2 logs 2 while
            // the page shows the member name. A null target method gives an empty field.
            return DateTimeFun.GetFullDateTime()
                + ";" + SuitConfigProvider.GetItem("TalroRio.ExceptionProcess.Configuration.ProcessStyle")
                + ";" + _Source
                + ";" + _TargetSite
                + ";" + _StackTrace
                + ";" + _Message;
        }
        #endregion
    }
}
