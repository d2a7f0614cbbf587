#!/usr/bin/env bash
# Starts SideTranslate here on Linux with its stand-ins: Xvfb (when no DISPLAY is set), trayer as
# the notification area, the Google stand-in on 127.0.0.1, the Windows stand-in libraries, and
# settings.json pointed at the Google stand-in. Arguments (such as --silent) go to the program.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
port=${GOOGLE_STANDIN_PORT:-8765}
trap 'kill $(jobs -p) 2>/dev/null || true' EXIT

bash "$root/stubs/win32/build.sh"
dotnet build "$root/src" -nologo -v quiet -clp:ErrorsOnly
if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:99
    Xvfb :99 -screen 0 1280x800x24 &
    sleep 1
fi
trayer --edge top --align right --widthtype pixel --width 200 --height 32 &
python3 "$root/stubs/google/server.py" --port "$port" &

# The program reads its settings from Mono's application-data folder, ~/.config unless XDG_CONFIG_HOME says otherwise.
settings="${XDG_CONFIG_HOME:-$HOME/.config}/SideTranslate/settings.json"
python3 - "$settings" "http://127.0.0.1:$port" <<'PY'
import json, os, sys
path, url = sys.argv[1], sys.argv[2]
settings = json.load(open(path, encoding="utf-8-sig")) if os.path.exists(path) else {}
settings["ServiceBaseUrl"] = url
os.makedirs(os.path.dirname(path), exist_ok=True)
json.dump(settings, open(path, "w"), indent=2)
PY

LD_LIBRARY_PATH="$root/stubs/win32/lib" MONO_IOMAP=all mono "$root/src/bin/Debug/net48/SideTranslate.exe" "$@"
