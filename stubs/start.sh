#!/usr/bin/env bash
# Stand-in for SQL Server: starts PostgreSQL (as user postgres, in its own data folder, on
# loopback) and stubs/tsql_proxy.py in front of it, when they aren't running, then loads the
# repository anew: stubs/repository.sql with the program's version tables and the sample.
# Run it as root; run it again to get the sample back.
set -e
here=$(cd "$(dirname "$0")" && pwd)
data=/var/tmp/jobversioning-pg
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
if [ ! -f "$data/PG_VERSION" ]; then
    install -d -o postgres "$data"
    su postgres -c "$bin/initdb -D $data -A trust -U postgres" >/dev/null
fi
if ! su postgres -c "$bin/pg_ctl -D $data status" >/dev/null; then
    su postgres -c "$bin/pg_ctl -D $data -l $data/server.log -w -o '-c listen_addresses=127.0.0.1 -p 54329 -k $data' start" >/dev/null
fi
if ! (echo >/dev/tcp/127.0.0.1/54330) 2>/dev/null; then
    nohup python3 "$here/tsql_proxy.py" 54330 54329 >"$data/proxy.log" 2>&1 &
fi
psql="env PGOPTIONS=-cclient_min_messages=warning psql -q -X -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 54329 -U postgres"
$psql -d postgres -c "DROP DATABASE IF EXISTS repository WITH (FORCE)" -c "CREATE DATABASE repository"
$psql -d repository -f "$here/repository.sql"
