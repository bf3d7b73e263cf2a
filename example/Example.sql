-- The example's rows (catalog Example), and its AutoDebugger settings.
CREATE TABLE Products (Id INT NOT NULL PRIMARY KEY, Name NVARCHAR(50) NOT NULL, Price FLOAT NOT NULL);
INSERT INTO Products VALUES (1, 'Tea', 2.5), (2, 'Coffee', 3.0), (3, 'Cake', 4.25)
GO
USE AutoDebugger
INSERT INTO AppSettings (Developer, AppName, Version, DevName, CreateMinidump, EnableRemoteAccess, SendEmail, StoreNonErrors, SupportReq, UrgentReq)
VALUES ('Example', 'Example', 'Not Readable', 'Example', 0, 0, 0, 0, 0, 0)
