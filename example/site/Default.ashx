<%@ WebHandler Language="C#" Class="DefaultPage" %>
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using TalroRio.AppLog.AppLogProvider;
using TalroRio.AppLog.Configuration;
using TalroRio.AppLog.DataTypeEnum;
using TalroRio.Data.DataProvider;
using TalroRio.ExceptionProcess.ExceptionProcessProvider;

/// <summary>
/// The example page: writes a log entry to SQL Server, reads the log rows back through SqlProvider,
/// and hands a caught exception to ILException.
/// </summary>
public class DefaultPage : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        try { SqlProvider.ExecuteScalar("SELECT COUNT(*) FROM ILAppLog"); }
        catch (SqlException)
        {
            foreach (string batch in Regex.Split(File.ReadAllText(context.Server.MapPath("App_Data/ILAppLog.sql")), @"^GO\s*$", RegexOptions.Multiline))
                if (batch.Trim().Length > 0) SqlProvider.ExecuteNonQuery(batch);
        }

        new LogProvider(Appenders.SQLServerUsingSP).WriteLog(new LogEntity("Default.ashx visited") { Level = "Info", Source = context.Request.UserHostAddress });
        DataSet ds = new SqlProvider().ExecuteDataSet("SELECT ILEventDate, ILLevel, ILMessage FROM ILAppLog", "ILAppLog");
        context.Response.Write("ILAppLog rows: " + ds.Tables["ILAppLog"].Rows.Count + "<br>\n");
        foreach (DataRow row in ds.Tables["ILAppLog"].Rows)
            context.Response.Write(row["ILEventDate"] + " [" + row["ILLevel"] + "] " + row["ILMessage"] + "<br>\n");

        try { int.Parse(context.Request.QueryString["number"] ?? "not a number"); }
        catch (FormatException ex) { new ILException().WriteLog(ex); }
    }
}
