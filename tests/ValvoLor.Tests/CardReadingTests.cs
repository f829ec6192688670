using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Android.Devices;
using Phone;
using ValvoLor.Droid.Readers.Card;
using ValvoLor.Readers;
using ValvoLor.Readers.Card;
using Xamarin.Forms;
using Xunit;

namespace ValvoLor.Tests
{
    // Driver card reading through 005's own path (ConectedSmartCardModel, Clasic reader, SmartCardReaderLogic) with the
    // first-generation card image stubs/DriverCard/driver-card-g1.json in the host stand-in's virtual USB reader.
    [Collection("VirtualUsbBus")]
    public class CardReadingTests
    {
        const string TachographDf = "FF544143484F";
        static readonly string[] DataBlocks = { "0002", "0005", "0501", "C100", "C108", "0520", "050E", "0521", "0502", "0503", "0504", "0505", "0506", "0507", "0508", "0522" };
        static readonly string[] NotSigned = { "0002", "0005", "C100", "C108" };

        public CardReadingTests()
        {
            // the phone's main thread, where ClasicConectedSmartCardModel asks for the reader's USB permission
            // (a phone that an earlier test closed leaves its loop stopped)
            Device.PlatformServices = new PhonePlatformServices(new UiLoop());
        }

        static string ImagePath
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "stubs", "DriverCard", "driver-card-g1.json"))) dir = dir.Parent;
                return Path.Combine(dir.FullName, "stubs", "DriverCard", "driver-card-g1.json");
            }
        }

        static JsonNode Image() => JsonNode.Parse(File.ReadAllText(ImagePath));

        static string ChangedImage(Action<JsonNode> change)
        {
            var image = Image();
            change(image);
            var path = Path.Combine(Path.GetTempPath(), $"card-{Guid.NewGuid():N}.json");
            File.WriteAllText(path, image.ToJsonString());
            return path;
        }

        static string WithAppIdentificationByte(int position, byte value) => ChangedImage(image => {
            var ef = Convert.FromHexString((string)image[TachographDf]["0501"]);
            ef[position] = value;
            image[TachographDf]["0501"] = Convert.ToHexString(ef);
        });

        static ConectedSmartCardModel StartCard(SmartCardReaderLogic logic, string imagePath)
        {
            VirtualUsbBus.InsertCard(imagePath);
            var card = logic.GetConnectedCard();
            Assert.True(card.StartReader());
            return card;
        }

        static List<(string Fid, byte Type, byte[] Value)> Blocks(byte[] file)
        {
            var blocks = new List<(string, byte, byte[])>();
            for (int i = 0; i < file.Length;) {
                int length = (file[i + 3] << 8) | file[i + 4];
                blocks.Add((Convert.ToHexString(file, i, 2), file[i + 2], file.Skip(i + 5).Take(length).ToArray()));
                i += 5 + length;
            }
            return blocks;
        }

        [Fact]
        public void ReadCardGivesEveryEfAsDddBlockWithVerifiedSignature()
        {
            var logic = new SmartCardReaderLogic();
            var card = StartCard(logic, ImagePath);
            var result = logic.ReadCard(ref card);
            logic.DisconnectCard(card);

            Assert.True(result.Succes);
            Assert.Matches(@"^C_P000000011223303_P_\d{8}_\d{4}\.DDD$", result.FileName);
            var image = Image();
            using var key = RSA.Create();
            key.ImportPkcs8PrivateKey(Convert.FromBase64String((string)image["Keys"][TachographDf]), out _);
            var blocks = Blocks(result.FileContent);
            Assert.Equal(DataBlocks, blocks.Where(b => b.Type == 0).Select(b => b.Fid));
            Assert.Equal(DataBlocks.Length * 2 - NotSigned.Length, blocks.Count);
            for (int i = 0; i < blocks.Count; i++) {
                var (fid, type, value) = blocks[i];
                if (type != 0) continue;
                var ef = (string)image[fid == "0002" || fid == "0005" ? "MF" : TachographDf][fid];
                Assert.Equal(ef, Convert.ToHexString(value));
                if (NotSigned.Contains(fid)) continue;
                Assert.Equal((fid, (byte)1), (blocks[i + 1].Fid, blocks[i + 1].Type));
                Assert.True(key.VerifyData(value, blocks[i + 1].Value, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1), fid);
            }
        }

        [Fact]
        public void CardLoginInfoGivesHolderOfImage()
        {
            var logic = new SmartCardReaderLogic();
            var card = StartCard(logic, ImagePath);
            var login = logic.GetCardLoginInfo(ref card);
            logic.DisconnectCard(card);

            Assert.True(login.Succes);
            Assert.Equal(("RUI", "SOUSA PEREIRA"), (login.HolderName, login.HolderSurname));
            Assert.Equal(("P000000011223303", NationNumericEnum.P), (login.CardNumber, login.CardIssuingMemberState));
            Assert.Equal("1-39-P000000011223-3", login.Identifier);
            Assert.Equal("052000008F" + (string)Image()[TachographDf]["0520"], Convert.ToHexString(login.ReadedFile));
        }

        [Fact]
        public void CyclicFileIsReadBySizeOfApplicationIdentification()
        {
            // one vehicle record more than EF Vehicles_Used holds
            var logic = new SmartCardReaderLogic();
            var card = StartCard(logic, WithAppIdentificationByte(CardReadingCodes.NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE1, 85));
            var result = logic.ReadCard(ref card);
            logic.DisconnectCard(card);

            Assert.False(result.Succes);
            Assert.Equal(CardReadingHelper.GetReadingErrorNodeMessage(CardNodes.VehicleUsedData), result.ResultMessage);
        }

        [Fact]
        public void CardOtherThanDriverCardIsRefused()
        {
            // typeOfTachographCardId 2: workshop card
            var logic = new SmartCardReaderLogic();
            var card = StartCard(logic, WithAppIdentificationByte(0, 2));
            var result = logic.ReadCard(ref card);
            var login = logic.GetCardLoginInfo(ref card);
            logic.DisconnectCard(card);

            Assert.Equal((false, CardReadingHelper.GetReadingErrorNodeMessage(CardNodes.CardType)), (result.Succes, result.ResultMessage));
            Assert.False(login.Succes);
            Assert.Equal(string.Empty, login.Identifier);
        }

        [Fact]
        public void CardTakenOutWhileReadingTellsConnectionLost()
        {
            var logic = new SmartCardReaderLogic();
            var card = StartCard(logic, ImagePath);
            var seen = new List<CardHandlerEnum>();
            string activities = CardReadingHelper.GetReadingNodeMessage(CardNodes.DriverActivityData);
            EventHandler<CardHandlerModel> handler = (s, e) => {
                seen.Add(e.HandlerType);
                if (e.HandlerType == CardHandlerEnum.ProgressChanged && (string)e.HandlerObject == activities) VirtualUsbBus.RemoveCard();
            };
            CardReaderService.CardReaderHandler += handler;
            try {
                var result = logic.ReadCard(ref card);

                Assert.False(result.Succes);
                Assert.Equal(MobileApi.Traducciones.Translations.connection_lost, result.ResultMessage);
                Assert.Equal(CardHandlerEnum.CardDiconnected, seen.Last());
            } finally {
                CardReaderService.CardReaderHandler -= handler;
                logic.DisconnectCard(card);
            }
        }
    }
}
