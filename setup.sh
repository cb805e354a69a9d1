#!/usr/bin/env bash
# Installs from Debian what building, running and testing the suite need, and starts PostgreSQL
# on 127.0.0.1:5432 with trust for host connections from 127.0.0.1 (see README.md).
set -e
export DEBIAN_FRONTEND=noninteractive
pkgs="mono-complete mono-4.0-service libgdiplus xvfb xauth postgresql python3-aiosmtpd"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  apt-get update -q
  apt-get install -y -q $pkgs
fi
hba=$(ls /etc/postgresql/*/main/pg_hba.conf | head -n 1)
rule="host all all 127.0.0.1/32 trust"
ver=$(basename "$(dirname "$(dirname "$hba")")")
if ! grep -qxF "$rule" "$hba"; then
  sed -i "1i $rule" "$hba"
  pg_ctlcluster "$ver" main restart
fi
pg_ctlcluster "$ver" main start 2>/dev/null || true
until pg_isready -q -h 127.0.0.1 -p 5432; do sleep 1; done
PGOPTIONS=--client-min-messages=warning psql -q -h 127.0.0.1 -U postgres -d postgres -v ON_ERROR_STOP=1 -f "$(dirname "$0")/db/schema.sql"
