#!/bin/sh
# Plain stand-in for an external remote-access client (PuTTY, VNC viewer, ...): it connects nowhere and only
# writes the arguments it was started with, one a line, to $REMOTE_CLIENT_LOG (default: remote-client.log beside it).
log="${REMOTE_CLIENT_LOG:-$(dirname "$0")/remote-client.log}"
printf '%s\n' "$@" > "$log.tmp" && mv -f "$log.tmp" "$log"
