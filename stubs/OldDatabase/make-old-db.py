#!/usr/bin/env python3
# Makes the database of the app's previous version (qualanexMobile.db, the tables of 005's OldTables.cs as sqlite-net
# reads them: table and column named as class and property, bool as 0/1, DateTime as .NET ticks) for AndroidMigration:
# the seed's demo account on device 5001 with driver 11 and vehicle 21, its settings and two pending locations.
# Usage: python3 stubs/OldDatabase/make-old-db.py [OUTPUT] (default: qualanexMobile.db beside this script). The app
# looks for it at /data/user/0/com.qualanex/databases/qualanexMobile.db when nobody is logged in.
import os, sqlite3, sys
from datetime import datetime, timedelta, timezone

out = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "qualanexMobile.db")
if os.path.exists(out):
    os.remove(out)

def ticks(when):
    return (when - datetime(1, 1, 1, tzinfo=timezone.utc)) // timedelta(microseconds=1) * 10

db = sqlite3.connect(out)
db.execute("""create table account (user varchar, password varchar, client varchar, token varchar, numcli integer,
    userId integer, deviceAlias varchar, assignedCompanyName varchar, assignedTrailerID integer, assignedTrailerName varchar,
    assignedVehicleID integer, assignedVehicleName varchar, assignedVehicleCanHaveTrailer integer,
    assignedVehicleIsUnknown integer, assignedDriverID integer, assignedDriverIdIdentificador varchar,
    assignedDriverIdentificadorFormated varchar, assignedDriverName varchar, assignedDriverIsUnknown integer,
    assignedDriverHasCardVerification integer, assignedDriverHasPassword integer, assignedDriverPassword varchar,
    assignedDriverCardID integer, assignedDriverCardName varchar, state integer, StateColor integer)""")
db.execute("insert into account values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
           ("demo", "demo", "B00000001", "token-of-the-old-app", 1001, 1, "Old cab phone", "Transportes Ejemplo SL",
            -1, "", 21, "1234-BCD", 1, 0, 11, "12345678Z", "12345678Z", "GARCIA LOPEZ, JUAN", 0, 0, 0, "",
            7001, "E000000012345601", 6, 0xFF00FF00 - (1 << 32)))
db.execute("create table deviceInfo (DeviceId varchar, IdDevice integer)")
db.execute("insert into deviceInfo values (?, ?)", ("5001", 5001))
db.execute("""create table settings (mChatEnabled integer, mFilesDownloadEnabled integer, mFleetDocsEnabled integer,
    mLocalizationEnabled integer, mGpsFrequency bigint, mZalsalorEnabled integer, mCanChangeDriver integer,
    mCanChangeVehicle integer, mAddPOIEnabled integer, mTripManagementEnabled integer, mUseWifiOnly integer,
    mUseWifiOnlyForDocs integer)""")
db.execute("insert into settings values (1, 1, 1, 1, 300, 1, 1, 1, 1, 1, 0, 0)")
db.execute("""create table pendingLocations (latitude float, longitude float, altitude float, accuracy float, speed float,
    speedAccuracy float, distanceSinceLast float, providerName varchar, locationTime bigint, state integer,
    IdDriver integer, IdVehicle integer, IdTrailer integer)""")
now = datetime.now(timezone.utc).replace(microsecond=0)
for minutes, (lat, lon) in ((20, (41.6488, -0.8891)), (10, (41.7000, -0.9500))):
    db.execute("insert into pendingLocations values (?,?,?,?,?,?,?,?,?,?,?,?,?)",
               (lat, lon, 210.0, 8.0, 22.0, None, 5200.0, "gps", ticks(now - timedelta(minutes=minutes)), 6, 11, 21, -1))
db.commit()
db.close()
print(out)
