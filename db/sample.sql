-- Sample data: the simulated controllers (stubs/Cnc) registered for the collector (003), and the
-- common row. Apply after db/schema.sql:  psql -h 127.0.0.1 -U postgres -f db/sample.sql
\connect msetting
INSERT INTO registermcn (_sno, _id, _group, _group2, _name, _ipaddress, _portno, _ncmaker, _ncmodel) VALUES
    (1, 1, 'Line A', 'Lathe', 'SR-30i', '127.0.0.1', 8193, 'FANUC', '30i'),
    (2, 2, 'Line A', 'Lathe', 'SR-18i', '127.0.0.1', 8194, 'FANUC', '18i'),
    (3, 3, 'Line B', 'Mill', 'M-700', '127.0.0.1', 8195, 'MITSUBISHI', 'MELDAS700L')
ON CONFLICT (_id) DO NOTHING;
INSERT INTO common (_sno) VALUES (1) ON CONFLICT (_sno) DO NOTHING;

-- ---------------------------------------------------------------------------------------------
-- 005 NCMonitorMVC: what the monitoring pages show for the three machines above, as if the
-- collector (003) had been running for three days. The mstatus and mrecord tables are made here
-- with the DDL 003 uses (CollectorCommServerData.SqlCmdMake*); when 003 has made them already,
-- those statements do nothing, and 003's service start remakes mstatus from registermcn.
\connect msetting
UPDATE registermcn SET _holidatname = 'holiday', _worktname = 'day' WHERE _id IN (1, 2, 3);
INSERT INTO itemname (_page_name, _item_name, _item_value_jp, _item_value_en, _default_value)
SELECT 'workplans', 'WorkplanReserve1', 'ロット', 'Lot', 'Lot'
WHERE NOT EXISTS (SELECT 1 FROM itemname WHERE _page_name = 'workplans' AND _item_name = 'WorkplanReserve1');
-- Monitor settings (msetting.page, made by 005's PageSettingService with this DDL; the other keys
-- come from App_Data/DefPageSettingItems2.json on first use): show program, counter, target and
-- completion time on the status list.
CREATE TABLE IF NOT EXISTS public.page ( _sno SERIAL NOT NULL,  _id integer NOT NULL, _key text NOT NULL,  _value integer NOT NULL,  _reserve1 text,  _reserve2 text,  PRIMARY KEY(_sno));
DELETE FROM page WHERE _id = 0 AND _key IN ('NCListVisProgramName', 'NCListVisMcCount', 'NCListVisTarget', 'NCListVisComplTime');
INSERT INTO page (_id, _key, _value) VALUES (0, 'NCListVisProgramName', 1), (0, 'NCListVisMcCount', 1), (0, 'NCListVisTarget', 1), (0, 'NCListVisComplTime', 1);
\ir schema.sql

\connect mholiday
DELETE FROM holiday;
INSERT INTO holiday (_sno, _holiday) VALUES (1, current_date - 10), (2, current_date + 10), (3, current_date + 11);

\connect mworking
INSERT INTO worktime (_sno, _worktname, _starttime, _endtime) VALUES (1, 'day', '08:00', '08:00') ON CONFLICT (_sno) DO NOTHING;
DELETE FROM workplans_1; DELETE FROM workplans_2; DELETE FROM workplans_3;
INSERT INTO workplans_1 (_periods, _periode, _target, _reserve1, _progname1, _progcommennt1)
    VALUES (current_date - 1 + time '08:00', current_date + 2 + time '08:00', 1500, 'L-101', 'O0100', 'SHAFT');
INSERT INTO workplans_2 (_periods, _periode, _target, _reserve1, _progname1, _progcommennt1)
    VALUES (current_date - 1 + time '08:00', current_date + 1 + time '08:00', 400, 'L-102', 'O0200', 'FLANGE');

