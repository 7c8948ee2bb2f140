#!/bin/sh
# Starts the program with what it needs from stubs/: builds the solution, then runs the programmer
# simulator (in the background, on 127.0.0.1:1234) and the example (in the foreground) inside one
# network namespace that has only loopback, so nothing reaches a real address.
#   ./run.sh [PREFERENCES_FILE]               default: preferences.txt here
#   SIMULATOR_ARGS="--battery 10" ./run.sh    more arguments for the simulator
# While it runs, `echo "outlet none" > /tmp/esu-simulator.in` hands a line to the simulator, whose
# output (a line per request) goes to /tmp/esu-simulator.log.
set -e
PREFERENCES="$(realpath -m "${1:-$(dirname "$0")/preferences.txt}")"
cd "$(dirname "$0")"
dotnet build EsuControl.sln --nologo -v q >&2
SIMULATOR_INPUT=/tmp/esu-simulator.in
SIMULATOR_LOG=/tmp/esu-simulator.log
rm -f "$SIMULATOR_INPUT"
mkfifo "$SIMULATOR_INPUT"
STATUS=0
unshare -n sh -c 'ip link set lo up && {
    dotnet stubs/ProgrammerSimulator/bin/Debug/net10.0/ProgrammerSimulator.dll --port 1234 $SIMULATOR_ARGS <"$2" >"$3" 2>&1 &
    SIMULATOR=$!
    trap "kill $SIMULATOR 2>/dev/null; wait $SIMULATOR 2>/dev/null" EXIT
    trap "exit 130" INT TERM
    # Held open so that the simulator never reads the end of its input.
    exec 3>"$2"
    grep -q "^programmer.ip.address=" "$1" 2>/dev/null || echo "programmer.ip.address=127.0.0.1" >>"$1"
    dotnet example/bin/Debug/net10.0/Example.dll "$1"
}' sh "$PREFERENCES" "$SIMULATOR_INPUT" "$SIMULATOR_LOG" || STATUS=$?
rm -f "$SIMULATOR_INPUT"
exit $STATUS
