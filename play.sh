#!/usr/bin/env bash
# Starts the game web server's stand-in, then the game (the example) reading commands from standard input.
set -euo pipefail
cd "$(dirname "$0")"
port=${SERVER_PORT:-5080}
dotnet build stubs/Server/Server.csproj -nologo -v q > /dev/null
dotnet build example/Example.csproj -nologo -v q > /dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" > "${TMPDIR:-/tmp}/game-server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
http_proxy=http://127.0.0.1:$port no_proxy= NO_PROXY= dotnet example/bin/Debug/net10.0/Example.dll
