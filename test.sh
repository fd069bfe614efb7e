#!/usr/bin/env bash
# Starts the site with start.sh, runs the tests against it, stops the site and exits with the tests' status.
cd "$(dirname "$0")"
./start.sh &
site=$!
for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8080/crud.aspx && break
    sleep 1
done
dotnet test tests
status=$?
kill $site
wait $site
exit $status
