// Stand-ins for the outside services that the game calls: plain.
// Chartboost: the ad service. Social (in UnityEngine): the leaderboard's sign-in service.
// DebugExtension: an asset-store drawing helper.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Chartboost {
    static readonly HashSet<string> cached = new HashSet<string>();

    public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool debug) { }
    public static void cacheInterstitial(string location) { cached.Add(location); }

    public static void showInterstitial(string location) {
        if (cached.Remove(location)) Debug.Log("Chartboost: interstitial shown for location " + location);
    }
}

public static class DebugExtension {
    // A circle round position in the plane across up, drawn with Debug.DrawLine.
    public static void DrawCircle(Vector3 position, Vector3 up, Color color, float radius = 1f) {
        Vector3 axis = up.normalized, side = Vector3.Cross(axis, Mathf.Abs(axis.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
        Vector3 last = position + side * radius;
        for (int i = 1; i <= 36; i++) {
            Vector3 next = position + Quaternion.AngleAxis(i * 10, axis) * side * radius;
            Debug.DrawLine(last, next, color);
            last = next;
        }
    }
}

namespace UnityEngine {
    public static class Social {
        public class LocalUser {
            public string userName = Environment.UserName, id = "local";
            public bool underage, authenticated;
            public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        }

        public static readonly LocalUser localUser = new LocalUser();
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            if (localUser.authenticated && (!best.TryGetValue(board, out long old) || score > old)) best[board] = score;
            callback(localUser.authenticated);
        }

        /// <summary>
        /// Prints each board's best score to the log, where Unity shows the platform's leaderboard
        /// screen. Only scores reported after sign-in appear.
        /// </summary>
        public static void ShowLeaderboardUI() {
            foreach (KeyValuePair<string, long> b in best) Debug.Log("Leaderboard " + b.Key + ": " + localUser.userName + " " + b.Value);
        }
    }
}
