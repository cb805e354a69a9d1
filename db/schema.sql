-- Databases and tables that the suite reads but whose own code does not create (see README.md).
-- Applied by setup.sh with psql; safe to apply again.
SELECT 'CREATE DATABASE msetting' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'msetting')\gexec

\connect msetting
-- Registered machines: 005 registermcn.cs, 003 Notify.GetRegistData and CollectorCommServer.
CREATE TABLE IF NOT EXISTS registermcn (
    _sno integer NOT NULL,
    _id integer PRIMARY KEY,
    _group text NOT NULL DEFAULT '',
    _group2 text NOT NULL DEFAULT '',
    _name text NOT NULL DEFAULT '',
    _ipaddress text NOT NULL DEFAULT '',
    _portno integer NOT NULL DEFAULT 0,
    _ncmaker text NOT NULL DEFAULT '',
    _ncmodel text NOT NULL DEFAULT '',
    _holidatname text NOT NULL DEFAULT '',
    _worktname text NOT NULL DEFAULT ''
);

-- Collector connection parameters, one row: 003 CollectorCommServer.ReadCommonData / Set(ParamData)
-- and Notify.GetCommonDataDB (defaults as 004 ParamData; _interval in ms, _retryspan in s).
CREATE TABLE IF NOT EXISTS common (
    _sno integer PRIMARY KEY,
    _timeout smallint NOT NULL DEFAULT 3,
    _interval integer NOT NULL DEFAULT 3000,
    _retrynum smallint NOT NULL DEFAULT 3,
    _retryspan integer NOT NULL DEFAULT 300,
    _unitnum integer NOT NULL DEFAULT 10
);
INSERT INTO common (_sno) VALUES (1) ON CONFLICT (_sno) DO NOTHING;

-- CSV sources of the machines registered with _ncmaker 'CSV': 003 CollectorCommServerCsv (names in
-- 002 Constants.cs). _readtype 1 reads the newest file in _fldrpath, any other value the file _filepath.
CREATE TABLE IF NOT EXISTS csv (
    _csvid integer PRIMARY KEY,
    _enable boolean NOT NULL DEFAULT true,
    _deffile text NOT NULL DEFAULT '',
    _readtype smallint NOT NULL DEFAULT 0,
    _fldrpath text NOT NULL DEFAULT '',
    _filepath text NOT NULL DEFAULT ''
);

-- ---------------------------------------------------------------------------------------------
-- 005 NCMonitorMVC: tables its pages read that no part's code creates (columns from the entity
-- classes in 005_NCMonitorMVC/src/Models; DateTimeOffset = timestamptz, TimeSpan = interval).
-- Per-machine tables (mworking.workplans_N, mrecord.pwrrecord_N) are made for every machine registered in
-- msetting.registermcn when this file is applied: apply it again after registering machines.
\connect msetting
-- Custom item names of a page (itemname.cs): CustomItemNameService, ItemName pages.
CREATE TABLE IF NOT EXISTS itemname (
    _sno serial PRIMARY KEY,
    _page_name text, _item_name text, _item_value_jp text, _item_value_en text,
    _item_value_1 text, _item_value_2 text, _default_value text,
    _reserve1 text, _reserve2 text, _reserve3 text
);
SELECT coalesce(string_agg(format('CREATE TABLE IF NOT EXISTS workplans_%s (_sno serial PRIMARY KEY, '
    '_periods timestamptz NOT NULL, _periode timestamptz NOT NULL, _target integer NOT NULL DEFAULT 0, '
    '_reserve1 text, _reserve2 text, _reserve3 text, _reserve4 text, _reserve5 text, _progname1 text, '
    '_progcommennt1 text, _plancycletime interval, _planrunningrate double precision, _plansetuptime interval)', _id), '; '),
    'SELECT 1') AS workplans_ddl FROM registermcn \gset
