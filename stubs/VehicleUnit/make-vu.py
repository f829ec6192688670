#!/usr/bin/env python3
# Stand-in data for a vehicle unit (tachograph) reached over a Bluetooth adapter: writes vehicle-unit.json, the data file
# of the vehicle-unit stand-in (VehicleUnit.cs). It holds the adapter (name, address, kind) and, per TRTP, the data the VU
# sends in its TransferData positive responses (the bytes after "76 TRTP"): overview, events and faults, detailed speed,
# technical data for G1 (Annex 1B), G2 and G2v2 (Annex 1C record arrays), and the activities of each day per generation.
# TRTP 06 is the driver card in the VU's slot: the card file read from the card image ../DriverCard/driver-card-g1.json
# (blocks FID, type 00 data / 01 signature, length, content; the signatures made with the card's own key).
# The data is made up: vehicle WDB9634031L123456, registration "B VL 4711" in Germany (D), downloadable period
# 10-17 Dec 2026, activities on 14-17 Dec 2026 (the days the card image holds), last download 20 Nov 2026.
# VU signatures are RSA 1024 / SHA-1 (G1) and ECDSA P-256 (G2) under a key made here. Run: python3 make-vu.py
import base64, hashlib, json, os, struct
from datetime import datetime, timezone
from cryptography.hazmat.primitives import hashes, serialization
from cryptography.hazmat.primitives.asymmetric import ec, padding, rsa
from cryptography.hazmat.primitives.asymmetric.utils import decode_dss_signature

HERE = os.path.dirname(os.path.abspath(__file__))
NATION_D = 0x0D
VIN, REG = "WDB9634031L123456", "B VL 4711"
vu_rsa = rsa.generate_private_key(public_exponent=65537, key_size=1024)
vu_ec = ec.generate_private_key(ec.SECP256R1())


def time_real(y, mo, d, h=0, mi=0):
    return struct.pack(">I", int(datetime(y, mo, d, h, mi, tzinfo=timezone.utc).timestamp()))


def name(text):
    return bytes([1]) + text.encode("latin-1").ljust(35, b" ")


def ia5(text, size):
    return text.encode("ascii").ljust(size, b" ")


def sign_g1(data):
    return vu_rsa.sign(data, padding.PKCS1v15(), hashes.SHA1())


def sign_g2(data):
    r, s = decode_dss_signature(vu_ec.sign(data, ec.ECDSA(hashes.SHA256())))
    return r.to_bytes(32, "big") + s.to_bytes(32, "big")


def array(record_type, records, size=None):    # RecordArray: type, record size, number of records, records
    size = len(records[0]) if records else (size or 0)
    return bytes([record_type]) + struct.pack(">HH", size, len(records)) + b"".join(records)


def signed_g2(*arrays):
    body = b"".join(arrays)
    return body + array(0x08, [sign_g2(body)])


