#!/usr/bin/env bash
# Builds and starts the example beside the SQL Server stand-in with its rows (stubs/start.sh).
set -e
cd "$(dirname "$0")/.."
. stubs/start.sh sql/AutoDebugger.sql example/Example.sql
dotnet build example -o example/bin/run -v q -nologo
mono example/bin/run/Example.exe
