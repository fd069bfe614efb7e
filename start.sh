#!/usr/bin/env bash
# Builds CRUDentity and serves it at http://127.0.0.1:8080/, with the SQL Server stand-in of stubs/ on 127.0.0.1:1433.
# Stays in the foreground; Ctrl+C or TERM stops all that it started.
set -e
cd "$(dirname "$0")"
site=$PWD/src/CRUDentity/CRUDentity
dotnet build "$site/CRUDentity.csproj" -nologo -v q
mkdir -p .run/tmp
mcs -out:.run/TdsServer.exe -r:Mono.Data.Sqlite -r:System.Data stubs/TdsServer.cs
trap 'exit' INT TERM
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
mono .run/TdsServer.exe "$site/App_Data/EntitySample.sql" 1433 &
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/.run/" -c "$PWD/nginx.conf" &
wait -n
