#!/usr/bin/env bash
# Stand-in for the game's update and news server: builds the stand-in game (stubs/game), zips it as
# game.zip beside copies of news.txt and version.txt in a folder it makes, and serves that folder on
# 127.0.0.1. Change version.txt and start it again to make the launcher update again.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd) port=${1:-8765} out=$(mktemp -d)
dotnet build "$here/../game/Game.csproj" -o "$out/game" >/dev/null
(cd "$out/game" && python3 -m zipfile -c ../game.zip "New Telrinor.exe" "New Telrinor.exe.config")
cp "$here/news.txt" "$here/version.txt" "$out/"
echo "TELRINOR_SERVER=http://127.0.0.1:$port/"
cd "$out" && exec python3 -m http.server --bind 127.0.0.1 "$port"
