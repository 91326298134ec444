public sealed partial class MnMSerializer : global::ProtoBuf.Meta.TypeModel {
  /// <summary>
  /// Builds or fills a GameDataModel from a protobuf stream. It reads field headers until the
  /// current message ends and sends each field number to its own case. Number 1 is a scalar int,
  /// and numbers 31, 32, 35 and 36 are date or time values. Every other listed number is a repeated
  /// nested message that is decoded by the matching Read overload. If the caller passes an existing
  /// instance, its lists are appended to rather than replaced. If it passes null, a new model is
  /// created on the first field, or at the end if the message has no fields.
  /// </summary>
  private static global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel Read(global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel instance, global::ProtoBuf.ProtoReader source)
  {
    // Holds the field number of the header just read. The reader keeps the wire type internally,
    // and the typed Read calls and SkipField use it.
    int num;
    // ReadFieldHeader returns 0 at the end of the stream or of the enclosing sub-item, which ends
    // the loop. Fields may come in any order, and one number may appear more than once, so each
    // pass handles one field and then loops back.
    while((num = source.ReadFieldHeader()) > 0)
    {
      // Field numbers with no case below (3, 6, 7, 11, 13, and anything above 36) fall to the
      // default branch. There they are skipped, not rejected.
      switch(num)
      {
        // Field 1 maps to Version. If it appears twice, the later value overwrites the earlier
        // one, because the case assigns rather than accumulates.
        case 1:
          // The instance is created lazily on whichever field comes first. NoteObject registers it
          // with the reader before any of its contents are read, so the reader can track the
          // object for reference handling. Every case repeats this guard because any case may run
          // first.
          if(instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
          // ReadInt32 decodes according to the wire type of the header just consumed, so this line
          // must follow ReadFieldHeader with no other read in between.
          instance.Version = source.ReadInt32();
          continue;
        // Field 2 is the Characters list. This block shows the pattern that every repeated field
        // below copies: reuse or create the list, read one or more length-prefixed items, then
        // write the list back only if it was newly created.
        case 2:
          {
            // The instance is guaranteed here as well, because field 2 may be the first field in
            // the message.
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            // Takes the list the instance already holds, if any. When the caller passed a
            // populated model, new characters are appended after the existing ones instead of
            // replacing them.
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Character> __pbn__Characters = instance.Characters;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Character> __pbn__Characters_init = __pbn__Characters;
            // A null property gets a fresh list. Only in this case will the reference check at the
            // end of the block differ from the snapshot.
            if (__pbn__Characters == null) __pbn__Characters = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Character>();
            // Records the field number now because source.FieldNumber changes whenever another
            // header is read. The do-while loop compares against this saved value to keep
            // consuming items of the same field.
            int fieldNumber = source.FieldNumber;
            // A do-while is used because the header for the first item has already been read by
            // the outer loop, so at least one item is always present when this case is entered.
            do {
              // StartSubItem reads the length prefix and limits the reader to that many bytes. The
              // nested Read then sees the end of the item as end of input, because ReadFieldHeader
              // returns 0 there.
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              // Passes null so the Character overload has no existing object to merge into.
              // Whatever that overload returns is what gets added below.
              global::TorlaNex.MightAndMayhem.Client.Data.Character item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Character)null, source);
              // EndSubItem must receive the token from the matching StartSubItem. It moves the
              // reader back to the outer message's limits. Skipping it or calling it out of order
              // would leave later fields read against the wrong boundary.
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              // Items are appended in stream order, so the list order matches the order in which
              // they were written.
              __pbn__Characters.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            if(!object.ReferenceEquals(__pbn__Characters_init, __pbn__Characters)) instance.Characters = __pbn__Characters;
            // Hands control back to the outer while loop. TryReadFieldHeader has already declined
            // the next header when its number was not 2, so the outer ReadFieldHeader reads that
            // header next.
            continue;
           }
        // Field 4 fills Abilities with Ability items. Field 3 has no case, so it lands in the
        // default branch and is skipped between fields 2 and 4.
        case 4:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Ability> __pbn__Abilities = instance.Abilities;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Ability> __pbn__Abilities_init = __pbn__Abilities;
            if (__pbn__Abilities == null) __pbn__Abilities = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Ability>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Ability item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Ability)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Abilities.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The Abilities property is set only when it was null on entry. If the model already
            // had a list, the items were added to that same list in place.
            if(!object.ReferenceEquals(__pbn__Abilities_init, __pbn__Abilities)) instance.Abilities = __pbn__Abilities;
            continue;
           }
        // Field 5 fills AbilityEffects. Consecutive field-5 items are gathered in one pass of the
        // do-while; separated runs are appended on later visits to this case.
        case 5:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AbilityEffect> __pbn__AbilityEffects = instance.AbilityEffects;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AbilityEffect> __pbn__AbilityEffects_init = __pbn__AbilityEffects;
            if (__pbn__AbilityEffects == null) __pbn__AbilityEffects = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AbilityEffect>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.AbilityEffect item = Read((global::TorlaNex.MightAndMayhem.Client.Data.AbilityEffect)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AbilityEffects.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The write-back rule matches the other list fields: a list that already exists keeps
            // its identity, and only a new one is attached to the model.
            if(!object.ReferenceEquals(__pbn__AbilityEffects_init, __pbn__AbilityEffects)) instance.AbilityEffects = __pbn__AbilityEffects;
            continue;
           }
        // Field 8 fills Regions with Region items. Fields 6 and 7 have no case and are skipped by
        // the default branch.
        case 8:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Region> __pbn__Regions = instance.Regions;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Region> __pbn__Regions_init = __pbn__Regions;
            if (__pbn__Regions == null) __pbn__Regions = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Region>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Region item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Region)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Regions.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // Reaching this line means at least one Region was added during this visit, because
            // the do-while body always runs once.
            if(!object.ReferenceEquals(__pbn__Regions_init, __pbn__Regions)) instance.Regions = __pbn__Regions;
            continue;
           }
        // Field 9 fills Zones with Zone items, each decoded inside its own length-limited
        // sub-item.
        case 9:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Zone> __pbn__Zones = instance.Zones;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Zone> __pbn__Zones_init = __pbn__Zones;
            if (__pbn__Zones == null) __pbn__Zones = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Zone>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Zone item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Zone)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Zones.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            if(!object.ReferenceEquals(__pbn__Zones_init, __pbn__Zones)) instance.Zones = __pbn__Zones;
            continue;
           }
        // Field 10 fills Missions with Mission items. Like the other list fields, it has no fixed
        // count; the loop runs until the next header carries a different number.
        case 10:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Mission> __pbn__Missions = instance.Missions;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Mission> __pbn__Missions_init = __pbn__Missions;
            if (__pbn__Missions == null) __pbn__Missions = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Mission>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Mission item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Mission)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Missions.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The list is attached only after all adjacent Mission items have been read. A failure
            // inside the loop leaves a new list unattached, while an existing list keeps whatever
            // items were added before the failure.
            if(!object.ReferenceEquals(__pbn__Missions_init, __pbn__Missions)) instance.Missions = __pbn__Missions;
            continue;
           }
        // Field 12 fills TargetMethods with TargetingMethod items. The property name and the
        // element type differ, so a search by either name finds only one side. Field 11 has no
        // case and is skipped.
        case 12:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.TargetingMethod> __pbn__TargetMethods = instance.TargetMethods;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.TargetingMethod> __pbn__TargetMethods_init = __pbn__TargetMethods;
            if (__pbn__TargetMethods == null) __pbn__TargetMethods = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.TargetingMethod>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.TargetingMethod item = Read((global::TorlaNex.MightAndMayhem.Client.Data.TargetingMethod)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__TargetMethods.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The TargetMethods property is set only when it was null on entry.
            if(!object.ReferenceEquals(__pbn__TargetMethods_init, __pbn__TargetMethods)) instance.TargetMethods = __pbn__TargetMethods;
            continue;
           }
        // Field 14 fills AssetManifest with GameAssetInfo items. Field 13 has no case and goes to
        // the default branch.
        case 14:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.GameAssetInfo> __pbn__AssetManifest = instance.AssetManifest;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.GameAssetInfo> __pbn__AssetManifest_init = __pbn__AssetManifest;
            if (__pbn__AssetManifest == null) __pbn__AssetManifest = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.GameAssetInfo>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.GameAssetInfo item = Read((global::TorlaNex.MightAndMayhem.Client.Data.GameAssetInfo)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AssetManifest.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The AssetManifest property is replaced only when it started out null.
            if(!object.ReferenceEquals(__pbn__AssetManifest_init, __pbn__AssetManifest)) instance.AssetManifest = __pbn__AssetManifest;
            continue;
           }
        // Field 15 fills Currencies. Its element type, CurrencyTypeModel, is in the Models
        // namespace rather than Data, so its Read overload is a different one from the Data types
        // nearby.
        case 15:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Models.CurrencyTypeModel> __pbn__Currencies = instance.Currencies;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Models.CurrencyTypeModel> __pbn__Currencies_init = __pbn__Currencies;
            if (__pbn__Currencies == null) __pbn__Currencies = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Models.CurrencyTypeModel>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Models.CurrencyTypeModel item = Read((global::TorlaNex.MightAndMayhem.Client.Models.CurrencyTypeModel)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Currencies.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The Currencies property is assigned only for a new list, following the same rule as
            // the other collection fields.
            if(!object.ReferenceEquals(__pbn__Currencies_init, __pbn__Currencies)) instance.Currencies = __pbn__Currencies;
            continue;
           }
        // Field 16 fills BattleBoosts with BattleBoost items. From here to field 30, every number
        // has its own list case, with no gaps.
        case 16:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.BattleBoost> __pbn__BattleBoosts = instance.BattleBoosts;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.BattleBoost> __pbn__BattleBoosts_init = __pbn__BattleBoosts;
            if (__pbn__BattleBoosts == null) __pbn__BattleBoosts = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.BattleBoost>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.BattleBoost item = Read((global::TorlaNex.MightAndMayhem.Client.Data.BattleBoost)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__BattleBoosts.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // An existing BattleBoosts list gains the new items without being reassigned.
            if(!object.ReferenceEquals(__pbn__BattleBoosts_init, __pbn__BattleBoosts)) instance.BattleBoosts = __pbn__BattleBoosts;
            continue;
           }
        // Field 17 fills Items. The loop's local variable for each element is also named item, but
        // it holds a Data.Item here; it is not a separate helper.
        case 17:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Item> __pbn__Items = instance.Items;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Item> __pbn__Items_init = __pbn__Items;
            if (__pbn__Items == null) __pbn__Items = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Item>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Item item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Item)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Items.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The Items property is set only when a list was created in this case.
            if(!object.ReferenceEquals(__pbn__Items_init, __pbn__Items)) instance.Items = __pbn__Items;
            continue;
           }
        // Field 18 fills BattleFlags with BattleFlag items.
        case 18:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.BattleFlag> __pbn__BattleFlags = instance.BattleFlags;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.BattleFlag> __pbn__BattleFlags_init = __pbn__BattleFlags;
            if (__pbn__BattleFlags == null) __pbn__BattleFlags = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.BattleFlag>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.BattleFlag item = Read((global::TorlaNex.MightAndMayhem.Client.Data.BattleFlag)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__BattleFlags.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The BattleFlags property keeps its existing list reference if it had one on entry.
            if(!object.ReferenceEquals(__pbn__BattleFlags_init, __pbn__BattleFlags)) instance.BattleFlags = __pbn__BattleFlags;
            continue;
           }
        // Field 19 fills DailyRewards. Like field 15, its element type comes from the Models
        // namespace rather than Data.
        case 19:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Models.DailyReward> __pbn__DailyRewards = instance.DailyRewards;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Models.DailyReward> __pbn__DailyRewards_init = __pbn__DailyRewards;
            if (__pbn__DailyRewards == null) __pbn__DailyRewards = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Models.DailyReward>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Models.DailyReward item = Read((global::TorlaNex.MightAndMayhem.Client.Models.DailyReward)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__DailyRewards.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The DailyRewards property is assigned only when it was null when this case began.
            if(!object.ReferenceEquals(__pbn__DailyRewards_init, __pbn__DailyRewards)) instance.DailyRewards = __pbn__DailyRewards;
            continue;
           }
        // Field 20 fills Achievements with Achievement items. Alliance achievements are a separate
        // type read under field 26.
        case 20:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Achievement> __pbn__Achievements = instance.Achievements;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Achievement> __pbn__Achievements_init = __pbn__Achievements;
            if (__pbn__Achievements == null) __pbn__Achievements = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Achievement>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Achievement item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Achievement)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Achievements.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The Achievements property is reassigned only for a fresh list.
            if(!object.ReferenceEquals(__pbn__Achievements_init, __pbn__Achievements)) instance.Achievements = __pbn__Achievements;
            continue;
           }
        // Field 21 fills Products with ShopProduct items. Shop bundles are a separate list under
        // field 34.
        case 21:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.ShopProduct> __pbn__Products = instance.Products;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.ShopProduct> __pbn__Products_init = __pbn__Products;
            if (__pbn__Products == null) __pbn__Products = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.ShopProduct>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.ShopProduct item = Read((global::TorlaNex.MightAndMayhem.Client.Data.ShopProduct)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Products.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            if(!object.ReferenceEquals(__pbn__Products_init, __pbn__Products)) instance.Products = __pbn__Products;
            continue;
           }
        // Field 22 fills EmotePackages with EmotePackage items.
        case 22:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.EmotePackage> __pbn__EmotePackages = instance.EmotePackages;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.EmotePackage> __pbn__EmotePackages_init = __pbn__EmotePackages;
            if (__pbn__EmotePackages == null) __pbn__EmotePackages = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.EmotePackage>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.EmotePackage item = Read((global::TorlaNex.MightAndMayhem.Client.Data.EmotePackage)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__EmotePackages.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The EmotePackages property keeps an existing list and receives only a new one.
            if(!object.ReferenceEquals(__pbn__EmotePackages_init, __pbn__EmotePackages)) instance.EmotePackages = __pbn__EmotePackages;
            continue;
           }
        // Field 23 fills CharacterSkins with CharacterSkin items. Characters themselves are read
        // under field 2.
        case 23:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.CharacterSkin> __pbn__CharacterSkins = instance.CharacterSkins;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.CharacterSkin> __pbn__CharacterSkins_init = __pbn__CharacterSkins;
            if (__pbn__CharacterSkins == null) __pbn__CharacterSkins = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.CharacterSkin>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.CharacterSkin item = Read((global::TorlaNex.MightAndMayhem.Client.Data.CharacterSkin)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__CharacterSkins.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The CharacterSkins property is assigned only when it was null on entry.
            if(!object.ReferenceEquals(__pbn__CharacterSkins_init, __pbn__CharacterSkins)) instance.CharacterSkins = __pbn__CharacterSkins;
            continue;
           }
        // Field 24 fills WorldEvents with WorldEvent items. The related duration values arrive
        // separately as scalar fields 35 and 36.
        case 24:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.WorldEvent> __pbn__WorldEvents = instance.WorldEvents;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.WorldEvent> __pbn__WorldEvents_init = __pbn__WorldEvents;
            if (__pbn__WorldEvents == null) __pbn__WorldEvents = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.WorldEvent>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.WorldEvent item = Read((global::TorlaNex.MightAndMayhem.Client.Data.WorldEvent)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__WorldEvents.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The WorldEvents property is reassigned only for a newly created list.
            if(!object.ReferenceEquals(__pbn__WorldEvents_init, __pbn__WorldEvents)) instance.WorldEvents = __pbn__WorldEvents;
            continue;
           }
        // Field 25 fills DailyQuests with DailyQuest items.
        case 25:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.DailyQuest> __pbn__DailyQuests = instance.DailyQuests;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.DailyQuest> __pbn__DailyQuests_init = __pbn__DailyQuests;
            if (__pbn__DailyQuests == null) __pbn__DailyQuests = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.DailyQuest>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.DailyQuest item = Read((global::TorlaNex.MightAndMayhem.Client.Data.DailyQuest)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__DailyQuests.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            if(!object.ReferenceEquals(__pbn__DailyQuests_init, __pbn__DailyQuests)) instance.DailyQuests = __pbn__DailyQuests;
            continue;
           }
        // Field 26 fills AllianceAchievements. Fields 26 to 30 each fill one alliance-related
        // list.
        case 26:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement> __pbn__AllianceAchievements = instance.AllianceAchievements;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement> __pbn__AllianceAchievements_init = __pbn__AllianceAchievements;
            if (__pbn__AllianceAchievements == null) __pbn__AllianceAchievements = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement item = Read((global::TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AllianceAchievements.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The AllianceAchievements property is assigned only for a fresh list.
            if(!object.ReferenceEquals(__pbn__AllianceAchievements_init, __pbn__AllianceAchievements)) instance.AllianceAchievements = __pbn__AllianceAchievements;
            continue;
           }
        // Field 27 fills AllianceBoosts with AllianceBoost items. Plain battle boosts are field
        // 16.
        case 27:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceBoost> __pbn__AllianceBoosts = instance.AllianceBoosts;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceBoost> __pbn__AllianceBoosts_init = __pbn__AllianceBoosts;
            if (__pbn__AllianceBoosts == null) __pbn__AllianceBoosts = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceBoost>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.AllianceBoost item = Read((global::TorlaNex.MightAndMayhem.Client.Data.AllianceBoost)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AllianceBoosts.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The AllianceBoosts property keeps its list reference if one already existed.
            if(!object.ReferenceEquals(__pbn__AllianceBoosts_init, __pbn__AllianceBoosts)) instance.AllianceBoosts = __pbn__AllianceBoosts;
            continue;
           }
        // Field 28 fills AllianceRaids. Their encounters are a separate flat list under field 29,
        // not nested inside each raid by this method.
        case 28:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaid> __pbn__AllianceRaids = instance.AllianceRaids;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaid> __pbn__AllianceRaids_init = __pbn__AllianceRaids;
            if (__pbn__AllianceRaids == null) __pbn__AllianceRaids = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaid>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaid item = Read((global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaid)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AllianceRaids.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The AllianceRaids property is set only when it started as null.
            if(!object.ReferenceEquals(__pbn__AllianceRaids_init, __pbn__AllianceRaids)) instance.AllianceRaids = __pbn__AllianceRaids;
            continue;
           }
        // Field 29 fills AllianceRaidEncounters with AllianceRaidEncounter items.
        case 29:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter> __pbn__AllianceRaidEncounters = instance.AllianceRaidEncounters;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter> __pbn__AllianceRaidEncounters_init = __pbn__AllianceRaidEncounters;
            if (__pbn__AllianceRaidEncounters == null) __pbn__AllianceRaidEncounters = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter item = Read((global::TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AllianceRaidEncounters.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The AllianceRaidEncounters property is reassigned only when a new list was made.
            if(!object.ReferenceEquals(__pbn__AllianceRaidEncounters_init, __pbn__AllianceRaidEncounters)) instance.AllianceRaidEncounters = __pbn__AllianceRaidEncounters;
            continue;
           }
        // Field 30 fills AllianceFlagIcons with AllianceFlagIcon items. This is the last list
        // before the scalar date and time fields.
        case 30:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon> __pbn__AllianceFlagIcons = instance.AllianceFlagIcons;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon> __pbn__AllianceFlagIcons_init = __pbn__AllianceFlagIcons;
            if (__pbn__AllianceFlagIcons == null) __pbn__AllianceFlagIcons = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon item = Read((global::TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__AllianceFlagIcons.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The AllianceFlagIcons property is assigned only for a new list.
            if(!object.ReferenceEquals(__pbn__AllianceFlagIcons_init, __pbn__AllianceFlagIcons)) instance.AllianceFlagIcons = __pbn__AllianceFlagIcons;
            continue;
           }
        // Field 31 is a scalar date. BclHelpers.ReadDateTime decodes protobuf-net's DateTime
        // representation for the current field, and a repeated field 31 overwrites the earlier
        // value.
        case 31:
          if(instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
          instance.ArenaTournamentSeasonEndDate = global::ProtoBuf.BclHelpers.ReadDateTime(source);
          continue;
        // Field 32 is decoded with BclHelpers.ReadTimeSpan into ArenaTournamentSeasonDuration. It
        // is stored independently of field 31, and nothing here checks the two against each other.
        case 32:
          if(instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
          instance.ArenaTournamentSeasonDuration = global::ProtoBuf.BclHelpers.ReadTimeSpan(source);
          continue;
        // Field 33 fills Languages with Language items, using the same append-or-create list
        // pattern as the fields above.
        case 33:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Language> __pbn__Languages = instance.Languages;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Language> __pbn__Languages_init = __pbn__Languages;
            if (__pbn__Languages == null) __pbn__Languages = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.Language>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.Language item = Read((global::TorlaNex.MightAndMayhem.Client.Data.Language)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__Languages.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            if(!object.ReferenceEquals(__pbn__Languages_init, __pbn__Languages)) instance.Languages = __pbn__Languages;
            continue;
           }
        // Field 34 fills ShopBundles with ShopBundle items. It is separate from the Products list
        // in field 21.
        case 34:
          {
            if (instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.ShopBundle> __pbn__ShopBundles = instance.ShopBundles;
            global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.ShopBundle> __pbn__ShopBundles_init = __pbn__ShopBundles;
            if (__pbn__ShopBundles == null) __pbn__ShopBundles = new global::System.Collections.Generic.List<global::TorlaNex.MightAndMayhem.Client.Data.ShopBundle>();
            int fieldNumber = source.FieldNumber;
            do {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::TorlaNex.MightAndMayhem.Client.Data.ShopBundle item = Read((global::TorlaNex.MightAndMayhem.Client.Data.ShopBundle)null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              __pbn__ShopBundles.Add(item);
            }
            while (source.TryReadFieldHeader(fieldNumber));
            // The ShopBundles property is assigned only for a fresh list.
            if(!object.ReferenceEquals(__pbn__ShopBundles_init, __pbn__ShopBundles)) instance.ShopBundles = __pbn__ShopBundles;
            continue;
           }
        // Field 35 sets WorldEventDuration from a TimeSpan. It is a single value, not one per
        // entry in the WorldEvents list.
        case 35:
          if(instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
          instance.WorldEventDuration = global::ProtoBuf.BclHelpers.ReadTimeSpan(source);
          continue;
        // Field 36 sets WorldEventDowntimeDuration the same way. This is the highest field number
        // with a case; any higher number is skipped.
        case 36:
          if(instance == null) { instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
          instance.WorldEventDowntimeDuration = global::ProtoBuf.BclHelpers.ReadTimeSpan(source);
          continue;
        // Handles every field number not listed above.
        default:
          // The instance is still created for an unhandled field. A message containing only
          // unknown fields therefore yields an empty model registered with the reader, just as a
          // known field would.
          if(instance == null)
          {
            instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source);
          }
          // SkipField uses the wire type of the current header to consume exactly that field's
          // bytes, including a whole nested message. Decoding then carries on at the next header
          // instead of failing.
          source.SkipField();
          continue;
      }
    }
    // Covers a message with no fields at all, where the loop body never runs. For example, a
    // zero-length sub-item makes ReadFieldHeader return 0 at once, and an empty model is created
    // here.
    if(instance == null)
    {
      instance = new global::TorlaNex.MightAndMayhem.Client.Models.GameDataModel(); global::ProtoBuf.ProtoReader.NoteObject(instance, source);
    }
    // The result is never null: it is either the caller's instance or one created in a case, in
    // the default branch, or just above. Lists absent from the stream are left exactly as they
    // were on entry.
    return instance;
  }
}
