#!/usr/bin/env bash
# Starts BralaZo under Mono: builds it when it has not been built, makes the user's data folder
# from the shipped defaults on first start, and gives it a virtual display when none is set.
set -euo pipefail
cd "$(dirname "$0")"
bin=BralaZo/bin/Release/net48
[ -f "$bin/BralaZo.exe" ] || dotnet build BralaZo.sln -c Release
export localappdata="${localappdata:-${XDG_DATA_HOME:-$HOME/.local/share}}"
data="$localappdata/Valdevel/BralaZo"
[ -d "$data" ] || { mkdir -p "$data"; cp -r "$bin/ProgramData/." "$data/"; }
# Backslash paths in the settings, and Mono's SerialPort on the serial meter stand-in's pty.
export MONO_IOMAP=all
run=(env LD_PRELOAD="$PWD/stubs/native/bin/libptyserial.so" mono "$bin/BralaZo.exe" "$@")
if [ -n "${DISPLAY:-}" ]; then
    exec "${run[@]}"
fi
exec xvfb-run -a -s "-screen 0 1280x1024x24" "${run[@]}"
