#!/usr/bin/env bash
# Stops what scripts/start.sh started, each by the pid file it left in .run/: nginx and
# mono-fastcgi-server4, then the SMTP catcher and MariaDB. `bash scripts/stop.sh site` stops only
# the first two.
set -uo pipefail
cd "$(dirname "$0")/.."
stop() {
    local file=".run/$1" pid
    [ -f "$file" ] || return 0
    pid=$(cat "$file")
    if kill "$pid" 2>/dev/null; then
        for _ in $(seq 300); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
        kill -9 "$pid" 2>/dev/null
    fi
    rm -f "$file"
}
stop nginx.pid
stop fastcgi.pid
rm -f .run/fastcgi.sock
[ "${1:-}" = site ] && exit 0
stop smtp.pid
stop mariadb.pid
exit 0
