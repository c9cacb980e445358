/*
 * Loads every level asset under the Levels resources folder into a lazily created singleton,
 * groups the levels by difficulty category, sorts each group by level number, and answers lookups
 * by category and number. Failed lookups are logged and return null or zero instead of throwing.
 * LevelsStats walks the same grouped levels to count wins and find the shortest and longest
 * recorded completion times, then formats them as display lines. Building a LevelsStats can also
 * send a game-completed notification once for each new higher total.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelsManager
{
		private static  LevelsManager _instance;
		private Dictionary<Level.Categories, List<Level>> levels;
		
		private LevelsManager ()
		{
				levels = new  Dictionary<Level.Categories, List<Level>> ();
		}
	
		public static LevelsManager instance {
				get {
						if (_instance == null) {
								_instance = new LevelsManager ();
						}
						return _instance;
				}
		}

		public bool loadLevels ()
		{
				try {
						//retrieving all available Level packages
						UnityEngine.Object[] levelsArray = Resources.LoadAll ("Levels");
						// The dictionary is never cleared, so calling this again appends a second
						// copy of every level.
						foreach (UnityEngine.Object avaibleLevel in levelsArray) {
								Level tempLevel;
								try {
										tempLevel = new Level (avaibleLevel as TextAsset);
								} catch (Exception e) {
										Logger.debugLog (e.ToString ());
										continue;
								}
								// A stored time under "rec_" plus the hash is what marks a level
								// won; assigning completionTime writes the same value back.
								bool isWon = EncryptedPlayerPrefs.HasKey ("rec_" + tempLevel.hash);
								if (isWon) {
										int elapsedTime = EncryptedPlayerPrefs.GetInt ("rec_" + tempLevel.hash);
										tempLevel.won = isWon;
										tempLevel.completionTime = elapsedTime;
								}
								if (!levels.ContainsKey (tempLevel.packageCategory)) {
										levels.Add (tempLevel.packageCategory, new List<Level> ());		
								}
								try {
										levels [tempLevel.packageCategory].Add (tempLevel);
								} catch (Exception e) {
										Logger.debugLog (e.ToString ());
										continue;
								}
								// The TextAsset constructor leaves unloading to the caller, so
								// each parsed asset is unloaded here once its Level is kept.
								Resources.UnloadAsset (avaibleLevel);
						}
						//punctual sorting on numbers
						foreach (List<Level> categoryLevelsList in levels.Values) {
								// Orders each category by ascending number; List.Sort is not
								// stable, so levels sharing a number may come out in either order.
								categoryLevelsList.Sort (delegate(Level x, Level y) {
										return x.number.CompareTo (y.number);
								});
						}
						return true;
				} catch (Exception e) {
						Logger.debugLog (e.ToString ());
						return false;
				}
		}

		public ReadOnlyCollection<Level> getLevelsByCategory (Level.Categories category)
		{
				try {
						// A category with no loaded levels throws KeyNotFoundException, which is
						// caught here to return null.
						return levels [category].AsReadOnly ();
				} catch {
						return null;
				}
		}

		public Level getLevel (int number, Level.Categories category)
		{
				try {
						// A linear search returns the first level with that number, or null if
						// there is none or the category is absent.
						foreach (Level level in levels[category]) {
								if (level.number == number) {
										return level;
								}
						}
						return null;	
				} catch (Exception e) {
						Logger.debugLog (e.ToString ());
						return null;
				}
				
		}

		public int getLevelsCount (Level.Categories category)
		{
				try {
						return levels [category].Count;
				} catch (Exception e) {
						Logger.debugLog (e.ToString ());
						return 0;
				}		
		}

		public int getLevelsCount ()
		{
				// This counts the categories present, not the levels; e.g. levels only in Easy and
				// Hard give 2.
				return levels.Count;
		}
		
		public Level.Categories getLevelsMinimumCategory ()
		{
				return Level.Categories.Easiest;
		}
		
		public Level.Categories getLevelsMaximumCategory ()
		{
				return Level.Categories.Hardest;
		}
		
		public LevelsStats getStats()
		{
				// The constructor always sets levels, so this builds a fresh LevelsStats on every
				// call.
				if (levels == null) {
						return null;
				}
				LevelsStats stats = new LevelsStats (levels);
				return stats;
		}
}

public class LevelsStats
{
		/**
		 * The separator used in the output list of strings
		 */
		public static string separator = "     ";

		/**
		 * Levels won by Categories
		 */
		public Dictionary<Level.Categories, int> levelsWonByCategory;
		/**
		 * Levels won
		 */
		public int levelsWon;
		/**
		 * The level with the best completion time
		 */
		public Level bestCompletionTimeLevel;
		/**
		 * The level with the worst completion time
		 */
		public Level worstCompletionTimeLevel;
		/**
		 * The Completion rate
		 */
		public double completionRate;
		/**
		 * The total number of levels
		 */
		public int totalLevels;
		/**
		 * The total number of available levels
		 */
		public int realLevelsAvailable;

		protected static string gameCompletedLevelsNumberAnalytics = "gameCompletedLevelsNumberAnalytics";

		public LevelsStats (Dictionary<Level.Categories, List<Level>> levels)
		{
				if (levels == null) {
						throw new Exception ("LevelsStats - level dictionaty is null");
				}
				levelsWonByCategory = new Dictionary<Level.Categories, int> ();

				computeStats (levels);

				// The notification fires only when every level is won and the stored count is
				// below the current one, so it is sent once for each new higher total.
				if (levelsWon == realLevelsAvailable) {
						if (EncryptedPlayerPrefs.GetInt (gameCompletedLevelsNumberAnalytics) < levelsWon) {
								EncryptedPlayerPrefs.SetInt (gameCompletedLevelsNumberAnalytics, levelsWon);
								Hashtable levelsData = new Hashtable ();
								levelsData.Add ("levels", levelsWon);					
								NotificationCenter.instance.sendNotify ("GaGameCompleted", levelsData);
						}
				}
		}

		/**
	 * Computes the stats of the given levels
	 */
		private void computeStats (Dictionary<Level.Categories, List<Level>> levels)
		{

				// Starting best at int.MaxValue and worst at 0 lets the first won level set both;
				// strict comparisons keep the earliest level on ties, and a won time of 0 never
				// becomes worst.
				int bestCompletionTime = int.MaxValue;

				int worstCompletionTime = 0;

				foreach (KeyValuePair<Level.Categories, List<Level>> pair in levels) {
						int levelsWonInPackage = 0;

						foreach (Level currentLevel in pair.Value) {
								if (currentLevel.won) {
										if (currentLevel.completionTime < bestCompletionTime) {
												bestCompletionTime = currentLevel.completionTime;
												bestCompletionTimeLevel = currentLevel;
										}
										if (currentLevel.completionTime > worstCompletionTime) {
												worstCompletionTime = currentLevel.completionTime;
												worstCompletionTimeLevel = currentLevel;
										}
										levelsWonInPackage++;
										levelsWon++;
								}
								// realLevelsAvailable and totalLevels are incremented together, so
								// they always end equal.
								realLevelsAvailable ++;
								totalLevels ++;
						}

						levelsWonByCategory.Add (pair.Key, levelsWonInPackage);

				}

				// E.g. 3 won out of 8 gives 37.5; with no levels at all this is 0/0 in double
				// arithmetic, which gives NaN.
				completionRate = ((double)levelsWon / (double)realLevelsAvailable) * 100;
		}

		/**
		 * Computes a list of string describing the current stats
		 */
		public List<string> toStringList ()
		{
				
				List<string> statList = new List<string> ();
				
				// With no wins the list holds only the welcome line.
				if (this.levelsWon == 0) {
						statList.Add ("Welcome! Test your skills and find all the treasure chests!");
						return statList;
				}
				
				statList.Add ("Completed maps: " + this.levelsWon + separator);
				
				statList.Add ("Completion rate: " + this.completionRate.ToString ("N2") + "%" + separator);
				
				string completedByCategory = string.Empty;

				List<Level.Categories> catList = levelsWonByCategory.Keys.ToList ();

				// Sorting by the enum's underlying value puts the categories from Easiest to
				// Hardest, all in one concatenated line.
				catList.Sort ();

				foreach (Level.Categories cat in catList) {
						completedByCategory += " Completed " + cat.ToString () + " maps: " + levelsWonByCategory [cat] + separator; 

				}

				statList.Add (completedByCategory);

				if (this.bestCompletionTimeLevel != null) {
						statList.Add ("Shortest completion time: " + this.bestCompletionTimeLevel.completionTime + " seconds" + separator);
				}
				
				if (this.worstCompletionTimeLevel != null) {
						statList.Add ("Longest completion time: " + this.worstCompletionTimeLevel.completionTime + " seconds" + separator);
				}

				// Each mark counter reads as 0 when nothing is stored.
				int tileEmptyMarkedCount = EncryptedPlayerPrefs.GetInt (EncryptedPlayerPrefs.tileEmptyMarkedCount, 0, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
				int tileFullMarkedCount = EncryptedPlayerPrefs.GetInt (EncryptedPlayerPrefs.tileFullMarkedCount, 0, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);

				int tileEmptySuppMarkedCount = EncryptedPlayerPrefs.GetInt (EncryptedPlayerPrefs.tileSuppEmptyMarkedCount, 0, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
				int tileFullSuppMarkedCount = EncryptedPlayerPrefs.GetInt (EncryptedPlayerPrefs.tileSuppFullMarkedCount, 0, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);

				statList.Add ("Marks placed: " + (tileEmptyMarkedCount + tileFullMarkedCount) + separator);

				statList.Add ("Supposition used: " + (tileEmptySuppMarkedCount + tileFullSuppMarkedCount) + separator);
				
				return statList;
				
		}
}
