/*
 * Defines an exception for business-logic errors that behaves like System.Exception except for its
 * help link. The help link is always one fixed address, and every other member passes the base
 * value through.
 */
namespace TalroRio.ExceptionProcess.Configuration
{
    /// <summary>
    /// 业务逻辑异常实体类
    /// </summary>
    public class ExceptionEntity : System.Exception
    {
        /// <summary>
        ///业务逻辑的异常
        /// </summary>
        public override string Message
        {
            get
            {

                return base.Message;
            }
        }
        /// <summary>
        /// 帮助链接地址
        /// </summary>
        public override string HelpLink
        {
            // Only the getter is overridden, so a value assigned through the base HelpLink setter
            // is stored but never returned.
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
    }
}