REG_ID = bytes([NATION_D, 1]) + REG.encode("latin-1").ljust(13, b" ")          # VehicleRegistrationIdentification
PERIOD = time_real(2026, 12, 10) + time_real(2026, 12, 17, 23, 59)           # VuDownloadablePeriod
NOW = time_real(2026, 12, 18, 7, 30)
LAST_DOWNLOAD = time_real(2026, 11, 20, 9, 30)
COMPANY = name("TRANSPORTE DEMO GMBH")
COMPANY_CARD = bytes([4, NATION_D]) + ia5("D000000000777001", 16)          # FullCardNumber: company card, nation, number
certificate = lambda tag, size: hashlib.sha256(tag).digest() * (size // 32) + hashlib.sha256(tag).digest()[:size % 32]

# activities (minutes since 00:00, activity 0 rest 1 availability 2 work 3 driving) of the days in the VU, slot driver
REST, AVAILABLE, WORK, DRIVING = 0, 1, 2, 3
days = {
    (2026, 12, 14): (185200, [(0, REST), (360, WORK), (375, DRIVING), (645, REST), (690, DRIVING), (840, WORK), (1040, REST)]),
    (2026, 12, 15): (185612, [(0, REST), (330, WORK), (345, DRIVING), (615, REST), (660, DRIVING), (810, WORK), (990, REST)]),
    (2026, 12, 16): (185997, [(0, REST), (420, WORK), (450, DRIVING), (690, REST), (735, DRIVING), (900, REST)]),
    (2026, 12, 17): (186295, [(0, REST), (360, WORK), (380, DRIVING), (650, REST), (695, DRIVING), (930, REST)]),
}


def change(minute, activity, inserted):    # ActivityChangeInfo 'scpaattttttttttt', slot driver, single crew
    return struct.pack(">H", ((0 if inserted else 1) << 13) | (activity << 11) | minute)


def changes(plan):
    return [change(m, a, 0 < i < len(plan) - 1) for i, (m, a) in enumerate(plan)]


trtp = {}
# ---- G1 (Annex 1B, Appendix 7: overview 01, activities 02, events and faults 03, detailed speed 04, technical data 05)
ms_cert, vu_cert = certificate(b"ms", 194), certificate(b"vu", 194)
overview = (ms_cert + vu_cert + ia5(VIN, 17) + REG_ID + NOW + PERIOD + bytes([0x10])
            + LAST_DOWNLOAD + COMPANY_CARD + COMPANY + bytes([0]) + bytes([0]))
trtp["01"] = overview + sign_g1(overview)
events = bytes([0, 0]) + NOW + bytes(4) + bytes([0]) + bytes([0, 0])     # no faults, events; overspeed control; none since
trtp["03"] = events + sign_g1(events)
speed = struct.pack(">H", 1) + time_real(2026, 12, 17, 6, 20) + bytes([0, 42, 61, 75, 80, 82, 84, 85, 85, 84, 83, 80, 78, 70, 66, 60, 52, 48, 40, 30, 22, 15, 8, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0])
trtp["04"] = speed + sign_g1(speed)
identification = (name("TACHO MAKER") + name("INDUSTRIESTR. 1, BERLIN") + ia5("1381.1234567", 16) + bytes.fromhex("0012345618240110")
                  + ia5("V1.4", 4) + time_real(2024, 1, 10) + ia5("e1-84", 8) + time_real(2024, 1, 15) + ia5("2024", 8))
calibration = (bytes([3]) + name("WERKSTATT NORD") + name("HAFENSTR. 9, HAMBURG") + bytes([2, NATION_D]) + ia5("D000000000555001", 16)
               + time_real(2027, 6, 30) + ia5(VIN, 17) + REG_ID + struct.pack(">HHH", 8000, 8000, 3200) + ia5("315/70R22.5", 15)
               + bytes([90]) + bytes(3) + bytes(3) + time_real(2024, 1, 15) + time_real(2024, 1, 15) + time_real(2026, 1, 15))
technical = identification + bytes(20) + bytes(16) + bytes([1]) + calibration
trtp["05"] = technical + sign_g1(technical)
activities = {}
for (y, mo, d), (km, plan) in days.items():
    body = time_real(y, mo, d) + km.to_bytes(3, "big") + struct.pack(">H", 0) + struct.pack(">H", len(plan)) + b"".join(changes(plan)) \
        + bytes([0]) + struct.pack(">H", 0)
    activities.setdefault("02", {})[f"{y:04}-{mo:02}-{d:02}"] = (body + sign_g1(body)).hex().upper()

# ---- G2 and G2v2 (Annex 1C, Appendix 7: record arrays). Overview 21/31, activities 22/32, events 23/33, speed 24,
# technical data 25/35. The record types are those of the Annex's RecordType table.
ms2, vu2 = certificate(b"ms2", 204), certificate(b"vu2", 204)
for ov, ev, tech, act in (("21", "23", "25", "22"), ("31", "33", "35", "32")):
    trtp[ov] = signed_g2(array(0x21, [ms2]), array(0x22, [vu2]), array(0x23, [ia5(VIN, 17)]), array(0x24, [REG_ID]),
                         array(0x25, [NOW]), array(0x26, [PERIOD]), array(0x27, [bytes([0x10])]),
                         array(0x28, [LAST_DOWNLOAD + COMPANY_CARD + bytes([2]) + COMPANY]),
                         array(0x29, [], 98), array(0x2A, [], 31))
    trtp[ev] = signed_g2(array(0x2B, [], 83), array(0x2C, [], 82), array(0x2D, [], 86), array(0x2E, [NOW + bytes(4) + bytes([0, 0])]),
                         array(0x2F, [], 55))
    trtp[tech] = signed_g2(array(0x30, [identification + bytes([2])]), array(0x31, [bytes(28)]), array(0x32, [], 24),
                           array(0x33, [calibration]), array(0x34, [], 66), array(0x35, [], 20), array(0x36, [], 10))
    for (y, mo, d), (km, plan) in days.items():
        body = signed_g2(array(0x37, [time_real(y, mo, d)]), array(0x38, [km.to_bytes(3, "big")]), array(0x39, [], 132),
                         array(0x3A, changes(plan)), array(0x3B, [], 41), array(0x3C, [], 18), array(0x3D, [], 5),
                         *((array(0x3E, [], 17), array(0x3F, [], 60)) if act == "32" else ()))
        activities.setdefault(act, {})[f"{y:04}-{mo:02}-{d:02}"] = body.hex().upper()
trtp["24"] = signed_g2(array(0x40, [time_real(2026, 12, 17, 6, 20) + bytes(range(60))]))

# ---- TRTP 06: the driver card in slot 1, downloaded through the VU (same blocks as a card file)
card = json.load(open(os.path.join(HERE, "..", "DriverCard", "driver-card-g1.json")))
card_key = serialization.load_der_private_key(base64.b64decode(card["Keys"]["FF544143484F"]), None)
df = card["FF544143484F"]
blocks = b""
for fid, content, signed in [("0002", card["MF"]["0002"], False), ("0005", card["MF"]["0005"], False), ("0501", df["0501"], True),
                             ("C100", df["C100"], False), ("C108", df["C108"], False)] + \
                            [(f, df[f], True) for f in ("0520", "050E", "0521", "0502", "0503", "0504", "0505", "0506", "0507", "0508", "0522")]:
    data = bytes.fromhex(content)
    blocks += bytes.fromhex(fid) + bytes([0]) + struct.pack(">H", len(data)) + data
    if signed:
        blocks += bytes.fromhex(fid) + bytes([1]) + struct.pack(">H", 128) + card_key.sign(data, padding.PKCS1v15(), hashes.SHA1())
trtp["06"] = blocks

image = {
    "Name": "DIGIBLUE 0042",
    "Address": "00:80:25:4A:00:42",
    "Adapter": "Digiblu",
    "DownloadablePeriod": ["2026-12-10", "2026-12-17"],
    "Trtp": {k: (v.hex().upper() if isinstance(v, bytes) else v) for k, v in sorted(trtp.items())},
    "Activities": activities,
}
with open(os.path.join(HERE, "vehicle-unit.json"), "w") as f:
    json.dump(image, f, indent=1)
    f.write("\n")
