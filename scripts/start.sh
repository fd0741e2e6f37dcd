#!/bin/bash
# Starts Sequence with what it needs: PostgreSQL with the schema, the ALIS stand-in (SOAP and MQ), the run folder
# with the settings file; Mono on $DISPLAY, or under Xvfb when there is none. Arguments go to Sequence.exe.
. "$(dirname "$0")/services.sh"
trap stop_services EXIT
[ -f "$RUN/C:/Zalvetra/Sequence/Sequence.ini" ] && KEEP_INI=$(cat "$RUN/C:/Zalvetra/Sequence/Sequence.ini")
start_all || { echo "setup failed"; exit 1; }
[ -n "$KEEP_INI" ] && echo "$KEEP_INI" > "$RUN/C:/Zalvetra/Sequence/Sequence.ini"
cd "$RUN" || exit 1
EXE=$ROOT/src/Sequence/bin/Debug/net48/Sequence.exe
if [ -n "$DISPLAY" ]; then mono "$EXE" "$@"; else xvfb-run -a -s "-screen 0 1280x1024x24" mono "$EXE" "$@"; fi
