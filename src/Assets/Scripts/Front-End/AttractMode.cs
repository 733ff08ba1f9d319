/*
 * Counts frames of idle time and, once the count reaches _idleTime, disables itself and starts a
 * match with every player slot filled by an AI of random level and random character, on a random
 * level scene. Reset zeroes the count.
 */
using UnityEngine;

public class AttractMode : MonoBehaviour {
    //seconds of no menu input on the main menu before an AI-only match starts
    public float _idleTime = 30f;

    private float idleCount;

    public void Reset() {
        idleCount = 0f;
    }

    void Update() {
        idleCount += Time.deltaTime;
        if (idleCount >= _idleTime) {
            enabled = false;
            StartAttractMode();
        }
    }

    void StartAttractMode() {
        Game game = Game.inst;
        for (int i = 0; i < game.players.Length; i++) {
            game.players[i].InGame = true;
            game.players[i].IsAI = true;
            game.players[i].AILevel = (AILevel)Random.Range(0, 3);
            game.players[i].characterRef = game.characters[Random.Range(0, game.characters.Length)];
        }
        game.isSinglePlayer = false;
        game.selectedCount = game.players.Length;
        // Integer Random.Range excludes its maximum, so the scene is inGameStart through
        // inGameStart + inGameLength - 1, and AILevel 0..2 covers all three levels.
        game.LoadGameMulti(SceneNumbers.inGameStart + Random.Range(0, SceneNumbers.inGameLength), true);
    }
}
