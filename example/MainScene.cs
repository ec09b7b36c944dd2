using UnityEngine;

/// <summary>The Main scene.</summary>
public static class MainScene {
    public static void Build() {
    }
}
