public partial class Account
{
    /// <summary>
    /// Ids come in blocks of a thousand. The leading digits pick the speaker or event and the last
    /// digits give the step, so Urmuk_3_MidBattle = 3003 is block 3, step 3. Block 1 stops at step
    /// 5. Blocks 2 to 6 add a sixth step, MapEnter.
    /// </summary>
    public enum Dialogues
    {
        LordBot_1_Midmap = 1001,
        LordBot_2_BattleStart = 1002,
        LordBot_3_MidBattle = 1003,
        LordBot_4_Defeated = 1004,
        LordBot_5_PostChest = 1005,
        Big_Chief_1_Midmap = 2001,
        Big_Chief_2_BattleStart = 2002,
        Big_Chief_3_MidBattle = 2003,
        Big_Chief_4_Defeated = 2004,
        Big_Chief_5_PostChest = 2005,
        Big_Chief_6_MapEnter = 2006,
        Urmuk_1_Midmap = 3001,
        Urmuk_2_BattleStart = 3002,
        Urmuk_3_MidBattle = 3003,
        Urmuk_4_Defeated = 3004,
        Urmuk_5_PostChest = 3005,
        Urmuk_6_MapEnter = 3006,
        Faceless_Knight_1_Midmap = 4001,
        Faceless_Knight_2_BattleStart = 4002,
        Faceless_Knight_3_MidBattle = 4003,
        Faceless_Knight_4_Defeated = 4004,
        Faceless_Knight_5_PostChest = 4005,
        Faceless_Knight_6_MapEnter = 4006,
        Banditron_1_Midmap = 5001,
        Banditron_2_BattleStart = 5002,
        Banditron_3_MidBattle = 5003,
        Banditron_4_Defeated = 5004,
        Banditron_5_PostChest = 5005,
        Banditron_6_MapEnter = 5006,
        KingDragon_1_Midmap = 6001,
        KingDragon_2_BattleStart = 6002,
        KingDragon_3_MidBattle = 6003,
        KingDragon_4_Defeated = 6004,
        KingDragon_5_PostChest = 6005,
        KingDragon_6_MapEnter = 6006,
        QuestBot_1_Castle1 = 7001,
        QuestBot_2_Castle2 = 7002,
        QuestBot_3_Castle3 = 7003,
        QuestBot_4_Castle4 = 7004,
        QuestBot_5_Castle5 = 7005,
        QuestBot_6_Castle6 = 7006,
        QuestBot_7_Castle7 = 7007,
        /// <summary>
        /// Blocks 8 to 11 share one five-step pattern and differ only in the leading digits, for
        /// example 8003 and 10003.
        /// </summary>
        WolfEvent_1_WorldMap = 8001,
        WolfEvent_2_FirstWaveStart = 8002,
        WolfEvent_3_BattleStartRandom = 8003,
        WolfEvent_4_PlayerDefeatRandom = 8004,
        WolfEvent_5_PlayerVictoryRandom = 8005,
        OrcEvent_1_WorldMap = 9001,
        OrcEvent_2_FirstWaveStart = 9002,
        OrcEvent_3_BattleStartRandom = 9003,
        OrcEvent_4_PlayerDefeatRandom = 9004,
        OrcEvent_5_PlayerVictoryRandom = 9005,
        RobotEvent_1_WorldMap = 10001,
        RobotEvent_2_FirstWaveStart = 10002,
        RobotEvent_3_BattleStartRandom = 10003,
        RobotEvent_4_PlayerDefeatRandom = 10004,
        RobotEvent_5_PlayerVictoryRandom = 10005,
        DragonEvent_1_WorldMap = 11001,
        DragonEvent_2_FirstWaveStart = 11002,
        DragonEvent_3_BattleStartRandom = 11003,
        DragonEvent_4_PlayerDefeatRandom = 11004,
        DragonEvent_5_PlayerVictoryRandom = 11005,
        WatchtowerTutorials_Mission1 = 12001,
        WatchtowerTutorials_Mission2 = 12002,
        WatchtowerTutorials_Mission3 = 12003,
        WatchtowerTutorials_Mission4 = 12004
    }

    /// <summary>
    /// The value 0 has two names, NONE and None. They are the same value, so comparisons with
    /// either one give the same result.
    /// </summary>
    public enum FriendRequestTypes
    {
        NONE = 0,
        CONTEXTUAL = 1,
        MANUAL = 2,
        None = NONE
    }

    /// <summary>
    /// Copies the new count into Tokens each time GameOperations raises OnEventTokensModified, as
    /// long as the subscription is active.
    /// </summary>
    private void OnEventTokensModified(int newValue)
    {
        Tokens = newValue;
    }

    private void Init_WorldEvents()
    {
        // Each call adds another subscription. Calling this twice without Reset_WorldEvents in
        // between makes the handler run twice for every change.
        GameOperations.OnEventTokensModified += OnEventTokensModified;
    }

    private void Reset_WorldEvents()
    {
        // The event is static, so without this unsubscribe it keeps a reference to this Account
        // and keeps writing to its Tokens.
        GameOperations.OnEventTokensModified -= OnEventTokensModified;
    }
}
