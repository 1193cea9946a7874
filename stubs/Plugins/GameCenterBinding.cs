// Stand-in for the Game Center plug-in: prints what it would show.
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public static class GameCenterBinding {
	public static void showAchievements() {
		Debug.Log("Game Center: achievements");
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) {
		Debug.Log("Game Center: leaderboard, " + timeScope);
	}
}
