#!/bin/bash
# Starts what runs and tests need, each only where it is not already running: MariaDB on 127.0.0.1:3306 with the
# database demodis (schema src/Models/demodis.sql, user demodis) and the SMTP server on 127.0.0.1:2525, which
# prints every mail it receives to data/smtp.log. The process ids of what it starts go under data/.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p data
if ! mariadb-admin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  /usr/sbin/mariadbd --user=mysql --bind-address=127.0.0.1 --port=3306 >data/mariadb.log 2>&1 &
  echo $! >data/mariadb.pid
  until mariadb-admin ping >/dev/null 2>&1; do sleep 1; done
fi
if ! mariadb -e "USE demodis" 2>/dev/null; then
  mariadb -e "CREATE DATABASE demodis; CREATE USER IF NOT EXISTS 'demodis'@'%' IDENTIFIED BY 'demodis'; GRANT ALL ON demodis.* TO 'demodis'@'%';"
  mariadb demodis <src/Models/demodis.sql
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; then
  python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 >data/smtp.log 2>&1 &
  echo $! >data/smtp.pid
  until (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; do sleep 1; done
fi
