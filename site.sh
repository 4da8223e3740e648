#!/usr/bin/env bash
# Starts or stops the site on loopback: fastcgi-mono-server4 behind nginx.
#   ./site.sh start [port] [site root]   (defaults: 8080, src/; the database is made when missing)
#   ./site.sh stop [port]
set -eu
port=${2:-8080}
root=$(cd "${3:-$(dirname "$0")/src}" && pwd)
run=/tmp/mvc3demo-$port
case "${1:-}" in
start)
  mkdir -p "$run"
  [ -f "$root/App_Data/Demo.db" ] || sqlite3 "$root/App_Data/Demo.db" < "$root/App_Data/Schema.sql"
  cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root;
    location / {
      include /etc/nginx/fastcgi.conf;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$((port + 1000));
    }
  }
}
CONF
  nohup fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$((port + 1000)) > "$run/fastcgi.log" 2>&1 &
  echo $! > "$run/fastcgi.pid"
  nginx -c "$run/nginx.conf"
  echo "http://127.0.0.1:$port/"
  ;;
stop)
  nginx -c "$run/nginx.conf" -s stop || true
  kill "$(cat "$run/fastcgi.pid")" || true
  ;;
*)
  echo "usage: $0 start|stop [port] [site root]" >&2; exit 2
  ;;
esac
