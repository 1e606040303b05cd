#!/bin/sh
# Runs a command of the program (from the program's folder, out/) with its measurement modules
# simulated: starts modsim, which links the module ports (COM2..COM6, I2C3) into the current
# folder, preloads the serial-line shim, and stops modsim (by its process id) when the command ends.
# The remote command port (the program's COM9, the PC end of its USB serial function) is a pair of
# pseudo-terminals that socat joins: COM9 for the program, COM9.remote for a terminal program or a
# script (115200 8N1; a command line ends with a line feed).
# With --fieldbus PORT first (COM5 or COM6), the fieldbus communication module (fieldbus.c)
# stands on that external port instead of the pressure module.
# Example: cd out && MONO_IOMAP=all ../stubs/modules/run.sh mono VALBERA.exe
here=$(pwd)
fieldbus=
if [ "$1" = "--fieldbus" ]; then
    fieldbus=$2
    shift 2
fi
MODSIM_FIELDBUS="$fieldbus" "$here/modsim" "$here" &
sim=$!
socat pty,link="$here/COM9",raw,echo=0 pty,link="$here/COM9.remote",raw,echo=0 &
remote=$!
sleep 0.3
LD_PRELOAD="$here/libptyline.so${LD_PRELOAD:+:$LD_PRELOAD}" "$@"
status=$?
kill -TERM "$sim" "$remote" 2>/dev/null
wait "$sim" "$remote" 2>/dev/null
exit $status
