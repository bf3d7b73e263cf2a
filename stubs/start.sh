# Sourced by test.sh and example/run.sh: builds and starts the SQL Server stand-in on port 1433 with
# the .sql files given, and Xvfb when DISPLAY is unset; both stop when the caller exits.
export MONO_IOMAP=all
dotnet build stubs/SqlServer -o stubs/SqlServer/bin/run -v q -nologo
db=$(mktemp -d)
mono stubs/SqlServer/bin/run/SqlServer.exe "$db" 1433 "$@" & server=$!
if [ -z "$DISPLAY" ]; then
  Xvfb :99 -screen 0 1024x768x24 -nolisten tcp & xvfb=$!
  export DISPLAY=:99
fi
trap 'kill $server $xvfb 2>/dev/null; rm -rf "$db"' EXIT
until (echo > /dev/tcp/127.0.0.1/1433) 2>/dev/null; do kill -0 $server; sleep 0.5; done
