#!/bin/bash
# Starts and stops the local services the tests and runs need:
#   dovecot (Debian's dovecot-pop3d/dovecot-imapd, config services/dovecot.conf):
#     POP3 127.0.0.1:10110, IMAP 127.0.0.1:10143, users from services/users,
#     alice@example.com's INBOX freshly seeded from services/seed/*.eml, bob@example.com empty;
#   stubs/Probe on 127.0.0.1:10080 (stand-in for the web site the login probe opens; use http_proxy=http://127.0.0.1:10080).
# Usage: services.sh start | stop      (run folder: $MACMBOX_SERVICES_DIR, default /tmp/macmbox-services)
set -e

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="$(dirname "$HERE")"
BASE="${MACMBOX_SERVICES_DIR:-/tmp/macmbox-services}"
POP3_PORT=10110
IMAP_PORT=10143
PROBE_PORT=10080
PROBE_DIR="$ROOT/stubs/Probe"
PROBE_OUT="$PROBE_DIR/bin/probe"

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
# True when the server on port $1 sends a greeting starting with $2 (dovecot's login process is up).
greets() (
    exec 3<>"/dev/tcp/127.0.0.1/$1" 2>/dev/null || exit 1
    read -r -t 2 line <&3 || true
    [[ "$line" == "$2"* ]]
)
# True when pid $1 runs the program named $2 (a pid file left from an earlier boot names someone else).
runs() { [ "$(ps -o comm= -p "$1" 2>/dev/null)" = "$2" ]; }

stop() {
    # dovecot: SIGTERM to the master, then wait until it and its children (by pid) are gone.
    local master="" pids="" i p alive
    if [ -f "$BASE/run/master.pid" ]; then
        master=$(cat "$BASE/run/master.pid")
        if runs "$master" dovecot; then
            pids="$master $(pgrep -P "$master" | tr '\n' ' ' || true)"
            kill "$master" 2>/dev/null || true
        fi
    fi
    if [ -f "$BASE/probe.pid" ]; then
        p=$(cat "$BASE/probe.pid")
        if runs "$p" dotnet; then
            kill "$p" 2>/dev/null || true
            pids="$pids $p"
        fi
        rm -f "$BASE/probe.pid"
    fi
    for i in $(seq 1 100); do
        alive=""
        for p in $pids; do kill -0 "$p" 2>/dev/null && alive=1; done
        [ -z "$alive" ] && return 0
        sleep 0.1
    done
    echo "services.sh: still running after stop (pids $pids)" >&2
    return 1
}

ports_free() {
    local p
    for p in $POP3_PORT $IMAP_PORT $PROBE_PORT; do
        if port_open $p; then echo "services.sh: port $p is in use" >&2; return 1; fi
    done
}

seed() {
    # Delivers seed/*.eml (in name order) into alice's Maildir. The file name starts with the
    # message's Date, and the mtime (the received date) is set to it, so dovecot gives the
    # messages UIDs (and POP3 numbers) in date order.
    local maildir="$BASE/mail/alice@example.com/Maildir" n=0 f stamp
    mkdir -p "$maildir/cur" "$maildir/new" "$maildir/tmp" "$BASE/mail/bob@example.com/Maildir/"{cur,new,tmp}
    for f in "$HERE"/seed/*.eml; do
        n=$((n + 1))
        stamp=$(date -u -d "$(sed -n 's/^Date: //p' "$f" | head -n 1)" +%s)
        cp "$f" "$maildir/new/$stamp.M${n}P1.seed"
        touch -d "@$stamp" "$maildir/new/$stamp.M${n}P1.seed"
    done
}

start() {
    command -v dovecot >/dev/null || { echo "services.sh: dovecot not installed (apt-get install dovecot-pop3d dovecot-imapd)" >&2; exit 1; }
    command -v dotnet >/dev/null || { echo "services.sh: dotnet not found" >&2; exit 1; }
    stop || true
    ports_free || { echo "services.sh: another program holds the port; not starting" >&2; exit 1; }

    # Fresh run folder.
    rm -rf "$BASE"
    mkdir -p "$BASE/mail"
    chmod 755 "$BASE" "$BASE/mail"

    # Who owns the mail: as root the system user "mail"; otherwise the invoking user runs everything.
    local mail_user mail_group login_user internal_user internal_group
    if [ "$(id -u)" = 0 ]; then
        mail_user=mail; mail_group=mail; login_user=dovenull; internal_user=dovecot; internal_group=dovecot
    else
        mail_user=$(id -un); mail_group=$(id -gn); login_user=$mail_user; internal_user=$mail_user; internal_group=$mail_group
    fi
    sed -e "s|@BASE@|$BASE|g" -e "s|@MAIL_USER@|$mail_user|g" -e "s|@MAIL_GROUP@|$mail_group|g" \
        -e "s|@LOGIN_USER@|$login_user|g" -e "s|@INTERNAL_USER@|$internal_user|g" \
        -e "s|@INTERNAL_GROUP@|$internal_group|g" \
        "$HERE/dovecot.conf" > "$BASE/dovecot.conf"
    cp "$HERE/users" "$BASE/users"
    seed
    chown -R "$mail_user:$mail_group" "$BASE/mail"

    dovecot -c "$BASE/dovecot.conf"

    # The probe: build when missing or older than its sources, then run it in the background.
    if [ ! -f "$PROBE_OUT/Probe.dll" ] || [ "$PROBE_DIR/Program.cs" -nt "$PROBE_OUT/Probe.dll" ] \
        || [ "$PROBE_DIR/Probe.csproj" -nt "$PROBE_OUT/Probe.dll" ]; then
        dotnet build "$PROBE_DIR/Probe.csproj" -c Release -o "$PROBE_OUT" -nologo -v q > "$BASE/probe-build.log" 2>&1 \
            || { cat "$BASE/probe-build.log" >&2; echo "services.sh: probe build failed" >&2; exit 1; }
    fi
    nohup dotnet "$PROBE_OUT/Probe.dll" $PROBE_PORT > "$BASE/probe.log" 2>&1 < /dev/null &
    echo $! > "$BASE/probe.pid"

    local i
    for i in $(seq 1 100); do
        if greets $POP3_PORT "+OK" && greets $IMAP_PORT "* OK" && port_open $PROBE_PORT; then
            echo "services started: POP3 127.0.0.1:$POP3_PORT, IMAP 127.0.0.1:$IMAP_PORT, probe 127.0.0.1:$PROBE_PORT (run folder $BASE)"
            return 0
        fi
        sleep 0.1
    done
    echo "services.sh: services did not come up; see $BASE/dovecot.log and $BASE/probe.log" >&2
    cat "$BASE/dovecot.log" "$BASE/probe.log" >&2 2>/dev/null || true
    stop || true
    exit 1
}

case "$1" in
    start) start ;;
    stop) stop && ports_free ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
