-- The scheduler's database for MySQL/MariaDB. Enum columns hold the numbers the enums declare;
-- yes/no columns hold 0 or 1. Safe to run again on an existing database.

CREATE TABLE IF NOT EXISTS Application (
  Name varchar(32) NOT NULL,
  Description varchar(64),
  ArchiveLocation varchar(255),
  CustomOptions bigint NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime NOT NULL,
  PRIMARY KEY (Name)
);

CREATE TABLE IF NOT EXISTS Alert (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  SystemList smallint NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name)
);

CREATE TABLE IF NOT EXISTS AlertOperList (
  AppName varchar(32) NOT NULL,
  AlertListName varchar(32) NOT NULL,
  OperatorName varchar(32) NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, AlertListName, OperatorName)
);

CREATE TABLE IF NOT EXISTS Operator (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  NotifyByEmail smallint NOT NULL DEFAULT 0,
  NotifyByPager smallint NOT NULL DEFAULT 0,
  NotifyByMsgr smallint NOT NULL DEFAULT 0,
  EmailAddress varchar(64),
  EmailFormat smallint NOT NULL DEFAULT 0,
  PagerEmailAddress varchar(64),
  PagerFormat smallint NOT NULL DEFAULT 0,
  AlternateEmailAddress varchar(64),
  AlternateEmailFormat smallint NOT NULL DEFAULT 0,
  Domain varchar(32),
  Location varchar(32),
  DaysAvailable int NOT NULL DEFAULT 0,
  NotifySunBTime datetime, NotifySunETime datetime,
  NotifyMonBTime datetime, NotifyMonETime datetime,
  NotifyTueBTime datetime, NotifyTueETime datetime,
  NotifyWedBTime datetime, NotifyWedETime datetime,
  NotifyThuBTime datetime, NotifyThuETime datetime,
  NotifyFriBTime datetime, NotifyFriETime datetime,
  NotifySatBTime datetime, NotifySatETime datetime,
  Enabled smallint NOT NULL DEFAULT 1,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name)
);

CREATE TABLE IF NOT EXISTS NotifyConfig (
  AppName varchar(32) NOT NULL,
  SmtpSendFromAddr varchar(64),
  SmtpMailServerName varchar(64),
  SmtpMailServerPort varchar(8),
  SmtpUserName varchar(64),
  SmtpPassword varchar(64),
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName)
);

CREATE TABLE IF NOT EXISTS Notification (
  SeqNbr int NOT NULL AUTO_INCREMENT,
  AppName varchar(32) NOT NULL,
  OperationName varchar(32),
  StepName varchar(32),
  JobName varchar(32),
  DateTime datetime NOT NULL,
  Type smallint NOT NULL DEFAULT 99,
  AlertListName varchar(32),
  EmailAddr varchar(64),
  Pager varchar(64),
  Location varchar(32),
  MessageAlpha longtext,
  Additional longtext,
  FileName varchar(255),
  ComputerName varchar(32),
  AttachFileName varchar(255),
  ModUser varchar(32),
  PRIMARY KEY (SeqNbr),
  KEY (AppName)
);

CREATE TABLE IF NOT EXISTS Archive (
  AppName varchar(32) NOT NULL,
  DriveLocation varchar(255),
  DefaultPath varchar(255),
  DefaultRetentionDays int NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime NOT NULL,
  PRIMARY KEY (AppName)
);

CREATE TABLE IF NOT EXISTS Calendar (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name)
);

CREATE TABLE IF NOT EXISTS ComputerGroup (
  AppName varchar(32) NOT NULL,
  GroupName varchar(32) NOT NULL,
  Description varchar(64),
  Type smallint NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, GroupName)
);

CREATE TABLE IF NOT EXISTS ComputerGroupComputer (
  AppName varchar(32) NOT NULL,
  GroupName varchar(32) NOT NULL,
  ComputerName varchar(32) NOT NULL,
  Enabled smallint NOT NULL DEFAULT 1,
  LastStatus varchar(500),
  Cpu smallint NOT NULL DEFAULT 0,
  CpuLevel smallint NOT NULL DEFAULT 0,
  CpuNum smallint NOT NULL DEFAULT 0,
  MaxOperations int NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, GroupName, ComputerName)
);

