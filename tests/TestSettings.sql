-- The AutoDebugger settings of the test host (product Renrivan, no ClickOnce version under Mono).
USE AutoDebugger
INSERT INTO AppSettings (Developer, AppName, Version, DevName, CreateMinidump, EnableRemoteAccess, SendEmail, StoreNonErrors, SupportReq, UrgentReq)
VALUES ('Tests', 'Renrivan', 'Not Readable', 'Tests', 1, NULL, 1, 0, 0, NULL)
