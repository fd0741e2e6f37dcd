#!/bin/bash
# Builds Sequence and runs all its tests: installs what it needs, starts PostgreSQL and the stand-ins, runs under Xvfb.
. "$(dirname "$0")/services.sh"
trap stop_services EXIT
rm -rf "$PGDIR" "$RUN/wiki" "$RUN/Logs" "$RUN/Temp" "$RUN/Backup" "$RUN/C:" # the tests start from an empty database and wiki
start_all || { echo "setup failed"; exit 1; }
export SEQUENCE_RUN=$RUN
# View Logs and History open pages through xdg-open, which hands them to $BROWSER: here a recorder
printf '#!/bin/sh\necho "$@" >> "%s/browser.log"\n' "$RUN" > "$RUN/browser.sh"; chmod +x "$RUN/browser.sh"
export BROWSER=$RUN/browser.sh
rm -rf "$ROOT/tests/Sequence.Tests/TestResults"
xvfb-run -a dotnet test "$ROOT/tests/Sequence.Tests/Sequence.Tests.csproj" --no-build --logger "trx;LogFileName=results.trx" "$@"
rc=$?
trx=$ROOT/tests/Sequence.Tests/TestResults/results.trx
if [ -f "$trx" ]; then
  passed=$(grep -o 'passed="[0-9]*"' "$trx" | head -1 | tr -dc 0-9)
  failed=$(grep -o 'failed="[0-9]*"' "$trx" | head -1 | tr -dc 0-9)
  echo "${passed:-0} passed, ${failed:-0} failed"
fi
exit $rc
