#!/usr/bin/env bash
# Builds the whole solution, starts the feed server stand-in and runs every test under Mono
# through it. Exits non-zero when the build or a test fails.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${FEED_PORT:-8790}"

dotnet build BingPaper.sln

mono stubs/FeedServer/bin/Debug/net48/FeedServer.exe "$PORT" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
for i in $(seq 1 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break
  sleep 0.2
done

export http_proxy="http://127.0.0.1:$PORT" MONO_IOMAP=all
dotnet test BingPaper.sln --no-build
