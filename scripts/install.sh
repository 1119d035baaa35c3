#!/usr/bin/env bash
# Installs what a new Debian machine lacks, then restores the NuGet packages.
set -euo pipefail
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete mariadb-server nginx mono-fastcgi-server4 python3-aiosmtpd
dotnet restore ValtaTo.slnx