CREATE TABLE IF NOT EXISTS Schedule (
  AppName varchar(32) NOT NULL,
  SchedName varchar(32) NOT NULL,
  Description varchar(64),
  FrequencyType int NOT NULL DEFAULT 4,
  FreqInterval int NOT NULL DEFAULT 0,
  DayOfMonth bigint NOT NULL DEFAULT 0,
  DayOfWeek int NOT NULL DEFAULT 0,
  DurStartDate datetime,
  DurEndDate datetime,
  ScheduleStartup int NOT NULL DEFAULT 1,
  FreqMinutes int NOT NULL DEFAULT 0,
  StartTime datetime,
  EndTime datetime,
  Enabled smallint NOT NULL DEFAULT 1,
  RunAllDay int NOT NULL DEFAULT 0,
  FromTime int NOT NULL DEFAULT 0,
  StartDate datetime,
  EndDate datetime,
  NextRunDate datetime,
  Status int NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, SchedName),
  KEY (NextRunDate)
);

CREATE TABLE IF NOT EXISTS SchedSpecificDates (
  AppName varchar(32) NOT NULL,
  SchedName varchar(32) NOT NULL,
  Date datetime NOT NULL,
  Type smallint NOT NULL DEFAULT 0,
  PRIMARY KEY (AppName, SchedName, Date)
);

CREATE TABLE IF NOT EXISTS SchedSpecificTime (
  AppName varchar(32) NOT NULL,
  SchedName varchar(32) NOT NULL,
  DayOfWeek int NOT NULL DEFAULT 0,
  SpecificTime datetime NOT NULL,
  PRIMARY KEY (AppName, SchedName, DayOfWeek, SpecificTime)
);

CREATE TABLE IF NOT EXISTS Operation (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  Operation varchar(2048),
  ParamList varchar(32),
  ComputerGroup varchar(32),
  Computer varchar(32),
  SpecificComputer smallint NOT NULL DEFAULT 1,
  SchedName varchar(32),
  StatusCode int NOT NULL DEFAULT 0,
  DateTime datetime,
  CompDateTime datetime,
  OutputLogFile varchar(255),
  OutputAppFile varchar(255),
  ExecuteStyle int NOT NULL DEFAULT 0,
  Enabled smallint NOT NULL DEFAULT 1,
  OnExitAction int NOT NULL DEFAULT 0,
  DelayTime int NOT NULL DEFAULT 0,
  Retries int NOT NULL DEFAULT 0,
  AlertName varchar(32),
  AlertNameStart varchar(32),
  AlertNameSuccess varchar(32),
  AlertNameFailure varchar(32),
  AttachFileStart varchar(255),
  AttachFileSuccess varchar(255),
  AttachFileFailure varchar(255),
  AttachLogFileStart smallint NOT NULL DEFAULT 0,
  AttachLogFileSuccess smallint NOT NULL DEFAULT 0,
  AttachLogFileFailure smallint NOT NULL DEFAULT 0,
  NotifyOn int NOT NULL DEFAULT 0,
  Logging int NOT NULL DEFAULT 0,
  LogTo int NOT NULL DEFAULT 0,
  Priority int NOT NULL DEFAULT 32,
  WorkingDir varchar(256),
  LessThan int NOT NULL DEFAULT 0,
  LessThanUnit int NOT NULL DEFAULT 0,
  MoreThan int NOT NULL DEFAULT 0,
  MoreThanUnit int NOT NULL DEFAULT 0,
  OnErrObjectName varchar(32),
  OnErrObjectType varchar(32),
  Terminate smallint NOT NULL DEFAULT 0,
  RunOnce smallint NOT NULL DEFAULT 0,
  MsgText1 varchar(1024),
  MsgText2 varchar(1024),
  MsgText3 varchar(1024),
  KeywordExpression varchar(1024),
  KeywordMatchCount int NOT NULL DEFAULT 0,
  KeywordCondition int NOT NULL DEFAULT 0,
  KeywordMatchCase smallint NOT NULL DEFAULT 0,
  ExitCodeExpression varchar(1024),
  ExitCodeMatchCount int NOT NULL DEFAULT 0,
  ExitCodeCondition int NOT NULL DEFAULT 0,
  UserId varchar(32),
  Password varchar(64),
  Interact smallint NOT NULL DEFAULT 0,
  Env varchar(2048),
  Retension datetime,
  CustomOptions bigint NOT NULL DEFAULT 0,
  SourceFile varchar(255),
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name),
  KEY (AppName, SchedName),
  KEY (AppName, ComputerGroup)
);

CREATE TABLE IF NOT EXISTS Step (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  Enabled smallint NOT NULL DEFAULT 1,
  ParamList varchar(32),
  SchedName varchar(32),
  ComputerGroup varchar(32),
  StatusCode int NOT NULL DEFAULT 0,
  DateTime datetime,
  CompDateTime datetime,
  RunOnce smallint NOT NULL DEFAULT 0,
  RestartOperation varchar(32),
  RestartOperationSeqNbr int NOT NULL DEFAULT 0,
  ParallelMode smallint NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name),
  KEY (AppName, SchedName)
);

