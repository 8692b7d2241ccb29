/*
 * Sends the game's analytics events through FlurryAgent. Each public method names one event after
 * itself and passes its arguments to Log as alternating key and value strings. Log either sends
 * the bare event or first packs those pairs into a dictionary.
 */
using System.Collections.Generic;
using jalriNor.Cs;

/// <summary>
/// The game's analytics events, each sent through FlurryAgent under its own name.
/// </summary>
public class FlurryLogger : Singleton<FlurryLogger> {

    /// <summary>
    /// keysAndValues is read in pairs: even slots are keys, odd slots are their values. A call with
    /// no pairs gets an empty array from params.
    /// </summary>
    private void Log(string eventId, params string[] keysAndValues) {
        // Events with no pairs, such as PlayDailyEvent, go out through the overload without a
        // dictionary.
        if (keysAndValues.Length == 0) {
            FlurryAgent.Instance.logEvent(eventId);
            return;
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // The i + 1 bound drops a trailing key that has no value. For ("Level", "3", "Tag"), i = 0
        // stores Level; at i = 2, 3 < 3 fails and Tag is skipped.
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2) {
            // The indexer is used rather than Add, so a repeated key keeps its last value instead
            // of throwing.
            parameters[keysAndValues[i]] = keysAndValues[i + 1];
        }
        FlurryAgent.Instance.logEvent(eventId, parameters);
    }

    public void EntryPhone(string screen, string androidVersion) {
        Log("EntryPhone", "Screen", screen, "AndroidVersion", androidVersion);
    }

    public void Coins_Consume(string level, string tag) {
        Log("Coins_Consume", "Level", level, "Tag", tag);
    }

    public void Gems_Consume(string level, string tag) {
        Log("Gems_Consume", "Level", level, "Tag", tag);
    }

    public void First_Dollar_Consumed(string type, string dollar) {
        Log("First_Dollar_Consumed", "Type", type, "Dollar", dollar);
    }

    public void Dollar_Consumed(string type, string dollar) {
        Log("Dollar_Consumed", "Type", type, "Dollar", dollar);
    }

    public void WatchVideoAD(string type, string count) {
        Log("WatchVideoAD", "Type", type, "Count", count);
    }

    public void Tutorial_start(string step) {
        Log("Tutorial_start", "Step", step);
    }

    public void Tutorial_Complete(string step) {
        Log("Tutorial_Complete", "Step", step);
    }

    public void Level_Play_First(string level) {
        Log("Level_Play_First", "Level", level);
    }

    public void Level_Play_First_istar(string level) {
        Log("Level_Play_First_istar", "Level", level);
    }

    public void Level_Complete_First(string level) {
        Log("Level_Complete_First", "Level", level);
    }

    public void Level_Complete_First_istar(string level) {
        Log("Level_Complete_First_istar", "Level", level);
    }

    public void Setting_Open(string from) {
        Log("Setting_Open", "From", from);
    }

    public void Setting_Action(string action) {
        Log("Setting_Action", "Action", action);
    }

    public void CoreFunction(string function) {
        Log("CoreFunction", "Function", function);
    }

    public void HPTraining(string type) {
        Log("HPTraining", "Type", type);
    }

    public void Spin(string type) {
        Log("Spin", "Type", type);
    }

    /// <summary>
    /// Takes the first branch of Log, because no pairs are passed.
    /// </summary>
    public void PlayDailyEvent() {
        Log("PlayDailyEvent");
    }

    public void DailyGoldPlan_Open() {
        Log("DailyGoldPlan_Open");
    }

    public void DailyGoldPlan_Purchased(string level) {
        Log("DailyGoldPlan_Purchased", "Level", level);
    }

    public void LimitedOffer_Open() {
        Log("LimitedOffer_Open");
    }

    /// <summary>
    /// minutesLeft is sent as text, so any number is formatted by the caller before it arrives
    /// here.
    /// </summary>
    public void LimitedOffer_Purchased(string minutesLeft) {
        Log("LimitedOffer_Purchased", "MinutesLeft", minutesLeft);
    }

    public void CT_Open() {
        Log("CT_Open");
    }

    public void CT_Input() {
        Log("CT_Input");
    }

    public void CT_Redeem() {
        Log("CT_Redeem");
    }

    public void CT_RedeemOK() {
        Log("CT_RedeemOK");
    }

    /// <summary>
    /// Like the other CT events, it carries no parameters.
    /// </summary>
    public void CT_Share() {
        Log("CT_Share");
    }
}
