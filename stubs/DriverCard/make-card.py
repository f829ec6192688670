#!/usr/bin/env python3
# Stand-in data for a driver's tachograph card: writes driver-card-g1.json, a first-generation (Annex 1B) driver card
# image in the format of the virtual card of the Android host stand-in (stubs/Android/Devices/VirtualCard.cs):
# MF with EF_ICC 0002 and EF_IC 0005, DF Tachograph (AID FF 54 41 43 48 4F) with its EFs, and the card's RSA key.
# The data is made up: driver SOUSA PEREIRA, RUI, card P000000011223303 issued by Portugal, four days of activities
# (14-17 Dec 2026) in two vehicles, places of begin and end of each day, no events, faults, controls or conditions.
# The certificates are real in form (ISO/IEC 9796-2 with SHA-1 under made-up European and Member State CA keys).
# Needs the `cryptography` package (key generation). Run: python3 make-card.py
import base64, hashlib, json, os, struct
from datetime import datetime, timezone
from cryptography.hazmat.primitives import serialization
from cryptography.hazmat.primitives.asymmetric import rsa

NATION_P, NATION_E = 0x27, 0x0F          # NationNumeric: Portugal, Spain
# sizes declared in EF_Application_Identification (driver card minimums)
EVENTS_PER_TYPE, FAULTS_PER_TYPE, ACTIVITY_LENGTH, VEHICLE_RECORDS, PLACE_RECORDS = 6, 12, 5544, 84, 84
CARD_NUMBER = "P000000011223303"
SURNAME, FIRST_NAMES = "SOUSA PEREIRA", "RUI"


def time_real(y, mo, d, h=0, mi=0):
    return struct.pack(">I", int(datetime(y, mo, d, h, mi, tzinfo=timezone.utc).timestamp()))


def name(text):                          # Name: code page (ISO/IEC 8859-1) + 35 bytes
    return bytes([1]) + text.encode("latin-1").ljust(35, b" ")


def ia5(text, size):
    return text.encode("ascii").ljust(size, b" ")


def registration(nation, number):        # VehicleRegistrationIdentification
    return bytes([nation]) + bytes([1]) + number.encode("latin-1").ljust(13, b" ")


def odometer(km):
    return km.to_bytes(3, "big")


def bcd(number, size):
    return bytes.fromhex(str(number).rjust(size * 2, "0"))


# ---- keys and certificates (Appendix 11: certificate = Sign(128) || Cn'(58) || CAR(8))
def new_key():
    return rsa.generate_private_key(public_exponent=65537, key_size=1024)


def certificate(signer, signer_id, holder_id, holder_key, cha, eov):
    n = holder_key.public_key().public_numbers().n.to_bytes(128, "big")
    e = (65537).to_bytes(8, "big")
    c = bytes([1]) + signer_id + cha + eov + holder_id + n + e          # 164 bytes
    sr = b"\x6A" + c[:106] + hashlib.sha1(c).digest() + b"\xBC"
    numbers = signer.private_numbers()
    sign = pow(int.from_bytes(sr, "big"), numbers.d, numbers.public_numbers.n).to_bytes(128, "big")
    return sign + c[106:] + signer_id


erca, msca, card_key = new_key(), new_key(), new_key()
erca_id = bytes([0xFD]) + b"EC " + bytes([1, 0xFF, 0xFF, 1])
msca_id = bytes([NATION_P]) + b"P  " + bytes([1, 0xFF, 0xFF, 1])
serial = bytes.fromhex("00112233") + bytes.fromhex("0324") + bytes([1, 0x10])   # ExtendedSerialNumber
tacho_aid = bytes.fromhex("FF544143484F")

ef = {}
# ---- MF
icc = bytes([0]) + serial + ia5("e11-0042", 8) + bytes([1]) + b"PT" + bytes([0, 1, 0]) + bytes([0, 1])
ic = bytes.fromhex("A1B2C3D4") + bytes.fromhex("01020304")
# ---- DF Tachograph
ef["0501"] = (bytes([1]) + bytes([0, 1]) + bytes([EVENTS_PER_TYPE, FAULTS_PER_TYPE]) + struct.pack(">H", ACTIVITY_LENGTH)
              + struct.pack(">H", VEHICLE_RECORDS) + bytes([PLACE_RECORDS]))
ef["C100"] = certificate(msca, msca_id, serial, card_key, tacho_aid + bytes([1]), time_real(2029, 2, 28, 23, 59))
ef["C108"] = certificate(erca, erca_id, msca_id, msca, tacho_aid + bytes([0xFF]), b"\xFF\xFF\xFF\xFF")
ef["0520"] = (bytes([NATION_P]) + ia5(CARD_NUMBER, 16) + name("IMT - INSTITUTO DA MOBILIDADE E DOS TRANSPORTES"[:35])
              + time_real(2024, 3, 1) + time_real(2024, 3, 1) + time_real(2029, 2, 28, 23, 59)
              + name(SURNAME) + name(FIRST_NAMES) + bytes.fromhex("19800402") + b"pt")