CREATE TABLE IF NOT EXISTS StepOper (
  AppName varchar(32) NOT NULL,
  StepName varchar(32) NOT NULL,
  OperationName varchar(32) NOT NULL,
  SeqNbr int NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, StepName, SeqNbr),
  KEY (AppName, OperationName)
);

CREATE TABLE IF NOT EXISTS Job (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  Enabled smallint NOT NULL DEFAULT 1,
  ParamList varchar(32),
  SchedName varchar(32),
  ComputerGroup varchar(32),
  StatusCode int NOT NULL DEFAULT 0,
  DateTime datetime,
  CompDateTime datetime,
  RunOnce smallint NOT NULL DEFAULT 0,
  RestartStepName varchar(32),
  RestartStepSeqNbr int NOT NULL DEFAULT 0,
  RestartOperationName varchar(32),
  RestartOperationSeqNbr int NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name),
  KEY (AppName, SchedName)
);

CREATE TABLE IF NOT EXISTS JobStep (
  AppName varchar(32) NOT NULL,
  JobName varchar(32) NOT NULL,
  StepName varchar(32) NOT NULL,
  SeqNbr int NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, JobName, SeqNbr),
  KEY (AppName, StepName)
);

CREATE TABLE IF NOT EXISTS Depend (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  ObjectName varchar(32),
  ObjectType varchar(32),
  DependType int NOT NULL DEFAULT 1,
  CompObjectName varchar(32),
  CompObjectType varchar(32),
  ParamName varchar(32),
  FileName varchar(255),
  FileString varchar(255),
  SearchSpec smallint NOT NULL DEFAULT 0,
  FileAttribute int,
  FileExistCondition int,
  DirName varchar(255),
  DirFilter int NOT NULL DEFAULT 0,
  CheckSubDirs smallint NOT NULL DEFAULT 0,
  FileCreated smallint NOT NULL DEFAULT 0,
  FileDeleted smallint NOT NULL DEFAULT 0,
  FileRenamed smallint NOT NULL DEFAULT 0,
  FileChanged smallint NOT NULL DEFAULT 0,
  FileUseRegEx smallint NOT NULL DEFAULT 0,
  DotNetAssembly varchar(255),
  DotNetType varchar(255),
  DotNetMethod varchar(255),
  Enabled smallint NOT NULL DEFAULT 1,
  ContinueAfterTimeout smallint NOT NULL DEFAULT 0,
  TimeoutMinutes int NOT NULL DEFAULT 0,
  WaitBefore int NOT NULL DEFAULT 0,
  WaitAfter int NOT NULL DEFAULT 0,
  ObjectToObjectCompMinutes int NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name),
  KEY (AppName, ObjectType, ObjectName),
  KEY (AppName, DependType, ObjectType)
);

CREATE TABLE IF NOT EXISTS Param (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  ParamValue varchar(4096),
  ParamType smallint NOT NULL DEFAULT 0,
  ValidateType smallint NOT NULL DEFAULT 0,
  ValidateMethod varchar(255),
  FormatMethod varchar(255),
  Hide smallint NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, Name)
);

CREATE TABLE IF NOT EXISTS ParamGroup (
  AppName varchar(32) NOT NULL,
  Name varchar(32) NOT NULL,
  Description varchar(64),
  ModUser varchar(32),
  ModDate datetime NOT NULL,
  PRIMARY KEY (AppName, Name)
);

CREATE TABLE IF NOT EXISTS ParamGroupParam (
  AppName varchar(32) NOT NULL,
  ParamGroupName varchar(32) NOT NULL,
  ParamName varchar(32) NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, ParamGroupName, ParamName),
  KEY (AppName, ParamName)
);

CREATE TABLE IF NOT EXISTS Runbook (
  AppName varchar(32) NOT NULL,
  ObjectName varchar(32) NOT NULL,
  ObjectType varchar(32) NOT NULL,
  Category varchar(32) NOT NULL,
  UserText longtext,
  ModUser varchar(32),
  ModDate datetime NOT NULL,
  PRIMARY KEY (AppName, ObjectName, ObjectType, Category)
);

CREATE TABLE IF NOT EXISTS UserRole (
  DomainName varchar(32) NOT NULL,
  UserName varchar(32) NOT NULL,
  RoleName varchar(40) NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (DomainName, UserName, RoleName)
);

