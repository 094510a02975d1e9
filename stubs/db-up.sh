#!/usr/bin/env bash
# Sets up the database that DSN_WMS and DSN_CHAT name, in place of SQL Server: installs MariaDB
# where it is missing, starts it, makes a fresh database syvora with its user and loads
# SyvoRa/db/SyvoRa.sql.
set -euo pipefail
cd "$(dirname "$0")/.."
if [ ! -x /usr/sbin/mariadbd ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb <<'SQL'
DROP DATABASE IF EXISTS syvora;
CREATE DATABASE syvora;
CREATE USER IF NOT EXISTS 'syvora'@'%' IDENTIFIED BY 'syvora';
GRANT ALL ON syvora.* TO 'syvora'@'%';
SQL
mariadb syvora < SyvoRa/db/SyvoRa.sql
