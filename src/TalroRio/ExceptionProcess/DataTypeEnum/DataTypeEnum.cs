/*
 * Lists the ways the exception handler can react to a caught exception, each with and without
 * logging: rethrow the original, show a detailed or short page and stop, show a short notice and
 * carry on, or swallow it.
 */
namespace TalroRio.ExceptionProcess.DataTypeEnum
{
    /// <summary>
    /// Values run from 0 to 9 in declaration order.
    /// </summary>
    public enum ProcessStyle
    {
        // {统一原样抛出源异常 0:ThrowOriginalWithoutLog,}
        ThrowOriginalWithoutLog,

        // {统一原样抛出源异常 +写入日志文件或数据库1:ThrowOriginalWithLog,}
        ThrowOriginalWithLog,

        // {捕捉源异常，处理后显示有含义的异常 +写入日志文件或数据库2:ThrowFriendlyWithLog,}
        ThrowFriendlyWithLog,

        // {捕捉源异常，处理后显示有含义的异常3:ThrowFriendlyWithoutLog,}
        ThrowFriendlyWithoutLog,

        // {捕捉源异常，处理后显示简洁的中断页面(友好即响) +写入日志文件或数据库4:ThrowSimpleWithLog,}
        ThrowSimpleWithLog,

        // {捕捉源异常，处理后显示简洁的中断页面(友好即响)5:ThrowSimpleWithoutLog,}
        ThrowSimpleWithoutLog,

        // {捕捉源异常，统一显示处理正常,即不抛出异常了，但提示操作有误 +写入日志文件或数据库6:ShowSimpleWithLog,}
        ShowSimpleWithLog,

        // {捕捉源异常，统一显示处理正常,即不抛出异常了，但提示操作有误7:ShowSimpleWithoutLog,}
        ShowSimpleWithoutLog,

        // {吞掉异常并处理正常 +写入日志文件或数据库8:HideWithLog,}
        HideWithLog,

        //{吞掉异常并处理正常9: HideWithoutLog,
        HideWithoutLog,
    }
}
