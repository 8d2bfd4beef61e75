#!/usr/bin/env bash
# Starts the site on 127.0.0.1: the SQL Server stand-in, a mail server (aiosmtpd, Maildir),
# fastcgi-mono-server4 for the web root and nginx in front. Ctrl-C ends them all.
# Settings (environment): HTTP_PORT, FCGI_PORT, DB_PORT, SMTP_PORT (the last two must match
# the web root's Web.config), SITE_ROOT (default src/), RUN_DIR (database, mail, logs).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
HTTP_PORT="${HTTP_PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9000}"
DB_PORT="${DB_PORT:-14330}"
SMTP_PORT="${SMTP_PORT:-2525}"
SITE_ROOT="$(cd "${SITE_ROOT:-$here/src}" && pwd)"
RUN_DIR="${RUN_DIR:-$here/run}"
mkdir -p "$RUN_DIR/mail/cur" "$RUN_DIR/mail/new" "$RUN_DIR/mail/tmp" "$RUN_DIR/nginx"

if [ ! -f "$here/src/bin/OpenPhotoAlbum.dll" ] || [ ! -f "$here/stubs/SqlServer/bin/Debug/net48/SqlServer.exe" ]; then
    dotnet build "$here/OpenPhotoAlbum.sln"
fi

pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null' EXIT INT TERM

mono "$here/stubs/SqlServer/bin/Debug/net48/SqlServer.exe" "$DB_PORT" "$RUN_DIR/db.sqlite" \
    "$SITE_ROOT/App_Data/Schema.sql" >"$RUN_DIR/sqlserver.log" 2>&1 &
pids+=($!)
/usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$RUN_DIR/mail" \
    >"$RUN_DIR/smtp.log" 2>&1 &
pids+=($!)
MONO_IOMAP=all fastcgi-mono-server4 "/applications=/:$SITE_ROOT" "/socket=tcp:127.0.0.1:$FCGI_PORT" \
    >"$RUN_DIR/fastcgi.log" 2>&1 &
pids+=($!)
cat >"$RUN_DIR/nginx/nginx.conf" <<CONF
user root;
daemon off;
worker_processes 1;
pid $RUN_DIR/nginx/nginx.pid;
error_log $RUN_DIR/nginx/error.log;
events { worker_connections 64; }
http {
    access_log $RUN_DIR/nginx/access.log;
    client_body_temp_path $RUN_DIR/nginx/body;
    fastcgi_temp_path $RUN_DIR/nginx/fastcgi;
    proxy_temp_path $RUN_DIR/nginx/proxy;
    uwsgi_temp_path $RUN_DIR/nginx/uwsgi;
    scgi_temp_path $RUN_DIR/nginx/scgi;
    client_max_body_size 10m;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        root $SITE_ROOT;
        location / {
            index Default.aspx;
            fastcgi_index Default.aspx;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$RUN_DIR/nginx/nginx.conf" -p "$RUN_DIR/nginx" &
pids+=($!)
echo "OpenPhotoAlbum: http://127.0.0.1:$HTTP_PORT/Default.aspx (mail lands in $RUN_DIR/mail/new)"
wait
