-- AutoDebugger's database (catalog AutoDebugger): the settings each developer gives an application
-- version, and the sessions of the programs that run it. AutoDebugger.MakeSQL connects to it.
CREATE TABLE AppSettings (
  Developer NVARCHAR(100) NOT NULL,
  AppName NVARCHAR(200) NOT NULL,
  Version NVARCHAR(50) NOT NULL,
  DevName NVARCHAR(100) NOT NULL,
  CreateMinidump BIT NULL,
  EnableRemoteAccess BIT NULL,
  SendEmail BIT NULL,
  StoreNonErrors BIT NOT NULL,
  SupportReq BIT NULL,
  UrgentReq BIT NULL,
  PRIMARY KEY (Developer, AppName, Version)
)
GO
CREATE TABLE Sessions (
  SessionID INT NOT NULL PRIMARY KEY,
  AppName NVARCHAR(200) NOT NULL,
  Version NVARCHAR(50) NOT NULL,
  UserName NVARCHAR(200) NOT NULL,
  Started BIT NOT NULL,
  Stopped BIT NOT NULL
)
GO
CREATE PROCEDURE SP_GetAppSettings @Developer NVARCHAR(100), @AppName NVARCHAR(200), @Version NVARCHAR(50) AS
SELECT CreateMinidump, DevName, EnableRemoteAccess, SendEmail, StoreNonErrors, SupportReq, UrgentReq
FROM AppSettings
WHERE Developer = @Developer AND AppName = @AppName AND Version = @Version
GO
CREATE PROCEDURE SP_SessionStart @AppName NVARCHAR(200), @Version NVARCHAR(50), @UserName NVARCHAR(200) AS
INSERT INTO Sessions (SessionID, AppName, Version, UserName, Started, Stopped)
SELECT COALESCE(MAX(SessionID), 0) + 1, @AppName, @Version, @UserName, 1, 0 FROM Sessions;
SELECT Started, SessionID FROM Sessions WHERE SessionID = (SELECT MAX(SessionID) FROM Sessions)
GO
CREATE PROCEDURE SP_StopSession @SessionID INT AS
UPDATE Sessions SET Stopped = 1 WHERE SessionID = @SessionID
GO
