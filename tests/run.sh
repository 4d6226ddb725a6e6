#!/bin/bash
# End-to-end test, one test a job: the built program under Mono on this X display (xvfb-run),
# with the stand-ins in stubs/, whose device prints each call it gets.
cd "$(dirname "$0")/.." || exit 2
export LD_LIBRARY_PATH=stubs MONO_XSYNC=1 MONO_TRACE_LISTENER=Console.Out
out=$(mktemp)
passed=0 failed=0

start() { mono src/bin/Debug/net48/DEMOAP2.exe "$@" > "$out" 2>&1 & pid=$!; }
log() { sed 's/0x[0-9a-f]*/WND/' "$out"; }
# waits up to 10 s for the lines to stand in the output
printed() { for _ in $(seq 100); do [[ $(log) == *"$1"* ]] && return 0; sleep 0.1; done; return 1; }
# waits up to 10 s for the program to end, and fails unless it ends cleanly
ended() { for _ in $(seq 100); do kill -0 $pid 2> /dev/null || { wait $pid; return; }; sleep 0.1; done; return 1; }
check() {
  if "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; log; fi
}

starts() {
  printed "API InitalizeDeviceAndSource(0, 3, 16) = 0
API SetDisplayPosition(0, WND, 0, 0, 400, 300) = 0
API StartPlay(0) = 0
API SetVolumeValue(0, 70) = 0
API SetDisplayPosition(0, WND, 0, 0, 400, 300) = 0" || return 1
  window=$(xwininfo -tree -id "$(grep -om1 '0x[0-9a-f]*' "$out")" | awk '/Parent window id/ { print $4 }')
  xwininfo -id "$window" | grep -q -- '-geometry 400x300+20+30$'
}

# Numpad- without Ctrl is not hooked and changes nothing
hotkeys() {
  xdotool keydown KP_Subtract sleep 0.1 keyup KP_Subtract \
    keydown ctrl KP_Subtract sleep 0.1 keyup KP_Subtract ctrl \
    keydown ctrl KP_Add sleep 0.1 keyup KP_Add ctrl
  printed "400, 300) = 0
[Up] Subtract, Control
API SetVolumeValue(0, 0) = 0
[Up] Add, Control
API SetVolumeValue(0, 70) = 0"
}

resizes() {
  xdotool windowsize "$window" 500 400
  printed "API SetDisplayPosition(0, WND, 0, 0, 500, 400) = 0"
}

closes() {
  /usr/bin/python3 - "$window" <<'PY'
import sys
from Xlib import X, display, protocol
d = display.Display()
atom = d.intern_atom
window = d.create_resource_object('window', int(sys.argv[1], 16))
message = [atom('WM_DELETE_WINDOW'), X.CurrentTime, 0, 0, 0]
window.send_event(protocol.event.ClientMessage(window=window, client_type=atom('WM_PROTOCOLS'), data=(32, message)))
d.flush()
PY
  printed "API UninitalizeDevice(0) = 0" && ended
}

refused() {
  printed "API InitalizeDeviceAndSource(0, 5, 16) = -1" && ended && [[ $(log) != *StartPlay* ]]
}

start 400 300 20 30 70 16 3 0
check "shows the window and starts the device" starts
check "mutes and restores the volume on Ctrl+Numpad- and Ctrl+Numpad+" hotkeys
check "gives the device the new rectangle on a resize" resizes
check "releases the device and ends on close" closes
kill $pid 2> /dev/null
start 400 300 20 30 70 16 5 0
check "ends when the device refuses the input source" refused
kill $pid 2> /dev/null
echo "$passed passed, $failed failed"
((failed == 0))
