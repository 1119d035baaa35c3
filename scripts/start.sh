#!/usr/bin/env bash
# Starts the site and prints its address: MariaDB up and loaded (scripts/db.sh), the SMTP catcher
# (scripts/smtp.sh), mono-fastcgi-server4 serving the web root 004_ValtaToPresentationLayer, and
# nginx in front of it on 127.0.0.1:$SITE_PORT (scripts/env.sh). Builds the site first. A site that
# an earlier run started is stopped first, so a second run leaves one site running.
set -euo pipefail
cd "$(dirname "$0")/.."
source scripts/env.sh
run="$PWD/.run"
root="$PWD/004_ValtaToPresentationLayer"
dotnet build "$root/ValtaTo.PresentationLayer.csproj" -nologo -v q
bash scripts/db.sh
bash scripts/smtp.sh
bash scripts/stop.sh site
mkdir -p "$run/nginx-temp"
rm -f "$run/fastcgi.sock"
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
echo "ValtaTo is at http://127.0.0.1:$SITE_PORT/"
