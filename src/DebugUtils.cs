using UnityEngine;

// Debug switches of the game scene, set in the inspector
public class DebugUtils : MonoBehaviour {
    private static DebugUtils instance;

    public bool useDebug;
    public CurrentGame debugGame;
    public bool usefakeDeck;
    public DeckPrefab fakeDeck;
    public bool showAICards;
    public bool AiPlayAlong;

    public static DebugUtils Get() {
        return instance;
    }

    void Awake() {
        instance = this;
    }
}
