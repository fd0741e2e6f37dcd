# Sourced by check.sh and start.sh: installs what Sequence needs, then starts its database and stand-ins.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=$ROOT/run
PGPORT=55432
ALISURL=http://127.0.0.1:58080/alis/
WIKIPORT=58081 WIKIPASS=SequenceWiki2026
export MONO_IOMAP=all LANG=en_US.UTF-8 MQSTUB_ROOT=$RUN/mq
PIDS=()
# PostgreSQL runs as the user postgres, who may not reach the checkout: its data lives under /var/tmp
PGDIR=/var/tmp/sequence-pg-$(echo "$ROOT" | md5sum | cut -c1-8)

install_packages() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v xvfb-run >/dev/null || need+=(xvfb xauth)
  command -v xdg-open >/dev/null || need+=(xdg-utils)
  command -v curl >/dev/null || need+=(curl)
  [ -e /usr/lib/postgresql/15/bin/initdb ] || need+=(postgresql)
  dpkg -s odbc-postgresql >/dev/null 2>&1 || need+=(odbc-postgresql unixodbc)
  if [ ${#need[@]} -gt 0 ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}" || return 1
  fi
  [ -f /usr/share/mediawiki/api.php ] && dpkg -s php-sqlite3 >/dev/null 2>&1 || {
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends php8.2-cgi mini-httpd mediawiki php-sqlite3 php-cli; } || return 1
}

build() {
  dotnet build "$ROOT/Sequence.slnx" -v q -nologo || return 1
}

start_database() {
  local bin=/usr/lib/postgresql/15/bin fresh=
  if [ ! -f "$PGDIR/PG_VERSION" ]; then
    fresh=1; rm -rf "$PGDIR"; mkdir -p "$PGDIR"; chown postgres "$PGDIR"; chmod 700 "$PGDIR"
    LANG=C su postgres -c "$bin/initdb -D '$PGDIR' -A trust -U postgres --no-locale -E UTF8" >/dev/null || return 1
  fi
  su postgres -c "$bin/pg_ctl -D '$PGDIR' -o '-p $PGPORT -k /tmp -c listen_addresses=127.0.0.1' -l '$PGDIR/pg.log' -w start" >/dev/null || return 1
  [ -z "$fresh" ] || { LC_ALL=C psql -h 127.0.0.1 -p $PGPORT -U postgres -q -c "create database sequence" &&
    LC_ALL=C psql -h 127.0.0.1 -p $PGPORT -U postgres -q -d sequence -f "$ROOT/src/Sequence/Schema.sql"; }
}

start_alis() {
  rm -rf "$MQSTUB_ROOT"
  mono "$ROOT/stubs/AlisStub/bin/Debug/net48/AlisStub.exe" $ALISURL QM.SEQUENCE ALIS.REQUEST ALIS.RESPONSE > "$RUN/alis.log" 2>&1 &
  PIDS+=($!)
  for i in $(seq 50); do kill -0 $! && curl -s -o /dev/null "$ALISURL" && return 0; sleep 0.2; done
  return 1
}

# MediaWiki (Debian's package) on a loopback port: SQLite, anonymous editing off, the account of the settings file
start_wiki() {
  local dir=$RUN/wiki
  if [ ! -f "$dir/conf/LocalSettings.php" ]; then
    rm -rf "$dir"; mkdir -p "$dir/data" "$dir/conf"
    php /usr/share/mediawiki/maintenance/install.php --dbtype sqlite --dbpath "$dir/data" --dbname wiki --confpath "$dir/conf" \
      --server http://127.0.0.1:$WIKIPORT --scriptpath "" --lang en --pass $WIKIPASS "Wiki" Admin > "$dir/install.log" 2>&1 || return 1
    echo "\$wgGroupPermissions['*']['edit'] = false;" >> "$dir/conf/LocalSettings.php"
  fi
  MW_CONFIG_FILE=$dir/conf/LocalSettings.php php -S 127.0.0.1:$WIKIPORT -t /usr/share/mediawiki > "$RUN/wiki.log" 2>&1 &
  PIDS+=($!)
  for i in $(seq 50); do kill -0 $! && curl -sf -o /dev/null "http://127.0.0.1:$WIKIPORT/api.php" && return 0; sleep 0.2; done
  return 1
}

# The run folder: the settings file where the code looks for it (C:\Zalvetra\Sequence\Sequence.ini under MONO_IOMAP)
make_run_folder() {
  mkdir -p "$RUN/C:/Zalvetra/Sequence" "$RUN/C:/Temp" "$RUN/Logs" "$RUN/Temp" "$RUN/Backup"
  cp "$ROOT/src/Sequence/Sequence.ini" "$RUN/C:/Zalvetra/Sequence/Sequence.ini"
  sed -i "s|^LogFolder=.*|LogFolder=$RUN/Logs/|" "$RUN/C:/Zalvetra/Sequence/Sequence.ini" # the run log's In/Out links hold this folder
  cp "$ROOT/src/Sequence/bin/Debug/net48/DotNetWikiBot.dll" "$RUN/" # CWikiSourceControl loads it from the working folder
}

stop_services() {
  for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null; done
  [ -d "$PGDIR" ] && su postgres -c "/usr/lib/postgresql/15/bin/pg_ctl -D '$PGDIR' -m fast stop" >/dev/null 2>&1
  return 0
}

start_all() {
  install_packages && build && mkdir -p "$RUN" && make_run_folder && start_database && start_alis && start_wiki
}
