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
