#!/usr/bin/env bash
# Starts the audio server and game stand-ins, then the program pointed at that server.
# While it runs, each line typed here sets the game stand-in's markers, e.g.
#   123,145,167 110,120,130 215,0,0
# "./start.sh classic" runs the program from run/_classic_/Interface/AddOns/Tool/ beside a
# classic game stand-in. KEY, RECORDINGS and PORT set the server's key, folder and port.
set -e
cd "$(dirname "$0")"
KEY=${KEY:-test-key}
RECORDINGS=${RECORDINGS:-stubs/recordings}
PORT=${PORT:-8765}
make -s -C stubs
dotnet build src -nologo -v q
exe_dir=src/bin/Debug/net48
if [ "$1" = classic ]; then
    exe_dir=run/_classic_/Interface/AddOns/Tool
    mkdir -p $exe_dir && cp -r src/bin/Debug/net48/. $exe_dir
fi
python3 stubs/audioserver.py "$RECORDINGS" "$KEY" "$PORT" &
stubs/gamewindow $1 <&0 &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
sleep 1
LOADED_AUDIO_URL="http://127.0.0.1:$PORT/serve_audio.php?file=" MONO_IOMAP=all mono $exe_dir/Loaded.exe
