#!/bin/bash
# Prepara la macchina (Debian, da root): Mono, Xvfb, MariaDB con unixODBC e il DSN "Mina".
# Si può lanciare più volte.
set -e

export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete xvfb unixodbc odbc-mariadb mariadb-server fonts-dejavu-core fonts-dejavu-extra

# MariaDB in background (qui non c'è systemd)
mkdir -p /run/mysqld
chown mysql:mysql /run/mysqld
if ! mysqladmin ping --silent 2>/dev/null; then
    (mysqld_safe > /dev/null 2>&1 &)
fi
for i in $(seq 1 60); do
    mysqladmin ping --silent 2>/dev/null && break
    sleep 1
done
mysqladmin ping --silent

mysql -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS mina;
CREATE USER IF NOT EXISTS 'mina'@'localhost' IDENTIFIED BY 'mina';
GRANT ALL PRIVILEGES ON mina.* TO 'mina'@'localhost';
FLUSH PRIVILEGES;
SQL

# Data source "Mina" (stringa di connessione di default di Database: "DSN=Mina;")
if ! grep -q '^\[Mina\]' /etc/odbc.ini 2>/dev/null; then
    cat >> /etc/odbc.ini <<'INI'
[Mina]
Driver = MariaDB Unicode
Server = localhost
Socket = /run/mysqld/mysqld.sock
Database = mina
User = mina
Password = mina
INI
fi