\connect mstatus
create table if not exists information (_sno integer not null, _id integer not null primary key, _name text not null default '', _group text not null default '', _group2 text not null default '', _status smallint not null default -1, _stslamp smallint not null default -1, _ncmode smallint not null default -1, _ctrlmode smallint not null default 0, _onestop smallint not null default 0, _pathnum smallint not null default 0, _prgname1 text not null default '', _prgname2 text not null default '', _prgname3 text not null default '', _comment1 text not null default '', _comment2 text not null default '', _comment3 text not null default '', _preset integer, _count integer, _total integer, _stscntr smallint not null default 0, _cycletime interval not null default '0', _runningtime interval not null default '0', _barlength double precision not null default 0, _remnant double precision not null default 0, _partlength double precision not null default 0, _cutoffwidth double precision not null default 0, _numpart integer not null default 0, _barchgtime interval not null default '0', _ststlcntr smallint not null default 0, _ststlcnstp smallint not null default 0, _tlcnstptms smallint not null default 0, _tlcnstptme smallint not null default 0, _cntchgdttm timestamp not null default now(), _stslampmem smallint not null default -1);
create table if not exists alarm (_id integer not null primary key, _almp1no1 integer not null default 0, _almp1prefix1 text not null default '', _almp1msg1 text not null default '', _almp1no2 integer not null default 0, _almp1prefix2 text not null default '', _almp1msg2 text not null default '', _almp1no3 integer not null default 0, _almp1prefix3 text not null default '', _almp1msg3 text not null default '', _almp1no4 integer not null default 0, _almp1prefix4 text not null default '', _almp1msg4 text not null default '', _almp1no5 integer not null default 0, _almp1prefix5 text not null default '', _almp1msg5 text not null default '', _almp2no1 integer not null default 0, _almp2prefix1 text not null default '', _almp2msg1 text not null default '', _almp2no2 integer not null default 0, _almp2prefix2 text not null default '', _almp2msg2 text not null default '', _almp2no3 integer not null default 0, _almp2prefix3 text not null default '', _almp2msg3 text not null default '', _almp2no4 integer not null default 0, _almp2prefix4 text not null default '', _almp2msg4 text not null default '', _almp2no5 integer not null default 0, _almp2prefix5 text not null default '', _almp2msg5 text not null default '', _almp3no1 integer not null default 0, _almp3prefix1 text not null default '', _almp3msg1 text not null default '', _almp3no2 integer not null default 0, _almp3prefix2 text not null default '', _almp3msg2 text not null default '', _almp3no3 integer not null default 0, _almp3prefix3 text not null default '', _almp3msg3 text not null default '', _almp3no4 integer not null default 0, _almp3prefix4 text not null default '', _almp3msg4 text not null default '', _almp3no5 integer not null default 0, _almp3prefix5 text not null default '', _almp3msg5 text not null default '');
create table if not exists operator (_id integer not null primary key, _oprmno1 smallint not null default 0, _oprmsg1 text not null default '', _oprmno2 smallint not null default 0, _oprmsg2 text not null default '', _oprmno3 smallint not null default 0, _oprmsg3 text not null default '', _oprmno4 smallint not null default 0, _oprmsg4 text not null default '', _oprmno5 smallint not null default 0, _oprmsg5 text not null default '');
create table if not exists collectorstatus (_time timestamp with time zone not null primary key);
DELETE FROM information WHERE _id IN (1, 2, 3); DELETE FROM alarm WHERE _id IN (1, 2, 3); DELETE FROM operator WHERE _id IN (1, 2, 3);
DELETE FROM power WHERE _id IN (1, 2, 3);
-- 1 machining (20), 2 in alarm (10), 3 stopped (0); names and groups as registermcn above.
INSERT INTO information (_sno, _id, _name, _group, _group2, _status, _onestop, _pathnum, _prgname1, _comment1, _preset, _count, _total, _stscntr, _cycletime, _ststlcntr, _cntchgdttm) VALUES
    (1, 1, 'SR-30i', 'Line A', 'Lathe', 20, 0, 1, 'O0100', 'SHAFT', 1500, 120, 620, 1, '90 s', 1, now() - interval '1 minute'),
    (2, 2, 'SR-18i', 'Line A', 'Lathe', 10, 1, 1, 'O0200', 'FLANGE', 400, 80, 310, 1, '150 s', 1, now() - interval '1 minute'),
    (3, 3, 'M-700', 'Line B', 'Mill', 0, 0, 1, 'O0300', '', 200, 0, 20, 1, '0', 1, now() - interval '1 minute');
INSERT INTO alarm (_id) VALUES (1), (3);
INSERT INTO alarm (_id, _almp1no1, _almp1prefix1, _almp1msg1, _almp1no2, _almp1prefix2, _almp1msg2)
    VALUES (2, 1001, 'EX', 'SPINDLE OVERLOAD', 2042, 'EX', 'COOLANT LEVEL LOW');
