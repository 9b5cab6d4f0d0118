# Sourced by test.sh and play.sh: builds and starts the game web server's stand-in on $port in the
# background, stops it when the calling script ends, and waits until it listens.
dotnet build stubs/Server/Server.csproj -nologo -v q > /dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" > "${TMPDIR:-/tmp}/game-server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
