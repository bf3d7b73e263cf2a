#!/usr/bin/env bash
# Builds Renrivan and runs every test under Mono, beside the SQL Server stand-in with the
# AutoDebugger schema and an X display (stubs/start.sh).
set -e
cd "$(dirname "$0")"
. stubs/start.sh sql/AutoDebugger.sql tests/TestSettings.sql
dotnet test tests "$@"