INSERT INTO operator (_id) VALUES (1), (2);
INSERT INTO operator (_id, _oprmno1, _oprmsg1) VALUES (3, 2001, 'CHANGE BAR STOCK');
INSERT INTO power (_id, _seteco, _pwrcycle) VALUES (1, 1, 1234), (2, -1, 0), (3, -1, 0);
DELETE FROM collectorstatus; INSERT INTO collectorstatus (_time) VALUES (now());
-- Tool life (infotlc_N), notices on: tool 1 counted, 5 left of notice 10; tool 2 counted, 380 left of
-- notice 50; tool 3 timed (1/100 s), 1 h left of notice 1 h.
DO $$
BEGIN
  FOR m IN 1..3 LOOP
    EXECUTE format('create table if not exists infotlc_%s (_type smallint not null, _back smallint not null, _stscntr smallint not null default 0, _pathno smallint not null, _stsnotice smallint not null default 0, _usetool smallint not null default 0, _fco smallint not null default 0, _no integer not null, _idno integer not null, _preset integer not null default 0, _count integer not null default 0, _presettime integer not null default 0, _counttime integer not null default 0, _timepercycle integer not null default 0, _notice integer not null default 0, _numpercycle integer not null default 0, _groupno integer not null, _toolinf integer not null default 0, primary key (_type, _back, _pathno, _no, _idno, _groupno))', m);
    EXECUTE format('DELETE FROM infotlc_%s', m);
    EXECUTE format('INSERT INTO infotlc_%s (_type, _back, _stscntr, _pathno, _stsnotice, _no, _idno, _preset, _count, _presettime, _counttime, _timepercycle, _notice, _numpercycle, _groupno) VALUES '
      '(0, 0, 1, 1, 1, 1, 0, 500, 495, 0, 0, 9000, 10, 1, 0), (0, 0, 1, 1, 1, 2, 0, 1000, 620, 0, 0, 9000, 50, 1, 0), '
      '(0, 0, 2, 1, 1, 3, 0, 0, 0, 3600000, 3240000, 6000, 360000, 1, 0)', m);
  END LOOP;
END $$;

\connect mrecord
-- History: a status change every 3 hours over three days, the counter every 30 minutes today,
-- the program set at the start and one alarm of machine 2.
DO $$
BEGIN
  FOR m IN 1..3 LOOP
    EXECUTE format('create table if not exists chgtmrecord_%s (_sno serial not null primary key, _time timestamp with time zone not null default now())', m);
    EXECUTE format('create table if not exists stsrecord_%s (_chgtmsno integer not null primary key, _status smallint not null, _ctrlmode smallint not null default 0, _runningtime interval not null default ''0'')', m);
    EXECUTE format('create table if not exists cntrecord_%s (_chgtmsno integer not null primary key, _count integer not null, _cycletime interval not null default ''0'', _preset integer, _runningtime interval)', m);
    EXECUTE format('create table if not exists setrecord_%s (_chgtmsno integer not null primary key, _preset integer, _prgname1 text not null default '''', _prgname2 text not null default '''', _prgname3 text not null default '''', _comment1 text not null default '''', _comment2 text not null default '''', _comment3 text not null default '''')', m);
    EXECUTE format('create table if not exists almrecord_%s (_sno serial not null primary key, _chgtmsno integer not null, _pathno smallint not null, _almno integer not null, _almprefix text not null default '''', _almmsg text not null default '''')', m);
    EXECUTE format('TRUNCATE chgtmrecord_%1$s, stsrecord_%1$s, cntrecord_%1$s, setrecord_%1$s, almrecord_%1$s RESTART IDENTITY', m);
    -- change numbers rise with time over both series
    EXECUTE format('INSERT INTO chgtmrecord_%s (_sno, _time) SELECT 1000 + row_number() OVER (ORDER BY t), t FROM (SELECT date_trunc(''hour'', now()) - interval ''72 hours'' + (g - 1) * interval ''3 hours'' t FROM generate_series(1, 24) g UNION SELECT current_date + time ''08:00'' + g * interval ''30 minutes'' FROM generate_series(0, 47) g WHERE current_date + time ''08:00'' + g * interval ''30 minutes'' < now()) u', m);
    EXECUTE format('INSERT INTO stsrecord_%s (_chgtmsno, _status, _runningtime) SELECT c._sno, (ARRAY[20, 0, 20, 11, 20, 10])[1 + g %% 6], (g * interval ''2 hours'') FROM generate_series(1, 24) g JOIN chgtmrecord_%s c ON c._time = date_trunc(''hour'', now()) - interval ''72 hours'' + (g - 1) * interval ''3 hours''', m, m);
    EXECUTE format('INSERT INTO setrecord_%s (_chgtmsno, _preset, _prgname1, _comment1) VALUES (1001, 1500, ''O0%s00'', ''SAMPLE'')', m, m);
    EXECUTE format('INSERT INTO cntrecord_%s (_chgtmsno, _count, _cycletime, _preset, _runningtime) SELECT c._sno, g * 20, interval ''90 s'', 1500, g * interval ''30 minutes'' FROM generate_series(0, 47) g JOIN chgtmrecord_%s c ON c._time = current_date + time ''08:00'' + g * interval ''30 minutes''', m, m);
    PERFORM setval(format('chgtmrecord_%s__sno_seq', m), 1200);
  END LOOP;
  INSERT INTO almrecord_2 (_chgtmsno, _pathno, _almno, _almprefix, _almmsg) SELECT _sno, 1, 1001, 'EX', 'SPINDLE OVERLOAD' FROM chgtmrecord_2 WHERE _time = date_trunc('hour', now()) - interval '6 hours';
