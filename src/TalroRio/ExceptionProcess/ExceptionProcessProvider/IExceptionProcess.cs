using System;

namespace TalroRio.ExceptionProcess.ExceptionProcessProvider
{
    /// <summary>
    /// 异常处理机
    /// </summary>
    public interface IExceptionProcess
    {
        /// <summary>
        /// 根据系统级别异常处理机制配置文件设置的方式，进行异常捕捉
        /// </summary>
        /// <param name="ex">引发的异常错误</param>
        /// <returns>操作成功与否</returns>
        bool WriteLog(System.Exception ex);
        /// <summary>
        /// 根据业务逻辑级别异常处理机制配置文件设置的方式，进行异常捕捉
        /// </summary>
        /// <returns>操作成功与否</returns>
        bool WriteLog();
    }
}
