-- Tables of the correspondence module, and the common ids of "Core.Correspondence" that its
-- lookups search by, mapped to tables and columns. The data layer creates a new database with it.
CREATE TABLE CorrProcessSetup (
    CorrProcessSetupKey INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT NOT NULL,
    Descript TEXT NOT NULL DEFAULT '',
    SetupType INTEGER NOT NULL DEFAULT 0,
    Delivery INTEGER NOT NULL DEFAULT 0,
    UseContactPreference INTEGER NOT NULL DEFAULT 0,
    ContentAsAttachment INTEGER NOT NULL DEFAULT 0,
    SavedInFileSystem INTEGER NOT NULL DEFAULT 0,
    FilePath TEXT NOT NULL DEFAULT '',
    SubjectReport INTEGER NOT NULL DEFAULT 0,
    AttachmentReport INTEGER NOT NULL DEFAULT 0,
    BodyReport INTEGER NOT NULL DEFAULT 0,
    PrintReport INTEGER NOT NULL DEFAULT 0,
    ViewReport INTEGER NOT NULL DEFAULT 0,
    ObjectComponent TEXT NOT NULL DEFAULT '',
    EmailComponent TEXT NOT NULL DEFAULT '',
    AttachmentCatalog TEXT NOT NULL DEFAULT '');

-- Status holds a CorrespondenceStatus value; dates are text "YYYY-MM-DD HH:MM:SS".
CREATE TABLE CorrSchedule (
    CorrScheduleKey INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrProcessSetupKey INTEGER NOT NULL,
    AccountKey INTEGER NOT NULL DEFAULT 0,
    Status INTEGER NOT NULL DEFAULT 1,
    ExceptionDesc TEXT NOT NULL DEFAULT '',
    CORRSENTFLAG TEXT NOT NULL DEFAULT 'N',
    ScheduledDate DATETIME,
    StartDate DATETIME);

-- The file made for a schedule; FilePath ends with a separator.
CREATE TABLE Correspondence (
    CorrespondenceKey INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrScheduleKey INTEGER NOT NULL,
    FileName TEXT NOT NULL DEFAULT '',
    FilePath TEXT NOT NULL DEFAULT '');

-- The applets take a key of 1 or less for "none", so the first row of each table gets the key 2.
INSERT INTO sqlite_sequence (name, seq) VALUES ('CorrProcessSetup', 1), ('CorrSchedule', 1), ('Correspondence', 1);

-- A common id with a TableName names a table, joined to its parent id's table on JoinColumn; one
-- with a ColumnName names a column of its parent id's table.
CREATE TABLE CommonIdMap (
    ProductFamily TEXT NOT NULL,
    CommonId TEXT NOT NULL,
    TableName TEXT,
    ColumnName TEXT,
    JoinColumn TEXT,
    PRIMARY KEY (ProductFamily, CommonId));

INSERT INTO CommonIdMap (ProductFamily, CommonId, TableName, ColumnName, JoinColumn) VALUES
    ('Core.Correspondence', 'CorrespondenceProcessSetup', 'CorrProcessSetup', NULL, NULL),
    ('Core.Correspondence', 'CorrespondenceProcessSetup.Name', NULL, 'Name', NULL),
    ('Core.Correspondence', 'CorrespondenceProcessSetup.CorrespondenceSetupType', NULL, 'SetupType', NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule', 'CorrSchedule', NULL, NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule.CorrespondenceProcessSetup', 'CorrProcessSetup', NULL, 'CorrProcessSetupKey'),
    ('Core.Correspondence', 'CorrespondenceSchedule.CorrespondenceProcessSetup.Name', NULL, 'Name', NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceSetupType', NULL, 'SetupType', NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule.Account', NULL, 'AccountKey', NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule.Status', NULL, 'Status', NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule.ScheduledDate', NULL, 'ScheduledDate', NULL),
    ('Core.Correspondence', 'CorrespondenceSchedule.CorrespondenceSendDate', NULL, 'StartDate', NULL);
