/*
 * Round-trips client models, network frames and the game data model through MnMSerializer. It
 * checks that nested lists and dictionaries survive and that every type in the serializer's
 * private type table deserializes to a non-null value from its default. It also checks that
 * NetworkMessage frames carry a four-byte little-endian length, and that the message processor
 * joins a frame split inside that prefix. Deserializing into an existing GameDataModel must fill
 * that same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.Network.Models;
using Xunit;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class MnMSerializerTests
{
    /// <summary>
    /// Writes with one serializer instance and reads with another from the rewound stream, passing
    /// null so a new object is built rather than filled.
    /// </summary>
    static T RoundTrip<T>(T value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            new MnMSerializer().Serialize(stream, value);
            stream.Position = 0;
            return (T)new MnMSerializer().Deserialize(stream, null, typeof(T));
        }
    }

    [Fact]
    public void ModelWithListsAndDictionariesRoundTrips()
    {
        // Dictionaries nested two deep, plus one keyed by an enum value cast from an int, so keys
        // of both kinds must come back.
        GameStruct game = new GameStruct
        {
            Version = 7,
            _Characters = new Dictionary<int, Character>
            {
                { 3, new Character { CharacterID = 3, Evolutions = new Dictionary<int, Evolution> { { 1, new Evolution { Name = "Squire", AbilityIDs = new List<int> { 4, 5 } } } } } }
            },
            _Items = new Dictionary<int, Item> { { 12, new Item { ID = 12, Name = "Sword", Quality = 3, BaseValueModifier = 1.5f } } },
            _TargetingMethods = new Dictionary<TargetingMethods, TargetingMethod> { { (TargetingMethods)1, new TargetingMethod() } },
        };

        GameStruct back = RoundTrip(game);

        Assert.Equal(7, back.Version);
        Assert.Equal(new List<int> { 4, 5 }, back._Characters[3].Evolutions[1].AbilityIDs);
        Assert.Equal("Squire", back._Characters[3].Evolutions[1].Name);
        Assert.Equal("Sword", back._Items[12].Name);
        Assert.Equal(1.5f, back._Items[12].BaseValueModifier);
        Assert.True(back._TargetingMethods.ContainsKey((TargetingMethods)1));

        // The chest type set through the constructor and the gold set after it must both survive.
        BattleResultsModel results = RoundTrip(new BattleResultsModel
        {
            BattleGuid = Guid.NewGuid(),
            Victory = true,
            PlayerLosses = new List<int> { 8, 9 },
            RewardChest = new TreasureChest(2, ChestTypes.LARGE) { Gold = 500, Item = 12 },
            Players = new List<BattleResultsAccountModel> { new BattleResultsAccountModel { Id = 42, Name = "Ann" } },
        });
        Assert.True(results.Victory);
        Assert.Equal(new List<int> { 8, 9 }, results.PlayerLosses);
        Assert.Equal(ChestTypes.LARGE, results.RewardChest.ChestType);
        Assert.Equal(500, results.RewardChest.Gold);
        Assert.Equal("Ann", results.Players[0].Name);
    }

    [Fact]
    public void EveryTypeInTheTableRoundTrips()
    {
        // Reads the serializer's private static table of known types by reflection, where each key
        // is a type it accepts.
        Dictionary<Type, int> table = (Dictionary<Type, int>)typeof(MnMSerializer)
            .GetField("knownTypes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        // Adding a type to the table or removing one changes this count.
        Assert.Equal(253, table.Count);
        foreach (Type type in table.Keys)
        {
            // Value types take their default, and reference types may be built through a
            // non-public parameterless constructor.
            object value = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            using (MemoryStream stream = new MemoryStream())
            {
                new MnMSerializer().Serialize(stream, value);
                stream.Position = 0;
                Assert.NotNull(new MnMSerializer().Deserialize(stream, null, type));
            }
        }
        Assert.Equal(3, RoundTrip(new UseBattleAbilityModel { SourceID = 1, AbilityID = 2, TargetID = 3 }).TargetID);
        // Plain ints, strings and lists of a model round-trip as well.
        Assert.Equal(42, RoundTrip(42));
        Assert.Equal("text", RoundTrip("text"));
        Assert.Equal("hi", RoundTrip(new List<ChatMessage> { new ChatMessage { Message = "hi" } })[0].Message);
        // A type the serializer does not know, such as this test class, makes Serialize throw.
        Assert.Throws<InvalidOperationException>(() => new MnMSerializer().Serialize(new MemoryStream(), new MnMSerializerTests()));
    }

    [Fact]
    public void NetworkMessageIsFramedWithAFourByteLittleEndianLength()
    {
        NetworkMessage message = new NetworkMessage
        {
            MessageType = NetworkMessageTypes.SphereServerResponse,
            Data = new byte[] { 1, 2, 3 },
            Options = NetworkMessageOptions.AES | NetworkMessageOptions.HasIV,
            IV = new byte[] { 9, 9 },
            Source = new NetworkAddress { Application = Guid.NewGuid(), Client = Guid.NewGuid() },
        };

        byte[] frame;
        using (MemoryStream buffer = new MemoryStream())
        {
            // Fixed32 puts a four-byte length before the body, and field number 0 adds no field
            // header.
            new MnMSerializer().SerializeWithLengthPrefix(buffer, message, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);
            frame = buffer.ToArray();
        }
        // The prefix counts only the body, so a 30-byte frame holds 26. BitConverter reads in host
        // order, while the next line assembles the bytes little-endian explicitly.
        Assert.Equal(frame.Length - 4, BitConverter.ToInt32(frame, 0));
        Assert.Equal(frame.Length - 4, frame[0] | frame[1] << 8 | frame[2] << 16 | frame[3] << 24);

        // Reading back with the same prefix style must restore every field, including both option
        // flags and both source ids.
        NetworkMessage back = (NetworkMessage)new MnMSerializer().DeserializeWithLengthPrefix(
            new MemoryStream(frame), null, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);
        Assert.Equal(NetworkMessageTypes.SphereServerResponse, back.MessageType);
        Assert.Equal(message.Data, back.Data);
        Assert.Equal(NetworkMessageOptions.AES | NetworkMessageOptions.HasIV, back.Options);
        Assert.Equal(message.IV, back.IV);
        Assert.Equal(message.Source.Application, back.Source.Application);
        Assert.Equal(message.Source.Client, back.Source.Client);
    }

    [Fact]
    public void AFrameThatArrivesSplitInsideItsLengthPrefixIsReadAsOneMessage()
    {
        byte[] frame;
        using (MemoryStream buffer = new MemoryStream())
        {
            new MnMSerializer().SerializeWithLengthPrefix(buffer, new NetworkMessage { MessageType = NetworkMessageTypes.SphereServerResponse, Data = new byte[] { 1, 2, 3 } }, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);
            frame = buffer.ToArray();
        }
        var read = new List<NetworkMessage>();
        // The processor takes raw receive buffers and raises OnMessage for each complete frame.
        var processor = new iMessageProcessor(new iTcpNetworkClient());
        processor.OnMessage += read.Add;

        // Each receive hands over a buffer of its own bytes.
        processor.ReadIncomingMessage(frame[..2], 0, 2);
        processor.ReadIncomingMessage(frame[2..], 0, frame.Length - 2);
        Assert.Single(read);
        Assert.Equal(new byte[] { 1, 2, 3 }, read[0].Data);
    }

    [Fact]
    public void GameDataModelIsReadByItsOwnReadAndAMergedReadAppends()
    {
        // A UTC time stamp and a duration travel along with lists of items, languages and asset
        // entries.
        GameDataModel sent = new GameDataModel { Version = 5, ArenaTournamentSeasonEndDate = new DateTime(2030, 4, 5, 6, 7, 8, DateTimeKind.Utc), WorldEventDuration = TimeSpan.FromHours(3) };
        sent.Items.Add(new Item { ID = 1, Name = "Axe" });
        sent.Items.Add(new Item { ID = 2, Name = "Bow" });
        sent.Languages.Add(new Language { LocalizedName = "Deutsch" });
        sent.AssetManifest.Add(new GameAssetInfo { AssetID = 4, Filename = "a.bundle", Required = true });

        byte[] bytes;
        using (MemoryStream stream = new MemoryStream())
        {
            new MnMSerializer().Serialize(stream, sent);
            bytes = stream.ToArray();
        }

        GameDataModel read = (GameDataModel)new MnMSerializer().Deserialize(new MemoryStream(bytes), null, typeof(GameDataModel));
        Assert.Equal(5, read.Version);
        Assert.Equal(new[] { "Axe", "Bow" }, read.Items.ConvertAll(i => i.Name));
        Assert.Equal("Deutsch", read.Languages[0].LocalizedName);
        Assert.True(read.AssetManifest[0].Required);
        Assert.Equal(sent.ArenaTournamentSeasonEndDate, read.ArenaTournamentSeasonEndDate);
        Assert.Equal(TimeSpan.FromHours(3), read.WorldEventDuration);

        GameDataModel existing = new GameDataModel { Version = 1 };
        existing.Items.Add(new Item { ID = 9, Name = "Old" });
        List<Item> existingList = existing.Items;
        // Passing an existing instance makes the serializer fill it instead of building a new one.
        object merged = new MnMSerializer().Deserialize(new MemoryStream(bytes), existing, typeof(GameDataModel));

        Assert.Same(existing, merged);
        // The existing list object is kept and the read items are appended after "Old", while
        // scalar fields such as Version are overwritten, 1 becoming 5.
        Assert.Same(existingList, existing.Items);
        Assert.Equal(new[] { "Old", "Axe", "Bow" }, existing.Items.ConvertAll(i => i.Name));
        Assert.Equal(5, existing.Version);
    }
}