SELECT coalesce(string_agg(format('CREATE TABLE IF NOT EXISTS pwrrecord_%s (_chgtmsno integer PRIMARY KEY, '
    '_stseco smallint NOT NULL DEFAULT 0, _seteco smallint NOT NULL DEFAULT 0, _ecomode smallint NOT NULL DEFAULT 0, _coeco2 integer NOT NULL DEFAULT 0, '
    '_pwrcycle integer NOT NULL DEFAULT 0, _pwrcyclemtr integer NOT NULL DEFAULT 0, _pwrcycleprp integer NOT NULL DEFAULT 0, _pwrinteg integer NOT NULL DEFAULT 0, _pwrmtr integer NOT NULL DEFAULT 0, _pwrsp integer NOT NULL DEFAULT 0, _pwrsv integer NOT NULL DEFAULT 0, _pwrprp integer NOT NULL DEFAULT 0, _pwrhydmtr integer NOT NULL DEFAULT 0, '
    '_pwrclpmpmain integer NOT NULL DEFAULT 0, _pwrclpmpsub integer NOT NULL DEFAULT 0, _pwrclpmp07 integer NOT NULL DEFAULT 0, _pwrclpmp25 integer NOT NULL DEFAULT 0, _pwrclpmp69 integer NOT NULL DEFAULT 0, _pwrclpmp69_2 integer NOT NULL DEFAULT 0, _pwrpmp integer NOT NULL DEFAULT 0, _pwrpmp2 integer NOT NULL DEFAULT 0, _pwrlbr integer NOT NULL DEFAULT 0, _pwrfan integer NOT NULL DEFAULT 0, _pwrpartscnv integer NOT NULL DEFAULT 0, '
    '_pwrdrsw integer NOT NULL DEFAULT 0, _pwrspdlclr integer NOT NULL DEFAULT 0, _pwrlights integer NOT NULL DEFAULT 0, _pwrair integer NOT NULL DEFAULT 0, _pwrbarfdr integer NOT NULL DEFAULT 0, _pwrchipcnv integer NOT NULL DEFAULT 0, _pwroilskmr integer NOT NULL DEFAULT 0, _pwroption1 integer NOT NULL DEFAULT 0, _pwroption2 integer NOT NULL DEFAULT 0, _pwroption3 integer NOT NULL DEFAULT 0, _pwroption4 integer NOT NULL DEFAULT 0, _pwroption5 integer NOT NULL DEFAULT 0)', _id), '; '),
    'SELECT 1') AS pwrrecord_ddl FROM registermcn \gset

-- mstatus is made (and remade) by 003 CollectorService with information, alarm, operator,
-- infotlc_N, collectorstatus and an empty power (power.cs, read by NCList); this block makes them for the web alone.
SELECT 'CREATE DATABASE mstatus' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'mstatus')\gexec
\connect mstatus
CREATE TABLE IF NOT EXISTS power (
    _id integer PRIMARY KEY,
    _stseco smallint NOT NULL DEFAULT -1, _seteco smallint NOT NULL DEFAULT -1, _ecomode smallint NOT NULL DEFAULT 0,
    _pwrcycle integer NOT NULL DEFAULT 0, _pwrcyclemtr integer NOT NULL DEFAULT 0, _pwrcycleprp integer NOT NULL DEFAULT 0,
    _pwrinteg integer NOT NULL DEFAULT 0, _pwrmtr integer NOT NULL DEFAULT 0, _pwrsp integer NOT NULL DEFAULT 0,
    _pwrsv integer NOT NULL DEFAULT 0, _pwrprp integer NOT NULL DEFAULT 0
);

-- mrecord is made by 003 when missing (it keeps an existing one) with the per-machine history
-- tables; the power history pwrrecord_N (pwrrecord_1.cs, status-record reports) is made by no code.
SELECT 'CREATE DATABASE mrecord' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'mrecord')\gexec
\connect mrecord
:pwrrecord_ddl;

-- Holiday calendars: one table per registermcn._holidatname; "holiday" is mholidayDBContext's default.
SELECT 'CREATE DATABASE mholiday' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'mholiday')\gexec
\connect mholiday
CREATE TABLE IF NOT EXISTS holiday (_sno serial PRIMARY KEY, _holiday date NOT NULL);

-- Shifts named by registermcn._worktname (worktime.cs) and each machine's work plans (workplan.cs).
SELECT 'CREATE DATABASE mworking' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'mworking')\gexec
\connect mworking
CREATE TABLE IF NOT EXISTS worktime (
    _sno integer PRIMARY KEY, _worktname text NOT NULL, _starttime interval NOT NULL, _endtime interval NOT NULL
);
:workplans_ddl;

-- Operator input: production results (production.cs) and the operation page of
-- App_Data/OperationPageTitle.json (operation.cs, operation_<PageNo>).
SELECT 'CREATE DATABASE muserinput' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'muserinput')\gexec
\connect muserinput
CREATE TABLE IF NOT EXISTS production (
    _sno serial PRIMARY KEY, _id integer NOT NULL, _time timestamptz NOT NULL,
    _defective_count integer, _production_count integer,
    _reserve1 text, _reserve2 text, _reserve3 text, _reserve4 text, _reserve5 text,
    _reserve6 text, _reserve7 text, _reserve8 text, _reserve9 text, _reserve10 text
);
CREATE TABLE IF NOT EXISTS operation_1 (
    _sno serial PRIMARY KEY, _id integer NOT NULL, _time timestamptz NOT NULL,
    _user_data1 text, _user_data2 text, _user_data3 text, _user_data4 text, _user_data5 text,
    _user_data6 text, _user_data7 text, _user_data8 text, _user_data9 text, _user_data10 text,
    _user_data11 text, _user_data12 text, _user_data13 text, _user_data14 text, _user_data15 text
);
