#!/usr/bin/env bash
# Builds and runs all the tests. MariaDB (for the stored procedure tests) is installed from Debian's
# packages where it is missing, started on 127.0.0.1 with a throwaway data folder, and stopped at
# the end; the tests find it through SELDAVEL_MYSQL.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mariadbd >/dev/null; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends mariadb-server
fi
data=$(mktemp -d)
port=${SELDAVEL_MYSQL_PORT:-33061}
trap 'mariadb-admin --socket="$data/sock" shutdown 2>/dev/null || true; rm -rf "$data"' EXIT
mariadb-install-db --user=root --datadir="$data/db" --skip-test-db >/dev/null
mariadbd --user=root --datadir="$data/db" --socket="$data/sock" --pid-file="$data/pid" \
  --bind-address=127.0.0.1 --port="$port" --skip-name-resolve >"$data/log" 2>&1 &
for _ in $(seq 60); do mariadb-admin --socket="$data/sock" ping >/dev/null 2>&1 && break; sleep 1; done
mariadb --socket="$data/sock" -e "create database seldavel; create user seldavel@'127.0.0.1' identified by 'seldavel'; grant all on seldavel.* to seldavel@'127.0.0.1';"
export SELDAVEL_MYSQL="Server=127.0.0.1;Port=$port;User ID=seldavel;Password=seldavel;Database=seldavel"
dotnet test SeldaVel.slnx
