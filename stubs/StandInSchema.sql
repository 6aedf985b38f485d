-- Tables of the neighbouring modules that the stand-ins in stubs/ work on: accounts (billing),
-- reports (report module) and attachments in catalogs (attachments module).
CREATE TABLE IF NOT EXISTS Account (AccountKey INTEGER PRIMARY KEY AUTOINCREMENT, Number TEXT NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS Report (ReportId INTEGER PRIMARY KEY AUTOINCREMENT, ReportName TEXT NOT NULL,
    ReportType TEXT NOT NULL DEFAULT 'Standard', OutputType TEXT NOT NULL DEFAULT 'Pdf');
CREATE TABLE IF NOT EXISTS Attachment (AttachmentKey INTEGER PRIMARY KEY AUTOINCREMENT, AttachmentID INTEGER NOT NULL,
    CatalogID TEXT NOT NULL);
-- The applets take a key of 1 or less for "none", so the first account and report get the key 2.
INSERT INTO sqlite_sequence (name, seq) VALUES ('Account', 1), ('Report', 1);
