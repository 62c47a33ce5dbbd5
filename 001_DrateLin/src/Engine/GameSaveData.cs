/*
 * Keeps one profile's progress: unlocked levels, unlocked bonuses, saved characters, a per-world
 * wing total and a best-result record per level. At the end of a level, SaveLevelData computes the
 * score, merges the run into the matching record and writes the file. writeSaveFile first copies
 * the current file to a backup, then serializes a Hashtable with BinaryFormatter. loadHashTable
 * reads that table back, using the keys "level", "illu", "pnj", "helys" and "levelData" followed
 * by the level id. The character tables in isChallenge, isPNJSaved(int) and getPnjName share the
 * same thirteen level ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DrateLin;
using Microsoft.Xna.Framework;
using ToMapEditor.Tools;
using System.Collections;

namespace DrateLin.Engine
{
    public class GameSaveData
    {
        private Game m_game;

        /// <summary>
        /// Slot used by UnlockBonus when it writes; SaveLevelData writes to the context's slotSave
        /// instead.
        /// </summary>
        private int m_saveFileId;

        public int timer = 0;
        public bool waitingForLeaderboard = false;
        public List<string> leaderboardData = new List<string>();

        public List<string> savedPnj { get; set; }
        public List<string> m_unlockedBonus { get; set; }
        public List<LevelSaveData> m_listLevelSaveData { get; set; }

        public List<int> m_unlockedLevel
        {
            get
            {
                return this.unlockedLevel;
            }
            set
            {
                this.unlockedLevel = value;
            }
        }

        private List<int> unlockedLevel;
        public LevelSaveData tmpSaveData;

        public bool PnjSavedFirstTime = false;

        /// <summary>
        /// Wing total per world, indexed by world number minus one; SaveLevelData needs an entry
        /// for the world it is given.
        /// </summary>
        public List<int> collectedWings = new List<int>();

        public GameSaveData(Game game)
        {
            this.m_game = game;
            m_listLevelSaveData = new List<LevelSaveData>();
            savedPnj = new List<string>();
            m_unlockedBonus = new List<string>();
            m_unlockedLevel = new List<int>();
        }

        public void setFileId(int saveFileId)
        {
            this.m_saveFileId = saveFileId;
        }

        /// <summary>
        /// Do the initialistion of the saving data for a new profil
        /// </summary>
        public void initialiseNewSaveData()
        {
            // Five zeroed entries, one per world, for a fresh profile; loaded profiles get theirs
            // from the "helys" key instead.
            for (int i = 0; i < 5; i++)
            {
                this.collectedWings.Add(0);
            }

        }

        public void UnlockBonus(string bonus)
        {
            // The bonus is stored once, but the single-bonus achievement is requested on every
            // call, and the collection achievement once 35 or more bonuses are held.
            if (!this.isBonusUnlock(bonus))
            {
                this.m_unlockedBonus.Add(bonus);
            }
            this.m_game.unlockAchievment((int)SteamStats.ACHIEVEMENT.VIGNETTE);
            if (this.m_unlockedBonus.Count >= 35)
            {
                this.m_game.unlockAchievment((int)SteamStats.ACHIEVEMENT.COLLEC_VIGNETTE);
            }

            this.writeSaveFile(this.m_saveFileId);
        }

        public bool isBonusUnlock(string bonus)
        {
            return this.m_unlockedBonus.Contains(bonus);
        }

        public bool isLevelUnlock(int level)
        {
            // Levels are treated as unlocked up to the highest valid stored id, so unlocking 23
            // implies that every lower id counts as unlocked.
            return level <= this.getMaxLevelId();
        }

        public void UnlockLevel(int level)
        {
            // Only ids beyond the current maximum are stored, e.g. with maximum 23, adding 12 is
            // ignored and adding 40 is stored even though 40 never becomes the maximum.
            if (!this.isLevelUnlock(level))
            {
                this.m_unlockedLevel.Add(level);
            }
        }

        public int getMaxLevelId()
        {
            // Sorts the stored list in place into descending order, which is also the order then
            // written to disk; e.g. {49, 30, 18} gives 49 (invalid), 30 (invalid), then returns
            // 18; an empty or all-invalid list gives 1.
            this.m_unlockedLevel.Sort();
            this.m_unlockedLevel.Reverse();
            foreach (int i in this.m_unlockedLevel)
            {
                if (this.isValideLevel(i))
                {
                    return i;
                }
            }
            return 1;
        }
        private bool isValideLevel(int level)
        {
            // Ids above 49, multiples of 10 and ids ending in 9 never count as the maximum.
            if (level > 49) return false;
            if (level % 10 == 0) return false;
            if (new List<int>() { 9, 19, 29, 39, 49 }.Contains(level)) return false;
            return true;
        }

        public bool isChallenge(int level)
        {
            return new List<int>() { 1, 4, 7, 12, 14, 16, 22, 24, 26, 32, 34, 36, 47 }.Contains(level);
        }

        public bool isPNJSaved(string name)
        {
            return this.savedPnj.Contains(name);
        }

        public bool isPNJSaved(int LevelId)
        {
            switch (LevelId)
            {
                case 1: return this.savedPnj.Contains("graby");
                case 4: return this.savedPnj.Contains("astep");
                case 7: return this.savedPnj.Contains("salvay");
                case 12: return this.savedPnj.Contains("ylona");
                case 14: return this.savedPnj.Contains("astralZ");
                case 16: return this.savedPnj.Contains("Medy");
                case 22: return this.savedPnj.Contains("safaway");
                case 24: return this.savedPnj.Contains("popaf");
                case 26: return this.savedPnj.Contains("ollon");
                case 32: return this.savedPnj.Contains("korly");
                case 34: return this.savedPnj.Contains("plincty");
                case 36: return this.savedPnj.Contains("Germion");
                case 47: return this.savedPnj.Contains("Bouc");
                default: return false;
            }
        }

        public void savePNJ(string name)
        {
            // PnjSavedFirstTime is raised only when a name is new, and stays raised until
            // clearTmpDatas.
            if (!this.isPNJSaved(name))
            {
                this.savedPnj.Add(name);
                this.PnjSavedFirstTime = true;
            }
        }

        /// <summary>
        /// Check if we already have data for this levels and return true if we have it
        /// </summary>
        /// <param name="levelid">LEvel Id</param>
        /// <param name="levelData">Output : Ref to the save file</param>
        private bool LevelDataContains(int levelid, out LevelSaveData levelData, bool exactNumber = false)
        {
            bool valide;
            foreach (LevelSaveData levelData2 in m_listLevelSaveData)
            {
                // Without exactNumber, records below 50 whose id ends in 8 or 9 answer for their
                // partner instead of themselves: a request for 18 matches the record with id 19,
                // and a request for 19 matches 18. The first match in list order wins.
                valide = levelData2.m_levelID == levelid;
                if (levelData2.m_levelID % 10 == 9 && !exactNumber && levelData2.m_levelID < 50)
                    valide = levelData2.m_levelID - 1 == levelid;
                if (levelData2.m_levelID % 10 == 8 && !exactNumber && levelData2.m_levelID < 50)
                    valide = levelData2.m_levelID + 1 == levelid;

                if (valide)
                {
                    levelData = levelData2;
                    return true;
                }
            }
            levelData = null;
            return false;
        }

        /// <summary>
        /// Calcul the score for a level
        /// 1 pollen =100 points
        /// 1 wings = 1000 points, one more wing when all the pollen is collected
        /// Time : up to 10 000, decreasing linearly over 4 times the reference time once the reference time is passed
        /// Death : 10 000 without death, else 5000 minus 500 by death, 0 past 10 dead
        /// PNJ save : the score is multiplied by 1 + pnj / 3
        /// </summary>
        private void computeScore(LevelContainer levelContainer)
        {
            // Worked example: 40 of 40 pollen raises 3 wings to 4, giving 4000 + 4000; a 90000 ms
            // run against a 60 s reference gives an overrun of 30, so 10000 - 10000*30/240 = 8750;
            // 2 deaths add 4000; 3 pets multiply 20750 by 2, giving 41500.
            CurrentLevelContext levelContext = levelContainer.GameContext.CurrentLevelContext;

            if (levelContext.m_currentLevelPollen == levelContext.m_currentLevelPollenMax)
            {
                // The bonus wing is written into the context itself, so the stored wing count and
                // the world total include it.
                levelContext.m_currentLevelWings++;
            }
            int score = levelContext.m_currentLevelPollen * 100 + levelContext.m_currentLevelWings * 1000;

            //TimeScore
            int timeReference = levelContext.m_currentLevelTimeReference;
            // Time is in milliseconds and the reference in seconds; the overrun is clamped to
            // 0..4x the reference, so the time part runs from 10000 down to 0.
            float time = MathHelper.Clamp(levelContext.m_currentLevelTime / 1000f - timeReference, 0f, 4 * timeReference);

            score += (int)(10000f - (10000f * time / (4 * timeReference)));

            //death
            if (levelContext.m_currentLevelDeathCount==0)
            {
                score += 10000;
            }
            else
            {
                score += (int)MathHelper.Clamp(5000 - levelContext.m_currentLevelDeathCount * 500,0,5000);
            }

            //pet
            score =(int)( score*(1+levelContext.m_nbPetUnlocked*1f /3));

            // Challenge levels in this mode score only the time part, 0 to 10000, ignoring pollen,
            // wings, deaths and pets.
            if (levelContainer.isChallenge && levelContainer.challengeNoobMode)
            {
                time = MathHelper.Clamp(levelContext.m_currentLevelTime / 1000f - timeReference, 0f, 4 * timeReference);
                levelContext.m_currentTotalScore = (int)(10000f - (10000f * time / (4 * timeReference)));
            }
            else
            {
                levelContext.m_currentTotalScore = score;
            }


        }
    
        /// <summary>
        /// Add the current levels data to the saving data, need to be followed by a writeSaveFile
        /// </summary>
        /// <param name="levelId">Level ID</param>
        /// <param name="levelContainer">The current level container</param>
        public void SaveLevelData(int levelId, int worldD, LevelContainer levelContainer)
        {
            // Ids of 50 and above keep whatever m_currentTotalScore the context already holds.
            if (levelId < 50)
            {
                this.computeScore(levelContainer);
            }


            CurrentLevelContext levelContext = levelContainer.GameContext.CurrentLevelContext;
            LevelSaveData levelData;
            // An exact-id lookup keeps one record per id, which writeSaveFile relies on because
            // Hashtable.Add throws on a duplicate key.
            if (this.LevelDataContains(levelId, out levelData, true))
            {
                // Only the improvement over the stored best is added to the world total: best 2
                // and a new 4 adds 2, while a new 1 adds 0 after clamping.
                this.collectedWings[worldD - 1] += (int)MathHelper.Clamp(levelContext.m_currentLevelWings - levelData.m_maxWingCollected, 0, (int)100);
                levelData.m_maxWingCollected = Math.Max(levelData.m_maxWingCollected, levelContext.m_currentLevelWings);
                levelData.m_maxPollenCollected = Math.Max(levelData.m_maxPollenCollected, levelContext.m_currentLevelPollen);
                // Time and deaths keep the lowest value seen; every other field keeps the highest.
                levelData.m_bestTime = Math.Min(levelData.m_bestTime, levelContext.m_currentLevelTime);
                levelData.m_deathCount = Math.Min(levelData.m_deathCount, levelContext.m_currentLevelDeathCount);
                levelData.m_maxPetSaved = Math.Max(levelData.m_maxPetSaved, levelContext.m_nbPetUnlocked);
                levelData.m_bestScore = Math.Max(levelData.m_bestScore, levelContext.m_currentTotalScore);
            }
            else
            {
                levelData = new LevelSaveData();
                this.collectedWings[worldD - 1] += levelContext.m_currentLevelWings;
                levelData.m_levelID = levelId;
                levelData.m_maxWingCollected = levelContext.m_currentLevelWings;
                levelData.m_maxPollenCollected = levelContext.m_currentLevelPollen;
                levelData.m_bestTime = levelContext.m_currentLevelTime;
                levelData.m_deathCount = levelContext.m_currentLevelDeathCount;
                levelData.m_maxPetSaved = levelContext.m_nbPetUnlocked;
                levelData.m_bestScore = levelContext.m_currentTotalScore;
                this.m_listLevelSaveData.Add(levelData);
            }
            // The file is written here to the context's slot, not to m_saveFileId.
            this.writeSaveFile(levelContainer.GameContext.slotSave);
        }

        /// <summary>
        /// Save temporary lvel data to be added after the mapEditorEnd
        /// </summary>
        /// <param name="levelContext">The current level context</param>
        public void SaveTmpData(CurrentLevelContext levelContext)
        {
            this.tmpSaveData = new LevelSaveData();
            this.tmpSaveData.m_maxWingCollected = levelContext.m_currentLevelWings;
            this.tmpSaveData.m_maxPollenCollected = levelContext.m_currentLevelPollen;
            this.tmpSaveData.m_bestTime = levelContext.m_currentLevelTime;
            this.tmpSaveData.m_deathCount = levelContext.m_currentLevelDeathCount;
            this.tmpSaveData.m_maxPetSaved = levelContext.m_nbPetUnlocked;
            this.tmpSaveData.m_bestScore = levelContext.m_currentTotalScore;
        }

        /// <summary>
        /// Return the temporary lvel data
        /// </summary>
        public LevelSaveData getTmpLevelData()
        {
            return this.tmpSaveData;
        }

        /// <summary>
        /// Write the data into a binary file
        /// </summary>
        public void writeSaveFile(int saveID)
        {
            // Sets the UI autosave timer to 3500 before writing.
            this.m_game.UiManager.AutoSaveTimer = 3500;
            if (File.Exists(PathManager.GetContentPath("Config\\slot" + saveID + @"\saveFile.dat")))
            {
                // The previous file becomes saveBackupFile.dat, overwriting any older backup,
                // before FileMode.Create empties the main file.
                File.Copy(PathManager.GetContentPath("Config\\slot" + saveID + @"\saveFile.dat"), PathManager.GetContentPath("Config\\slot" + saveID + @"\saveBackupFile.dat"), true);
            }

            BinaryFormatter binFormat = new BinaryFormatter();
            FileStream fStream = new FileStream(PathManager.GetContentPath("Config\\slot" + saveID + @"\saveFile.dat"), FileMode.Create);

            Hashtable table = new Hashtable();
            table.Add("level", this.m_unlockedLevel);
            table.Add("illu", this.m_unlockedBonus);
            table.Add("pnj", this.savedPnj);
            table.Add("helys",this.collectedWings);
            foreach (LevelSaveData levelData in m_listLevelSaveData)
            {
                //data
                string data = levelData.m_bestScore + ";" + levelData.m_bestTime + ";" + levelData.m_deathCount + ";" + levelData.m_maxPollenCollected + ";" + levelData.m_maxWingCollected + ";" + levelData.m_maxPetSaved;
                table.Add("levelData" + levelData.m_levelID, data);
            }

            try
            {
                binFormat.Serialize(fStream, table);
            }
            catch (SerializationException e)
            {
                // Failures are logged and rethrown; the finally block still closes the stream,
                // leaving a partly written file, while the backup keeps the previous contents.
                Console.WriteLine("Failed to serialize. Reason: " + e.Message);
                
                throw;
            }
            finally
            {
                fStream.Close();
            }
        }

        internal void loadHashTable(Hashtable datas)
        {
            foreach (string key in datas.Keys)
            {
                switch (key)
                {
                    case "level":
                        // Levels pass through UnlockLevel, so with the stored descending list [23,
                        // 9, 5, 1] only 23 is kept and the lower ids are implied by it.
                        List<int> levels = datas[key] as List<int>;
                        foreach (int level in levels)
                        {
                            this.UnlockLevel(level);
                        }
                        continue;
                    case "illu":
                        List<string> illu = datas[key] as List<string>;
                        foreach (string img in illu)
                        {
                            // Bonuses and wing totals are appended as they stand, with no
                            // duplicate check.
                            this.m_unlockedBonus.Add(img);
                        }
                        continue;
                    case "pnj":
                        List<string> pnjs = datas[key] as List<string>;
                        foreach (string pnj in pnjs)
                        {
                            this.savePNJ(pnj);
                        }
                        continue;
                    case "helys":
                        List<int> helys = datas[key] as List<int>;
                        foreach (int hely in helys)
                        {
                            this.collectedWings.Add(hely);
                        }
                        continue;
                }
                // Any other key is treated as "levelData" (9 characters) followed by the level id.
                string sub = key.Substring(9);
                int LevelId = -1;
                if (int.TryParse(sub, out LevelId))
                {
                    LevelSaveData levelData = new LevelSaveData();
                    levelData.m_levelID = LevelId;
                    string data = datas[key] as string;
                    string[] subData = data.Split(';');
                    bool valide = int.TryParse(subData[0], out levelData.m_bestScore);
                    valide &= int.TryParse(subData[1], out levelData.m_bestTime);
                    valide &= int.TryParse(subData[2], out levelData.m_deathCount);
                    valide &= int.TryParse(subData[3], out levelData.m_maxPollenCollected);
                    valide &= int.TryParse(subData[4], out levelData.m_maxWingCollected);
                    valide &= int.TryParse(subData[5], out levelData.m_maxPetSaved);

                    // A record is added only if all six fields parse as integers.
                    if (valide)
                    {
                        this.m_listLevelSaveData.Add(levelData);
                    }
                }
            }
        }

        public LevelSaveData getLevelSaveData(int levelId, bool exactId = false)
        {
            LevelSaveData levelData;
            if (this.LevelDataContains(levelId, out levelData, exactId))
            {
               return levelData;
            }
            else
            {
                // The fresh record is not added to the list, so changes to it are not saved.
                return new LevelSaveData();
            }
        }

        internal string getPnjName(int levelID)
        {
            // The same id-to-name table as isPNJSaved(int).
            switch (levelID)
            {
                case 1: return "graby";
                case 4: return "astep";
                case 7: return "salvay";
                case 12: return "ylona";
                case 14: return "astralZ";
                case 16: return "Medy";
                case 22: return "safaway";
                case 24: return "popaf";
                case 26: return "ollon";
                case 32: return "korly";
                case 34: return "plincty";
                case 36: return "Germion";
                case 47: return "Bouc";
                default: return "";
            }
        }

        internal void clearTmpDatas()
        {
            // Resets the flag raised by savePNJ when a new character is saved.
            this.PnjSavedFirstTime = false;
        }
    }
}
