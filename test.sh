#!/usr/bin/env bash
# Builds everything, starts the game web server's stand-in, and runs the tests with the game's
# requests pointed at it through http_proxy (set for the test process only, not for restores).
set -euo pipefail
cd "$(dirname "$0")"
port=${SERVER_PORT:-5080}
dotnet build stubs/Server/Server.csproj -nologo -v q
dotnet build tests/Tests.csproj -nologo -v q
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" > "${TMPDIR:-/tmp}/game-server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
out="${TMPDIR:-/tmp}/game-tests.log"
status=0
http_proxy=http://127.0.0.1:$port no_proxy= NO_PROXY= dotnet test tests/Tests.csproj --no-build 2>&1 | tee "$out" || status=$?
grep -oE 'Failed: +[0-9]+, Passed: +[0-9]+' "$out" | tail -1 | sed -E 's/Failed: +([0-9]+), Passed: +([0-9]+)/\2 passed, \1 failed/'
exit $status
