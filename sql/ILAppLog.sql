-- 应用程序日志表及 SQLServerUsingSPRender 使用的存储过程 (各批次以 GO 分隔)
CREATE TABLE ILAppLog (
    ILEventDate datetime,
    ILLevel nvarchar(20),
    ILSource nvarchar(50),
    ILTrigger nvarchar(100),
    ILMessage nvarchar(1000),
    ILException nvarchar(1000)
)
GO
CREATE PROCEDURE ILAppLog_Insert
    @ILEventDate datetime,
    @ILLevel nvarchar(20),
    @ILSource nvarchar(50),
    @ILTrigger nvarchar(100),
    @ILMessage nvarchar(1000),
    @ILException nvarchar(1000)
AS
    INSERT INTO ILAppLog (ILEventDate, ILLevel, ILSource, ILTrigger, ILMessage, ILException)
    VALUES (@ILEventDate, @ILLevel, @ILSource, @ILTrigger, @ILMessage, @ILException)
GO
