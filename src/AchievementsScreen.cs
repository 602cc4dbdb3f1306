/*
 * A UI screen whose Escape handler only writes a debug log line.
 */
using UnityEngine;
using Privador.UI;

public class AchievementsScreen : UIScreen {
    public override void Awake() {
        base.Awake();
        onEscape = delegate() {
            Debug.Log("Achievements OnEscape");
        };
    }
}
