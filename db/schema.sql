-- Databases and tables that the suite reads but whose own code does not create (see README.md).
-- Applied by setup.sh with psql; safe to apply again.
SELECT 'CREATE DATABASE msetting' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'msetting')\gexec
