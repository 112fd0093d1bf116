#!/usr/bin/env bash
# Builds the program and its tests, starts the database servers on 127.0.0.1, runs every test
# under Mono inside Xvfb, stops the servers and prints "N passed, N failed" last.
set -u
cd "$(dirname "$0")/.."
dotnet build src/DalviVik.csproj -v q -nologo || exit 1
dotnet build tests/DalviVik.Tests/DalviVik.Tests.csproj -v q -nologo || exit 1
out=tests/DalviVik.Tests/bin/Debug/net48
# The data logger's peer stand-in, found by the p2p tests beside their dll.
dotnet build stubs/P2PPeer/P2PPeer.csproj -v q -nologo -o "$out/P2PPeer" || exit 1
# Servers: MariaDB, PostgreSQL and Firebird, bound to this machine only.
printf '[mysqld]\nbind-address=127.0.0.1\n' > /etc/mysql/mariadb.conf.d/99-tests.cnf
sed -i 's/^#*RemoteBindAddress.*/RemoteBindAddress = 127.0.0.1/' /etc/firebird/3.0/firebird.conf
started=""
for s in mariadb postgresql firebird3.0; do
  service $s status >/dev/null 2>&1 || { service $s start >/dev/null 2>&1 && started="$s $started" || echo "could not start $s"; }
done
mysql -e "CREATE DATABASE IF NOT EXISTS dvtest; CREATE USER IF NOT EXISTS 'dv'@'127.0.0.1' IDENTIFIED BY 'dvpass'; GRANT ALL ON *.* TO 'dv'@'127.0.0.1'; FLUSH PRIVILEGES;"
su postgres -c "psql -q -c \"DO \\\$\\\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname='dv') THEN CREATE ROLE dv LOGIN SUPERUSER PASSWORD 'dvpass'; END IF; END \\\$\\\$;\"" 
su postgres -c "psql -q -tc \"SELECT 1 FROM pg_database WHERE datname='dvtest'\" | grep -q 1 || psql -q -c 'CREATE DATABASE dvtest OWNER dv'"
# ORACLEManager's CheckTable asks Oracle's user_tables; the test database answers it with a view.
su postgres -c "psql -q -d dvtest -c 'CREATE OR REPLACE VIEW user_tables AS SELECT upper(tablename)::varchar AS table_name FROM pg_catalog.pg_tables WHERE tableowner = current_user'"
pkgs=$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')
export LANG=tr_TR.UTF-8
xvfb-run -a env LD_PRELOAD="$PWD/$out/libiomap.so" mono "$pkgs/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" "$out/DalviVik.Tests.dll" -parallel none -noshadow "$@" 2>&1 | tee /tmp/dv-xunit.log
rc=${PIPESTATUS[0]}
for s in $started; do service $s stop >/dev/null 2>&1; done
tot=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' /tmp/dv-xunit.log | tail -1)
t=$(echo "$tot" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$tot" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
f=$(echo "$tot" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); k=$(echo "$tot" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$tot" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$((t - f - e - k)) passed, $((f + e)) failed"
exit $rc
