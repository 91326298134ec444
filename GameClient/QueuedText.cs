/// <summary>
/// Holds one queued text entry: an ability effect, an amount, a type and a trigger, plus an
/// optional icon, source and source language id that default to empty strings and zero.
/// </summary>
public class QueuedText {
    public BattleAbilityEffect Effect;
    public QueuedTextTypes Type;
    public QueuedTextTriggers Trigger;
    public float Amount;
    public string Icon;
    public string Source;
    public int SourceLanguageId;
    public QueuedText(BattleAbilityEffect effect, float amount, QueuedTextTypes type, QueuedTextTriggers trigger, string icon = "", string source = "", int sourceLanguageId = 0) {
        this.Effect = effect;
        this.Amount = amount;
        this.Type = type;
        this.Trigger = trigger;
        this.Icon = icon;
        this.Source = source;
        this.SourceLanguageId = sourceLanguageId;
    }
}
