#!/usr/bin/env bash
# Builds the solution and runs its tests. Installs what the machine lacks first.
set -euo pipefail
cd "$(dirname "$0")"

need=()
for pkg in mono-complete mono-fastcgi-server4 nginx-light python3-aiosmtpd; do
    dpkg -s "$pkg" >/dev/null 2>&1 || need+=("$pkg")
done
if [ ${#need[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi

dotnet build OpenPhotoAlbum.sln
dotnet test OpenPhotoAlbum.sln --no-build
