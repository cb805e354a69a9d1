-- Sample data: the simulated controllers (stubs/Cnc) registered for the collector (003), and the
-- common row. Apply after db/schema.sql:  psql -h 127.0.0.1 -U postgres -f db/sample.sql
\connect msetting
INSERT INTO registermcn (_sno, _id, _group, _group2, _name, _ipaddress, _portno, _ncmaker, _ncmodel) VALUES
    (1, 1, 'Line A', 'Lathe', 'SR-30i', '127.0.0.1', 8193, 'FANUC', '30i'),
    (2, 2, 'Line A', 'Lathe', 'SR-18i', '127.0.0.1', 8194, 'FANUC', '18i'),
    (3, 3, 'Line B', 'Mill', 'M-700', '127.0.0.1', 8195, 'MITSUBISHI', 'MELDAS700L')
ON CONFLICT (_id) DO NOTHING;
INSERT INTO common (_sno) VALUES (1) ON CONFLICT (_sno) DO NOTHING;
