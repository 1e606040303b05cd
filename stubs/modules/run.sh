#!/bin/sh
# Runs a command of the program (from the program's folder, out/) with its measurement modules
# simulated: starts modsim, which links the module ports (COM2..COM6, I2C3) into the current
# folder, preloads the serial-line shim, and stops modsim (by its process id) when the command ends.
# Example: cd out && MONO_IOMAP=all ../stubs/modules/run.sh mono VALBERA.exe
here=$(pwd)
"$here/modsim" "$here" &
sim=$!
sleep 0.3
LD_PRELOAD="$here/libptyline.so${LD_PRELOAD:+:$LD_PRELOAD}" "$@"
status=$?
kill -TERM "$sim" 2>/dev/null
wait "$sim" 2>/dev/null
exit $status
