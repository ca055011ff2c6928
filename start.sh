#!/usr/bin/env bash
# Starts the portal on 127.0.0.1 and stops all of it together (Ctrl-C or SIGTERM):
# the SQL Server stand-in, the mail sink, Mono's FastCGI server with a copy of web/, and nginx.
# Usage: ./start.sh [DATA_DIR]   (default data/; holds the database, the received mail in mail/ and the site)
# Ports: HTTP_PORT (8080), SQL_PORT (14330), SMTP_PORT (2525), FCGI_PORT (9000).
set -euo pipefail
cd "$(dirname "$0")"
DATA=$(realpath -m "${1:-data}")
HTTP_PORT=${HTTP_PORT:-8080} SQL_PORT=${SQL_PORT:-14330} SMTP_PORT=${SMTP_PORT:-2525} FCGI_PORT=${FCGI_PORT:-9000}
SQLSERVER=stubs/SqlServer/bin/Debug/net48/SqlServer.exe
[ -f web/bin/cylaria.Control.dll ] && [ -f $SQLSERVER ] || dotnet build cylaria.sln
mkdir -p "$DATA/site" "$DATA/nginx-tmp"
cp -ru web/. "$DATA/site/"
sed "s/127.0.0.1,14330/127.0.0.1,$SQL_PORT/; s/\"2525\"/\"$SMTP_PORT\"/" web/web.config > "$DATA/site/web.config"
sed "s#@DATA@#$DATA#g; s/@HTTP_PORT@/$HTTP_PORT/; s/@FCGI_PORT@/$FCGI_PORT/" nginx.conf > "$DATA/nginx.conf"
trap 'trap - EXIT TERM INT; kill $(jobs -p) 2>/dev/null; wait' EXIT TERM INT
mono $SQLSERVER "$SQL_PORT" "$DATA/portal.db" > "$DATA/sqlserver.log" 2>&1 &
/usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$DATA/mail" > "$DATA/mail.log" 2>&1 &
fastcgi-mono-server4 /applications=/:"$DATA/site" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$DATA/fastcgi.log" 2>&1 &
nginx -c "$DATA/nginx.conf" -g 'daemon off;' &
echo "Portal at http://127.0.0.1:$HTTP_PORT/ (first visit: http://127.0.0.1:$HTTP_PORT/setup.aspx)"
wait
