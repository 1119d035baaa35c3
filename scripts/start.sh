#!/usr/bin/env bash
# Starts the site and prints its address: MariaDB up and loaded (scripts/db.sh), the SMTP catcher
# (scripts/smtp.sh), mono-fastcgi-server4 serving the web root ValtaTo.PresentationLayer, and
# nginx in front of it on 127.0.0.1:$SITE_PORT (scripts/env.sh). Builds the site first. When the
# site is already running it is left as it is (ASP.NET loads a new build or Web.config by itself),
# so a second run starts no second server; scripts/stop.sh stops them.
set -euo pipefail
cd "$(dirname "$0")/.."
source scripts/env.sh
run="$PWD/.run"
root="$PWD/ValtaTo.PresentationLayer"
mkdir -p "$run/nginx-temp"
# One start at a time (the tests may start the site from several places at once).
for _ in $(seq 600); do mkdir "$run/start.lock" 2>/dev/null && break; sleep 0.5; done
trap 'rmdir "$run/start.lock" 2>/dev/null' EXIT
build=$(dotnet build "$root/ValtaTo.PresentationLayer.csproj" -nologo -v q 2>&1) || { echo "$build" >&2; exit 1; }
bash scripts/db.sh
bash scripts/smtp.sh
# The folders uploads go to: ListenerBL moves each file into <LoadFileProcessPath>/Unprocessed.
mariadb --no-defaults --protocol=socket -S "$run/mariadb.sock" -uroot -N \
    -e "SELECT CONCAT(LoadFileProcessPath, '/Unprocessed') FROM valtato_customer.ListenerProgram" | xargs -r mkdir -p
running() { [ -f "$run/$1" ] && kill -0 "$(cat "$run/$1")" 2>/dev/null; }
if ! running nginx.pid || ! running fastcgi.pid; then
    bash scripts/stop.sh site
    setsid fastcgi-mono-server4 --applications="/:$root" --socket="unix:$run/fastcgi.sock" \
        --logfile="$run/fastcgi.log" </dev/null >"$run/fastcgi.out" 2>&1 &
    echo $! >"$run/fastcgi.pid"
    sed -e "s|@RUN@|$run|g" -e "s|@ROOT@|$root|g" -e "s|@SITE_PORT@|$SITE_PORT|g" scripts/nginx.conf >"$run/nginx.conf"
    nginx -c "$run/nginx.conf" -p "$run"
    for _ in $(seq 100); do
        [ -S "$run/fastcgi.sock" ] && break
        sleep 0.2
    done
    [ -S "$run/fastcgi.sock" ] || { echo "mono-fastcgi-server4 did not start, see $run/fastcgi.out" >&2; exit 1; }
fi
echo "ValtaTo is at http://127.0.0.1:$SITE_PORT/"
