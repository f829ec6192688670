// Stand-in for a driver's smart card in a USB reader: an ISO 7816 card answering from a card image.
//
// Card image (a JSON file the stand-in reads; write it by hand or with a tool):
//   {
//     "ATR": "3B90968031FE45..",           optional; default: T=0 and T=1 offered, no historical bytes
//     "MF":  { "0002": "hex", "0005": "hex" },                 elementary files under the master file
//     "FF544143484F": { "0501": "hex", "C100": "hex", ... },   a dedicated file by AID -> its EFs
//     "FF534D524454": { ... },
//     "Keys": { "FF544143484F": "base64 PKCS#8 private key", ... }   optional signing key per DF (AID in upper-case hex)
//   }
// A DF whose AID is FF 53 4D 52 44 54 signs with ECDSA over SHA-256 (64-byte r||s); any other DF with RSA
// PKCS#1 v1.5 over SHA-1. A DF with no key in "Keys" gets a fresh key when the image is loaded.
// Commands: SELECT (MF 3F00, DF by AID, EF by file id under the current DF; P2 0C), READ BINARY (offset, Le),
// PERFORM HASH of the selected EF (80 2A 90 00), PSO COMPUTE DIGITAL SIGNATURE (00 2A 9E 9A Le) of that hash.
// T=0: a case-2 command with a wrong Le is answered 6C xx; T=1: the data that is there, with 62 82.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace Android.Devices
{
    public sealed class VirtualCard
    {
        static readonly byte[] G2Aid = { 0xFF, 0x53, 0x4D, 0x52, 0x44, 0x54 };
        const string MfKey = "MF";

        sealed class Df
        {
            public byte[] Aid;
            public Dictionary<int, byte[]> Efs = new Dictionary<int, byte[]>();
            public AsymmetricAlgorithm Key;
        }

        readonly Df mf = new Df();
        readonly List<Df> dfs = new List<Df>();
        Df currentDf;
        byte[] currentEf;
        byte[] hash;

        public byte[] Atr { get; }

        VirtualCard(byte[] atr) { Atr = atr; currentDf = mf; }

        public static VirtualCard Load(string path)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            var root = doc.RootElement;
            var card = new VirtualCard(root.TryGetProperty("ATR", out var atr) ? Convert.FromHexString(atr.GetString()) : DefaultAtr());
            foreach (var p in root.EnumerateObject()) {
                if (p.Name == "ATR" || p.Name == "Keys") continue;
                var df = p.Name == MfKey ? card.mf : new Df { Aid = Convert.FromHexString(p.Name) };
                foreach (var ef in p.Value.EnumerateObject())
                    df.Efs[Convert.ToInt32(ef.Name, 16)] = Convert.FromHexString(ef.Value.GetString().Replace(" ", ""));
                if (df != card.mf) card.dfs.Add(df);
            }
            foreach (var df in card.dfs) {
                string pkcs8 = root.TryGetProperty("Keys", out var keys) && keys.TryGetProperty(Convert.ToHexString(df.Aid), out var k) ? k.GetString() : null;
                bool g2 = df.Aid.SequenceEqual(G2Aid);
                AsymmetricAlgorithm key = g2 ? ECDsa.Create(ECCurve.NamedCurves.nistP256) : RSA.Create(1024);
                if (pkcs8 != null) key.ImportPkcs8PrivateKey(Convert.FromBase64String(pkcs8), out _);
                df.Key = key;
            }
            return card;
        }

        /// <summary>TS 3B, T0 with TA1 and TD1, TA1 96, TD1 offers T=0 and goes on, TD2 offers T=1 with TA3 (IFSC) and TB3, TCK.</summary>
        static byte[] DefaultAtr()
        {
            var atr = new List<byte> { 0x3B, 0x90, 0x96, 0x80, 0x31, 0xFE, 0x45 };
            atr.Add(atr.Skip(1).Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
            return atr.ToArray();
        }

        /// <summary>The protocols the ATR offers: bit 0 T=0, bit 1 T=1 (T=0 alone when no TD byte names one).</summary>
        public int Protocols
        {
            get {
                int mask = 0, i = 1, y = Atr[1] >> 4;
                while (true) {
                    i += ((y & 1) + ((y >> 1) & 1) + ((y >> 2) & 1));
                    if ((y & 8) == 0) break;
                    i++;
                    int td = Atr[i];
                    mask |= 1 << (td & 0x0F);
                    y = td >> 4;
                }
                return mask == 0 ? 1 : mask & 3;
            }
        }

        /// <summary>A reset puts the card back on the master file with no hash.</summary>
        public void Reset()
        {
            currentDf = mf;
            currentEf = null;
            hash = null;
        }

        static byte[] Sw(int sw, byte[] data = null) =>
            (data ?? Array.Empty<byte>()).Concat(new[] { (byte)(sw >> 8), (byte)sw }).ToArray();

        /// <summary>One command APDU in, the response APDU (data + SW1 SW2) out, under protocol 1 (T=0) or 2 (T=1).</summary>
        public byte[] Process(byte[] apdu, int protocol)
        {
            if (apdu.Length < 4) return Sw(0x6700);
            byte cla = apdu[0], ins = apdu[1], p1 = apdu[2], p2 = apdu[3];
            // body: Lc + data, and/or Le (short APDUs)
            byte[] data = Array.Empty<byte>();
            int? le = null;
            if (apdu.Length == 5) le = apdu[4] == 0 ? 256 : apdu[4];
            else if (apdu.Length > 5) {
                int lc = apdu[4];
                if (apdu.Length != 5 + lc && apdu.Length != 6 + lc) return Sw(0x6700);
                data = apdu.Skip(5).Take(lc).ToArray();
                if (apdu.Length == 6 + lc) le = apdu[5 + lc] == 0 ? 256 : apdu[5 + lc];
            }
            switch ((cla, ins)) {
                case (0x00, 0xA4): return Select(p1, p2, data);
                case (0x00, 0xB0): return ReadBinary(p1, p2, le ?? 256, protocol, apdu.Length == 5);
                case (0x80, 0x2A): return PerformHash(p1, p2);
                case (0x00, 0x2A): return Sign(p1, p2, le ?? 256, protocol, apdu.Length == 5);
            }
            if (cla != 0x00 && cla != 0x80) return Sw(0x6E00);
            return Sw(0x6D00);
        }

        byte[] Select(byte p1, byte p2, byte[] data)
        {
            if (p2 != 0x0C) return Sw(0x6A86);
            switch (p1) {
                case 0x00 when data.Length == 2 && data[0] == 0x3F && data[1] == 0x00:
                    Reset();
                    return Sw(0x9000);
                case 0x04: {
                    var df = dfs.FirstOrDefault(d => d.Aid.SequenceEqual(data));
                    if (df == null) return Sw(0x6A82);
                    currentDf = df; currentEf = null; hash = null;
                    return Sw(0x9000);
                }
                case 0x00:
                case 0x02: {
                    if (data.Length != 2) return Sw(0x6700);
                    if (!currentDf.Efs.TryGetValue((data[0] << 8) | data[1], out var ef)) return Sw(0x6A82);
                    currentEf = ef; hash = null;
                    return Sw(0x9000);
                }
            }
            return Sw(0x6A86);
        }

        /// <summary>Response to a case-2 command whose data is shorter than Le (or longer).</summary>
        static byte[] Answer(byte[] available, int le, int protocol)
        {
            if (available.Length == le) return Sw(0x9000, available);
            if (protocol == 1) return Sw(0x6C00 | (available.Length & 0xFF));
            return available.Length < le ? Sw(0x6282, available) : Sw(0x9000, available.Take(le).ToArray());
        }

        byte[] ReadBinary(byte p1, byte p2, int le, int protocol, bool case2)
        {
            if (!case2) return Sw(0x6700);
            if ((p1 & 0x80) != 0) return Sw(0x6A81);
            if (currentEf == null) return Sw(0x6986);
            int offset = (p1 << 8) | p2;
            if (offset > currentEf.Length) return Sw(0x6B00);
            var available = currentEf.Skip(offset).Take(le).ToArray();
            return Answer(available, le, protocol);
        }

        byte[] PerformHash(byte p1, byte p2)
        {
            if (p1 != 0x90 || p2 != 0x00) return Sw(0x6A86);
            if (currentEf == null) return Sw(0x6986);
            hash = currentDf.Aid != null && currentDf.Aid.SequenceEqual(G2Aid) ? SHA256.HashData(currentEf) : SHA1.HashData(currentEf);
            return Sw(0x9000);
        }

        byte[] Sign(byte p1, byte p2, int le, int protocol, bool case2)
        {
            if (p1 != 0x9E || p2 != 0x9A) return Sw(0x6A86);
            if (!case2) return Sw(0x6700);
            if (hash == null || currentDf.Key == null) return Sw(0x6985);
            byte[] signature = currentDf.Key is ECDsa ec
                ? ec.SignHash(hash, DSASignatureFormat.IeeeP1363FixedFieldConcatenation)
                : ((RSA)currentDf.Key).SignHash(hash, hash.Length == 32 ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            return Answer(signature, le, protocol);
        }
    }
}
