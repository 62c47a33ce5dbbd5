/*
 * Writes a level file holding one wall in group 0 and two doors in group 5, starts the game and
 * sends it to that level, then checks how LevelContainer's name look-ups and group sizes change
 * when a group is killed and spawned again, or when an object is flagged for removal. The
 * constructor builds a fresh game for each test and Dispose disposes it, so no level state carries
 * from one test to the next.
 */
using System;
using System.Linq;
using DrateLin.Actor;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Tools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// LevelContainer's look-ups and groups, on a level saved as the editor saves it and loaded
    /// the way the game loads a level (NextLevel, then frames).
    /// </summary>
    public class GameLevelTests : IDisposable
    {
        private const int LevelId = 65;
        private readonly DrateLin.Game m_game;

        public GameLevelTests()
        {
            // Content paths resolve against the test output folder, so the file written below is
            // the one the game loads.
            typeof(PathManager).GetField("ExePath").SetValue(null, AppDomain.CurrentDomain.BaseDirectory);
            ListSaveData lsd = new ListSaveData();
            lsd.breakables.Add(breakable("wall", 0, 0));
            lsd.breakables.Add(breakable("door", 5, 200));
            lsd.breakables.Add(breakable("door", 5, 400));
            // Saved before the game exists, so NextLevel(65) finds the file already on disk.
            XmlSerializable.SaveToFile(lsd, PathManager.GetContentPath("Levels\\level" + LevelId + ".xml"));

            m_game = new DrateLin.Game();
            m_game.m_SteamWrapper = new SteamNet.SteamWrapper();
            m_game.RunOneFrame();
            m_game.NextLevel(LevelId);
            // Waits at most 100 frames for level 65 in the GAME state; the constructor does not
            // check that it got there.
            for (int i = 0; i < 100 && (m_game.LevelContainer.m_levelId != LevelId || m_game.GameState != GameState.GAME); i++)
                m_game.RunOneFrame();
        }

        public void Dispose()
        {
            m_game.Dispose();
        }

        private static Breakable breakable(string name, int groupe, int x)
        {
            // Both doors share the name "door" and differ only in x (200 and 400), giving two
            // objects for one name.
            return new Breakable { name = name, filenameFullpath = "breakable.png", m_groupe = groupe, primitive = new Rectangle(x, -1000, 64, 64), BackPlayer = true };
        }

        private LevelContainer Level
        {
            get { return m_game.LevelContainer; }
        }

        [Fact]
        public void KilledGroup_LeavesPlayButIsKeptToSpawnAgain()
        {
            // Adding group 5 and running a frame spawns the doors before they are killed.
            Level.m_remoteLoadGroup.Add(5);
            m_game.RunOneFrame();
            Level.killGroup(5);
            Assert.Null(Level.getObjectByName("door"));
            Assert.All(Level.getgroupe(5), o => Assert.Null(o.m_body));
            // Killed objects lose their bodies but stay in the group, so its size is still 2.
            Assert.Equal(2, Level.GetGroupeSize(5));

            Level.m_remoteLoadGroup.Add(5);
            m_game.RunOneFrame();
            Assert.Equal(2, Level.getObjectsByName("door").Count);
        }

        [Fact]
        public void ObjectMarkedToRemove_LeavesTheLevelForGood()
        {
            // The flag takes effect on the next frame; after it, the wall is gone from the name
            // look-up, the dictionary and group 0.
            Level.getObjectByName("wall").po.ToRemove = true;
            m_game.RunOneFrame();
            Assert.Null(Level.getObjectByName("wall"));
            Assert.Null(Level.GetObjInDictionnary("wall"));
            Assert.Equal(0, Level.GetGroupeSize(0));
        }
    }
}
