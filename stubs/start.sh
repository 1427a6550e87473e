#!/usr/bin/env bash
# Przygotowuje tę maszynę do testów i przykładu: doinstalowuje brakujące pakiety Debiana (mono-complete,
# postgresql), uruchamia PostgreSQL, zakłada rolę i bazę wpvat (hasło wpvat), ładuje sql/WPVAT.sql
# i uruchamia w tle stand-in (stubs/): SQL Server na localhost,14330 oraz systemy REST na http://127.0.0.1:18080/.
set -euo pipefail
cd "$(dirname "$0")/.."

brakuje=()
command -v mono >/dev/null || brakuje+=(mono-complete)
command -v pg_lsclusters >/dev/null || brakuje+=(postgresql)
if [ ${#brakuje[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${brakuje[@]}"
fi

read -r wersja klaster _ < <(pg_lsclusters -h | head -n 1)
pg_ctlcluster "$wersja" "$klaster" start 2>/dev/null || pg_ctlcluster "$wersja" "$klaster" status >/dev/null
jako_postgres() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtA -c \"$1\""; }
[ "$(jako_postgres "select 1 from pg_roles where rolname = 'wpvat'")" = 1 ] || jako_postgres "create role wpvat login password 'wpvat'"
[ "$(jako_postgres "select 1 from pg_database where datname = 'wpvat'")" = 1 ] || jako_postgres "create database wpvat owner wpvat"
PGPASSWORD=wpvat PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -U wpvat -d wpvat -v ON_ERROR_STOP=1 -q -f sql/WPVAT.sql

[ -f stubs/bin/stubs.pid ] && kill "$(cat stubs/bin/stubs.pid)" 2>/dev/null || true
dotnet build stubs -c Release -o stubs/bin/run -v q -nologo
nohup dotnet stubs/bin/run/WPVAT.Stubs.dll --tds 14330 --http 18080 --pg "Host=127.0.0.1;Port=5432" > stubs/bin/stubs.log 2>&1 &
echo $! > stubs/bin/stubs.pid
for _ in $(seq 50); do
  if (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null; then exit 0; fi
  sleep 0.2
done
echo "Stand-in nie wystartował, zob. stubs/bin/stubs.log" >&2
exit 1
