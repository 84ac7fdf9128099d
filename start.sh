#!/bin/sh
# Serves the built site: fastcgi-mono-server4 behind nginx, until stopped (Ctrl+C).
# Usage: ./start.sh [site folder, default src/Tickets_New] [port, default 8080]; FastCGI listens on port + 1.
here=$(cd "$(dirname "$0")" && pwd)
site=$(cd "${1:-$here/src/Tickets_New}" && pwd) || exit 1
port=${2:-8080}
run=$(mktemp -d)
sed -e "s|RUN_DIR|$run|g" -e "s|SITE_DIR|$site|g" -e "s|FASTCGI_PORT|$((port + 1))|g" -e "s|PORT|$port|g" \
    "$here/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$((port + 1)) &
mono=$!
nginx -c "$run/nginx.conf" &
web=$!
trap 'kill $mono $web 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
echo "Tickets_New on http://localhost:$port/"
wait
