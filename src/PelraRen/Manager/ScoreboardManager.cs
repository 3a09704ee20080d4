/*
 * Keeps a ranked high-score table of name and score pairs in a list and mirrors it into
 * preferences through PrefsUtility, under keys built from a prefix and the slot index, such as
 * "Score Value 0" and "Score Name 0". Awake loads maxScoreEntry slots from preferences, so the
 * list starts with exactly that many entries. AddScore inserts by rank and writes back, and
 * CreateScoreboard seeds fixed entries. PrintScoreboard logs the stored preferences, not the list.
 */
using UnityEngine;
using System.Collections.Generic;
using PelraRen.Utility;

namespace PelraRen.Manager {
  /// <summary>
  /// One row of the table. It is a value type, so entries read from the list are copies.
  /// </summary>
  public struct ScoreboardEntry {
    public string name;
    public int score;
  }

  public class ScoreboardManager : MonoBehaviour {
    public static ScoreboardManager instance;

    /// <summary>
    /// Number of slots loaded, saved and printed. SaveScore reads this many list entries, so the
    /// list must hold at least this many.
    /// </summary>
    [SerializeField]
    private int maxScoreEntry = 10;
    public int MaxScoreEntry {
      get { return maxScoreEntry; }
    }

    [SerializeField]
    private List<ScoreboardEntry> scoreList;
    private const string scoreValuePrefix = "Score Value ";
    private const string scoreNamePrefix = "Score Name ";

    // Use this for initialization
    private void Awake() {
      if (instance == null) {
        instance = this;
      }
      else if (instance != this) {
        Destroy(gameObject);
      }
      DontDestroyOnLoad(gameObject);
      // The list is rebuilt here, so anything set in the inspector is replaced by the stored
      // values.
      scoreList = new List<ScoreboardEntry>();
      LoadScore();
    }

    public void AddScore(ScoreboardEntry newScoreboardEntry) {
      ScoreboardEntry oldScoreboardEntry;
      bool scoreAdded = false;

      // Walks the list from the top and inserts before the first entry with a strictly lower
      // score, so a tie goes after the existing equal scores; with 100, 80, 50, a new 80 lands at
      // index 2.
      for (int i = 0; i < scoreList.Count; i++) {
        oldScoreboardEntry = scoreList[i];
        if (newScoreboardEntry.score > oldScoreboardEntry.score) {
          scoreList.Insert(i, newScoreboardEntry);
          scoreAdded = true;
          break;
        }
      }

      // After an insert, once the list has reached maxScoreEntry, the entry at that index is
      // dropped before saving; with maxScoreEntry 3 and scores 100, 80, 50, adding 90 gives four
      // entries and removes 50. When nothing was inserted, the unchanged list is saved.
      if (scoreAdded) {
        if (scoreList.Count >= maxScoreEntry) {
          scoreList.RemoveAt(maxScoreEntry);
        }
        else 
          return;
      }
      SaveScore();
    }

    public string NameAt(int index) {
      return scoreList[index].name;
    }

    public int ScoreAt(int index) {
      return scoreList[index].score;
    }

    private void SaveScore() {
      string scoreNameReference;
      string scoreValueReference;
      for (int i = 0; i < maxScoreEntry; i++) {
        scoreValueReference = string.Concat(scoreValuePrefix, i);
        scoreNameReference = string.Concat(scoreNamePrefix, i);
        PrefsUtility.SetInt(scoreValueReference, scoreList[i].score);
        PrefsUtility.SetString(scoreNameReference, scoreList[i].name);
      }
    }

    private void LoadScore() {
      string scoreNameReference;
      string scoreValueReference;
      for (int i = 0; i < maxScoreEntry; i++) {
        ScoreboardEntry scoreboardEntry;
        scoreValueReference = string.Concat(scoreValuePrefix, i);
        scoreNameReference = string.Concat(scoreNamePrefix, i);
        scoreboardEntry.score = PrefsUtility.GetInt(scoreValueReference);
        scoreboardEntry.name = PrefsUtility.GetString(scoreNameReference);
        scoreList.Add(scoreboardEntry);
      }
    }

    /// <summary>
    /// Inserts ten fixed entries at indexes 0 to 9, ahead of whatever was loaded, then saves the
    /// first maxScoreEntry of them.
    /// </summary>
    public void CreateScoreboard() {
      ScoreboardEntry scoreboardEntry;
      scoreboardEntry.name = "PlayerOne";
      scoreboardEntry.score = 100001;
      scoreList.Insert(0, scoreboardEntry);
      scoreboardEntry.name = "PlayerTwo";
      scoreboardEntry.score = 90002;
      scoreList.Insert(1, scoreboardEntry);
      scoreboardEntry.name = "PlayerThree";
      scoreboardEntry.score = 80003;
      scoreList.Insert(2, scoreboardEntry);
      scoreboardEntry.name = "PlayerFour";
      scoreboardEntry.score = 70001;
      scoreList.Insert(3, scoreboardEntry);
      scoreboardEntry.name = "PlayerFive";
      scoreboardEntry.score = 60005;
      scoreList.Insert(4, scoreboardEntry);
      scoreboardEntry.name = "PlayerSix";
      scoreboardEntry.score = 50002;
      scoreList.Insert(5, scoreboardEntry);
      scoreboardEntry.name = "PlayerSeven";
      scoreboardEntry.score = 40006;
      scoreList.Insert(6, scoreboardEntry);
      scoreboardEntry.name = "PlayerEight";
      scoreboardEntry.score = 30002;
      scoreList.Insert(7, scoreboardEntry);
      scoreboardEntry.name = "PlayerNine";
      scoreboardEntry.score = 10000;
      scoreList.Insert(8, scoreboardEntry);
      scoreboardEntry.name = "PlayerTen";
      scoreboardEntry.score = 10000;
      scoreList.Insert(9, scoreboardEntry);
      SaveScore();
    }

    public void PrintScoreboard() {
      ConsoleUtility.Clear();
      string scoreboard = "Show all scores:\n";
      string scoreNameReference;
      string scoreValueReference;
      for (int i = 0; i < maxScoreEntry; i++) {
        scoreNameReference = string.Concat(scoreNamePrefix, i);
        scoreValueReference = string.Concat(scoreValuePrefix, i);
        var playerName = PrefsUtility.GetString(scoreNameReference);
        var score = PrefsUtility.GetInt(scoreValueReference);
        scoreboard += playerName + " : " + score + "\n"; 
      }
      NoDebug.Log(scoreboard);
    }
  }
}
