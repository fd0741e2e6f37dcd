# Sourced by check.sh and start.sh: installs what Sequence needs, then starts its database and stand-ins.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=$ROOT/run
PGPORT=55432
ALISURL=http://127.0.0.1:58080/alis/
export MONO_IOMAP=all LANG=en_US.UTF-8 MQSTUB_ROOT=$RUN/mq
PIDS=()

install_packages() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v xvfb-run >/dev/null || need+=(xvfb xauth)
  command -v xdg-open >/dev/null || need+=(xdg-utils)
  [ -e /usr/lib/postgresql/15/bin/initdb ] || need+=(postgresql)
  dpkg -s odbc-postgresql >/dev/null 2>&1 || need+=(odbc-postgresql unixodbc)
  if [ ${#need[@]} -gt 0 ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}" || return 1
  fi
}

build() {
  dotnet build "$ROOT/Sequence.slnx" -v q -nologo || return 1
}

start_database() {
  local bin=/usr/lib/postgresql/15/bin fresh=
  if [ ! -f "$RUN/pg/PG_VERSION" ]; then
    fresh=1; mkdir -p "$RUN/pg"; chown postgres "$RUN/pg"
    LANG=C su postgres -c "$bin/initdb -D '$RUN/pg' -A trust -U postgres --no-locale -E UTF8" >/dev/null || return 1
  fi
  su postgres -c "$bin/pg_ctl -D '$RUN/pg' -o '-p $PGPORT -k /tmp -c listen_addresses=127.0.0.1' -l '$RUN/pg/pg.log' -w start" >/dev/null || return 1
  [ -z "$fresh" ] || { psql -h 127.0.0.1 -p $PGPORT -U postgres -q -c "create database sequence" &&
    psql -h 127.0.0.1 -p $PGPORT -U postgres -q -d sequence -f "$ROOT/005_Properties/src/Schema.sql"; }
}

start_alis() {
  rm -rf "$MQSTUB_ROOT"
  mono "$ROOT/stubs/AlisStub/bin/Debug/net48/AlisStub.exe" $ALISURL QM.SEQUENCE ALIS.REQUEST ALIS.RESPONSE > "$RUN/alis.log" 2>&1 &
  PIDS+=($!)
  for i in $(seq 50); do curl -s -o /dev/null "$ALISURL" && return 0; sleep 0.2; done
  return 1
}

# The run folder: the settings file where the code looks for it (C:\Zalvetra\Sequence\Sequence.ini under MONO_IOMAP)
make_run_folder() {
  mkdir -p "$RUN/C:/Zalvetra/Sequence" "$RUN/C:/Temp" "$RUN/Logs" "$RUN/Temp" "$RUN/Backup"
  cp "$ROOT/005_Properties/src/Sequence.ini" "$RUN/C:/Zalvetra/Sequence/Sequence.ini"
}

stop_services() {
  for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null; done
  [ -d "$RUN/pg" ] && su postgres -c "/usr/lib/postgresql/15/bin/pg_ctl -D '$RUN/pg' -m fast stop" >/dev/null 2>&1
  return 0
}

start_all() {
  install_packages && build && mkdir -p "$RUN" && make_run_folder && start_database && start_alis
}