END $$;

-- ---------------------------------------------------------------------------------------------
-- 005 NCMonitorMVC reports (machining record, processing, status record, alarms, CSV): one fixed
-- past day, Monday 2024-06-03, for machines 1 and 2 (change numbers from 500, below the recent
-- history's, so that the newest change is the newest row), a production entry with defects and a
-- holiday on the day after.
-- Machine 1 from 08:00 to 16:00: O1000 runs 08:00-11:00 (40 parts an hour, cycle 80/90/130 s),
-- alarms and stops 11:00-13:00 (EX1001 10 min twice, EX2042 40 min once, stopped 60 min),
-- O2000 runs 13:00-16:00 (30 parts an hour, cycle 120 s): 6 of 8 hours machining.
-- Machine 2: O2100 runs 08:00-12:00, 100 parts, cycle 144 s.
\connect mrecord
INSERT INTO chgtmrecord_1 (_sno, _time) VALUES (500, '2024-06-03 07:30'), (501, '2024-06-03 08:00'),
    (502, '2024-06-03 09:00'), (503, '2024-06-03 10:00'), (504, '2024-06-03 11:00'),
    (505, '2024-06-03 11:10'), (506, '2024-06-03 11:30'), (507, '2024-06-03 12:10'),
    (508, '2024-06-03 12:40'), (509, '2024-06-03 12:50'), (510, '2024-06-03 13:00'),
    (511, '2024-06-03 14:00'), (512, '2024-06-03 15:00'), (513, '2024-06-03 16:00');
INSERT INTO stsrecord_1 (_chgtmsno, _status, _ctrlmode, _runningtime) VALUES (500, 0, 0, '0'),
    (501, 20, 1, '0'), (504, 10, 0, '3 h'), (505, 0, 0, '3 h'), (506, 10, 0, '3 h'),
    (507, 0, 0, '3 h'), (508, 10, 0, '3 h'), (509, 0, 0, '3 h'), (510, 20, 1, '3 h'),
    (513, 0, 0, '6 h');
INSERT INTO setrecord_1 (_chgtmsno, _preset, _prgname1, _comment1) VALUES (500, 100, 'O1000', 'SHAFT-A'),
    (510, 60, 'O2000', 'SHAFT-B');
INSERT INTO cntrecord_1 (_chgtmsno, _count, _cycletime, _preset, _runningtime) VALUES
    (501, 0, '0', 100, '0'), (502, 40, '80 s', 100, '1 h'), (503, 80, '90 s', 100, '2 h'),
    (504, 120, '130 s', 100, '3 h'), (511, 150, '120 s', 60, '4 h'), (512, 180, '120 s', 60, '5 h'),
    (513, 210, '120 s', 60, '6 h');
INSERT INTO almrecord_1 (_chgtmsno, _pathno, _almno, _almprefix, _almmsg) VALUES
    (504, 1, 1001, 'EX', 'SPINDLE OVERLOAD'), (506, 1, 2042, 'EX', 'COOLANT LEVEL LOW'),
    (508, 1, 1001, 'EX', 'SPINDLE OVERLOAD');
INSERT INTO chgtmrecord_2 (_sno, _time) VALUES (500, '2024-06-03 07:30'), (501, '2024-06-03 08:00'),
    (502, '2024-06-03 12:00');
INSERT INTO stsrecord_2 (_chgtmsno, _status, _ctrlmode, _runningtime) VALUES (500, 0, 0, '0'),
    (501, 20, 1, '0'), (502, 0, 0, '4 h');
INSERT INTO setrecord_2 (_chgtmsno, _preset, _prgname1, _comment1) VALUES (500, 100, 'O2100', 'FLANGE-A');
INSERT INTO cntrecord_2 (_chgtmsno, _count, _cycletime, _preset, _runningtime) VALUES
    (501, 0, '0', 100, '0'), (502, 100, '144 s', 100, '4 h');
\connect muserinput
DELETE FROM production WHERE _time = '2024-06-03 10:30';
INSERT INTO production (_id, _time, _defective_count, _production_count) VALUES (1, '2024-06-03 10:30', 5, 0);
\connect mholiday
INSERT INTO holiday (_sno, _holiday) VALUES (900000, '2024-06-04');
