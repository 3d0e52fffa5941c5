#!/usr/bin/env bash
# Runs Program.exe on PostgreSQL: it must exit 0, store one new row with a picture and write the mapping anew.
set -e
export BLOBREPRO_POSTGRES="Host=localhost;Database=blobreprodb;Username=postgres;Password=postgres"
sql() { PGPASSWORD=postgres psql -h localhost -U postgres -d blobreprodb -tAc "$1"; }
cd "$(dirname "$0")/../src/bin/Debug/net48"
rm -f BlobRepro.TestEntity.hbm.xml
last=$(sql 'select coalesce(max(id), 0) from "TestEntity"')
mono Program.exe
[ "$(sql "select count(*) || ' ' || count(nullif(length(image), 0)) from \"TestEntity\" where id > $last")" = "1 1" ]
[ -s BlobRepro.TestEntity.hbm.xml ]
echo "1 passed, 0 failed"
