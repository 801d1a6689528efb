#!/usr/bin/env bash
# Builds everything and runs all tests with xunit's console runner under Mono, in a virtual
# display when there is none. Extra arguments go to the runner (for example -class NAME).
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/StampApp.Tests -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a -s "-screen 0 1280x1024x24")
log=$(mktemp)
# the boxes' beeps go to a silent sound device
export ALSA_CONFIG_PATH="$log.asound"
printf 'pcm.!default { type null }\n' > "$ALSA_CONFIG_PATH"
"${display[@]}" mono "$runner" tests/StampApp.Tests/bin/Debug/StampApp.Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
# the runner's summary as a plain line
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  awk '{ printf "%d passed, %d failed, %d skipped\n", $1 - $3 - $4, $2 + $3, $4 }'
rm -f "$log" "$log.asound"
exit "$status"