ef["050E"] = time_real(2026, 11, 20, 9, 30)
ef["0521"] = name("IMT PORTO") + bytes([NATION_P]) + ia5("PT1122334", 16)
ef["0502"] = bytes(6 * EVENTS_PER_TYPE * 24)
ef["0503"] = bytes(2 * FAULTS_PER_TYPE * 24)

# activities: ActivityChangeInfo 'scpaattttttttttt' (s slot 0 driver, c 0 single, p 0 card inserted / 1 not, aa 00 break
# or rest, 01 availability, 10 work, 11 driving, t minutes since 00:00)
REST, AVAILABLE, WORK, DRIVING = 0, 1, 2, 3


def change(minute, activity, inserted=True):
    return struct.pack(">H", ((0 if inserted else 1) << 13) | (activity << 11) | minute)


def day(plan):                           # plan: (minute, activity) while the card is in; at the last minute it is withdrawn
    changes = change(0, REST, False)
    for minute, activity in plan[:-1]:
        changes += change(minute, activity)
    return changes + change(plan[-1][0], REST, False)


days = [
    ((2026, 12, 14), 412, "1234BCD", 185200, [(360, WORK), (375, DRIVING), (645, REST), (690, DRIVING), (840, WORK),
                                              (870, AVAILABLE), (900, DRIVING), (1020, WORK), (1040, REST)]),
    ((2026, 12, 15), 385, "1234BCD", 185612, [(330, WORK), (345, DRIVING), (615, REST), (660, DRIVING), (810, WORK),
                                              (850, DRIVING), (960, WORK), (990, REST)]),
    ((2026, 12, 16), 298, "5678FGH", 92040, [(420, WORK), (450, DRIVING), (690, REST), (735, DRIVING), (840, WORK),
                                             (900, REST)]),
    ((2026, 12, 17), 356, "5678FGH", 92338, [(360, WORK), (380, DRIVING), (650, REST), (695, DRIVING), (800, AVAILABLE),
                                             (830, DRIVING), (900, WORK), (930, REST)]),
]
records, previous, pointers = b"", 0, []
for counter, ((y, mo, d), km, _, _, plan) in enumerate(days, start=41):
    body = time_real(y, mo, d) + bcd(counter, 2) + struct.pack(">H", km) + day(plan)
    length = 4 + len(body)
    pointers.append(len(records))
    records += struct.pack(">HH", previous, length) + body
    previous = length
ef["0504"] = struct.pack(">HH", pointers[0], pointers[-1]) + records.ljust(ACTIVITY_LENGTH, b"\0")

# vehicles used: one record per vehicle (odometer begin/end, first/last use, registration, VU data block counter)
vehicles = []
for plate, block_counter in (("1234BCD", 12), ("5678FGH", 19)):
    used = [x for x in days if x[2] == plate]
    first, last = used[0], used[-1]
    vehicles.append(odometer(first[3]) + odometer(last[3] + last[1]) + time_real(*first[0], first[4][0][0] // 60, first[4][0][0] % 60)
                    + time_real(*last[0], last[4][-1][0] // 60, last[4][-1][0] % 60) + registration(NATION_E, plate)
                    + bcd(block_counter, 2))
ef["0505"] = struct.pack(">H", len(vehicles) - 1) + b"".join(vehicles).ljust(31 * VEHICLE_RECORDS, b"\0")

# places: begin and end of each daily work period (entry time, type 00 begin / 01 end, country, region, odometer)
places = []
for (y, mo, d), km, plate, start, plan in days:
    begin, end = plan[0][0], plan[-1][0]
    places.append(time_real(y, mo, d, begin // 60, begin % 60) + bytes([0, NATION_P, 0]) + odometer(start))
    places.append(time_real(y, mo, d, end // 60, end % 60) + bytes([1, NATION_E, 0]) + odometer(start + km))
ef["0506"] = bytes([len(places) - 1]) + b"".join(places).ljust(10 * PLACE_RECORDS, b"\0")

last_day = days[-1]
ef["0507"] = time_real(*last_day[0], 6, 0) + registration(NATION_E, last_day[2])
ef["0508"] = bytes(46)
ef["0522"] = bytes(56 * 5)

image = {
    "MF": {"0002": icc.hex().upper(), "0005": ic.hex().upper()},
    "FF544143484F": {fid: data.hex().upper() for fid, data in ef.items()},
    "Keys": {"FF544143484F": base64.b64encode(card_key.private_bytes(
        serialization.Encoding.DER, serialization.PrivateFormat.PKCS8, serialization.NoEncryption())).decode()},
}
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "driver-card-g1.json"), "w") as f:
    json.dump(image, f, indent=1)
    f.write("\n")