CREATE TABLE IF NOT EXISTS UserProfile (
  AppName varchar(32) NOT NULL,
  DomainName varchar(32) NOT NULL,
  Account varchar(32) NOT NULL,
  Type smallint NOT NULL,
  Password varchar(64),
  UserFlags smallint NOT NULL DEFAULT 0,
  EditConfirm smallint NOT NULL DEFAULT 0,
  ForeColor int NOT NULL DEFAULT 0,
  BackAltColor int NOT NULL DEFAULT 0,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, DomainName, Account, Type)
);

-- ObjectType holds the ObjectTypes member name, as UserObjectObject does.
CREATE TABLE IF NOT EXISTS UserObjectAccess (
  AppName varchar(32) NOT NULL,
  DomainName varchar(32) NOT NULL,
  UserName varchar(32) NOT NULL,
  ObjectType varchar(32) NOT NULL,
  ObjectName varchar(255) NOT NULL,
  Description varchar(64),
  `Match` varchar(32),
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (AppName, DomainName, UserName, ObjectType, ObjectName)
);

CREATE TABLE IF NOT EXISTS UserObjectObject (
  AppName varchar(32) NOT NULL,
  UserName varchar(32) NOT NULL,
  ObjectType varchar(32) NOT NULL,
  UserObjectName varchar(32) NOT NULL,
  PRIMARY KEY (AppName, UserName, ObjectType, UserObjectName)
);

CREATE TABLE IF NOT EXISTS Status (
  AppName varchar(32) NOT NULL,
  ObjectName varchar(32) NOT NULL,
  ObjectType varchar(32) NOT NULL,
  Computer varchar(32),
  StepName varchar(32),
  OperationName varchar(32),
  DependencyName varchar(32),
  StepSeqNbr int NOT NULL DEFAULT 0,
  OperationSeqNbr int NOT NULL DEFAULT 0,
  StatusCode int NOT NULL DEFAULT 0,
  Action int NOT NULL DEFAULT 0,
  StatusDateTime datetime,
  OriginalDateTime datetime,
  NextDateTime datetime,
  StatusDetail varchar(1024),
  ModUser varchar(32),
  KEY (AppName, ObjectType, ObjectName)
);

CREATE TABLE IF NOT EXISTS History (
  InstanceId char(36) NOT NULL,
  ObjectId char(36),
  EntryDate datetime NOT NULL,
  AppName varchar(32) NOT NULL,
  ObjectName varchar(32),
  ObjectType varchar(32),
  StepName varchar(32),
  OperationName varchar(32),
  LogEventCd int NOT NULL DEFAULT 0,
  LogEvent longtext,
  UserName varchar(64),
  OutputFile varchar(255),
  Computer varchar(32),
  BasePriority int NOT NULL DEFAULT 0,
  ExitCode int NOT NULL DEFAULT 0,
  PRIMARY KEY (InstanceId),
  KEY (AppName, ObjectType, ObjectName),
  KEY (EntryDate)
);

-- Requests for the Remote Agents (RAQueue) and their responses (ESQueue); Object holds the
-- serialized request or response.
CREATE TABLE IF NOT EXISTS RAQueue (
  ID int NOT NULL AUTO_INCREMENT,
  CreateDate datetime NOT NULL,
  AppName varchar(32) NOT NULL,
  ComputerName varchar(32) NOT NULL,
  Object longblob NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (ID),
  KEY (ComputerName),
  KEY (AppName, ComputerName)
);

CREATE TABLE IF NOT EXISTS ESQueue (
  ID int NOT NULL AUTO_INCREMENT,
  CreateDate datetime NOT NULL,
  AppName varchar(32) NOT NULL,
  ComputerName varchar(32) NOT NULL,
  Object longblob NOT NULL,
  ModUser varchar(32),
  ModDate datetime,
  PRIMARY KEY (ID),
  KEY (AppName, ComputerName)
);

CREATE TABLE IF NOT EXISTS Stats (
  Computer varchar(32) NOT NULL,
  CPU decimal(10,2) NOT NULL DEFAULT 0,
  Processors int NOT NULL DEFAULT 0,
  ProcessorLevel int NOT NULL DEFAULT 0,
  ModUser varchar(64),
  ModDate datetime,
  PRIMARY KEY (Computer)
);

CREATE TABLE IF NOT EXISTS Version (
  Version varchar(32) NOT NULL
);

-- The database wizard recognises a database of this scheduler by this view.
CREATE OR REPLACE VIEW ESDateTimeNow AS SELECT NOW() AS DateTimeNow;

-- The Default application group, which every installation has and which cannot be deleted.
INSERT IGNORE INTO Application (Name, Description, CustomOptions, ModUser, ModDate)
  VALUES ('Default', 'Default application group', 0, 'install', NOW());
