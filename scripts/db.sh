#!/usr/bin/env bash
# Starts MariaDB for ValtaTo when it is not running: 127.0.0.1:$DB_PORT, data in .run/mariadb,
# sql_mode=MSSQL, lower_case_table_names=1. When the databases are not there, creates them
# (valtato, and valtato_customer for the customer tables), the user valtato and loads db/*.sql in
# order, each file into valtato unless it says USE. `bash scripts/db.sh reload` drops and reloads them.
set -euo pipefail
cd "$(dirname "$0")/.."
source scripts/env.sh
run="$PWD/.run"
data="$run/mariadb"
sock="$run/mariadb.sock"
sql() { mariadb --no-defaults --protocol=socket -S "$sock" -uroot "$@"; }

if ! sql -e 'SELECT 1' >/dev/null 2>&1; then
  mkdir -p "$run"
  if [ ! -d "$data/mysql" ]; then
    mariadb-install-db --no-defaults --user=root --datadir="$data" --lower-case-table-names=1 \
      --auth-root-authentication-method=socket --skip-test-db >"$run/mariadb-install.log" 2>&1
  fi
  setsid mariadbd --no-defaults --user=root --datadir="$data" --socket="$sock" --pid-file="$run/mariadb.pid" \
    --bind-address=127.0.0.1 --port="$DB_PORT" --sql-mode=MSSQL --lower-case-table-names=1 --skip-name-resolve \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --log-error="$run/mariadb.err" \
    </dev/null >/dev/null 2>&1 &
  for _ in $(seq 60); do sql -e 'SELECT 1' >/dev/null 2>&1 && break; sleep 0.5; done
  sql -e 'SELECT 1' >/dev/null || { echo "MariaDB did not start, see $run/mariadb.err" >&2; exit 1; }
fi

if [ "${1:-}" = reload ]; then sql -e 'DROP DATABASE IF EXISTS valtato; DROP DATABASE IF EXISTS valtato_customer;'; fi

if [ -z "$(sql -N -e "SHOW DATABASES LIKE 'valtato'")" ]; then
  sql -e "DROP DATABASE IF EXISTS valtato_customer; CREATE DATABASE valtato_customer; CREATE DATABASE valtato;
    CREATE USER IF NOT EXISTS 'valtato'@'%' IDENTIFIED BY 'valtato';
    GRANT ALL ON valtato.* TO 'valtato'@'%'; GRANT ALL ON valtato_customer.* TO 'valtato'@'%';"
  for f in db/*.sql; do
    sql valtato <"$f" || { echo "loading $f failed" >&2; sql -e 'DROP DATABASE valtato; DROP DATABASE valtato_customer;'; exit 1; }
  done
  echo "database valtato loaded"
fi
