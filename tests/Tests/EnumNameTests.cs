using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using ScaleformNet;
using Microsoft.Xna.Framework;
using ToMapEditor.Forms;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Tools;
using ToMapEditor.Xna;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// One thing under two names. Levels 61-65 are made in the editor here (a spawn at
    /// (0, 0) over a floor whose top is at y 100) and played from the game's start.
    /// </summary>
    public class EnumNameTests
    {
        private static ListSaveData L
        {
            get { return TestRenderer.Instance.LSD; }
        }

        private static ToolStripMenuItem FindItem(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripItem item in items)
            {
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                if (menu == null)
                    continue;
                if (menu.Text == name)
                    return menu;
                ToolStripMenuItem found = FindItem(menu.DropDownItems, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void Click(MainForm f, string item)
        {
            FindItem(f.MainMenuStrip.Items, item).PerformClick();
            f.Frame();
        }

        private static PropertyGrid Grid(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                PropertyGrid found = c as PropertyGrid ?? Grid(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Sets a property of the object selected in the editor, as its property grid does.</summary>
        private static void Set(MainForm f, string property, object value)
        {
            object selected = Grid(f).SelectedObject;
            TypeDescriptor.GetProperties(selected)[property].SetValue(selected, value);
        }

        /// <summary>Picks a value by the name the property grid's list shows for it.</summary>
        private static void Pick(MainForm f, string property, string shown)
        {
            object selected = Grid(f).SelectedObject;
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(selected)[property];
            List<string> offered = new List<string>();
            foreach (object value in descriptor.Converter.GetStandardValues())
                offered.Add(descriptor.Converter.ConvertToString(value));
            Assert.Single(offered.FindAll(shown.Equals));
            descriptor.SetValue(selected, descriptor.Converter.ConvertFromString(shown));
        }

        /// <summary>The editor on a new level holding the spawn and the floor.</summary>
        private static MainForm NewLevel()
        {
            GameHarness.UseTestContent();
            MainForm f = new MainForm();
            Click(f, "New");
            WorldTag spawn = new WorldTag();
            spawn.name = "Spawn";
            spawn.SpawnPoint = true;
            spawn.primitive = new Rectangle(-25, 25, 50, 50);
            L.worldtags.Add(spawn);
            ToMapShape floor = new ToMapShape();
            floor.name = "Floor";
            foreach (Vector2 corner in new[] { new Vector2(-2000, 100), new Vector2(-2000, 300), new Vector2(2000, 300), new Vector2(2000, 100) })
                floor.vertex.Add(new ToMapVertex { realpositionFloat = corner });
            L.Shape.Add(floor);
            f.Frame();
            return f;
        }

        /// <summary>Saves the level as the editor saves one, as the game's level id.</summary>
        private static void Save(MainForm f, int id)
        {
            f.SaveLevel(PathManager.GetContentPath("Levels\\level" + id + ".xml"));
            f.Close();
            f.Dispose();
        }

        /// <summary>Switches the hero with the debug console's "player id" command.</summary>
        private static Player Character(DrateLin.Game game, Keys id)
        {
            foreach (Keys key in new[] { Keys.OemTilde, Keys.P, Keys.L, Keys.A, Keys.Y, Keys.E, Keys.R, Keys.Space, id, Keys.Enter, Keys.OemTilde })
            {
                GameHarness.Hold(game, key, 1);
                GameHarness.Frames(game, 1);
            }
            GameHarness.Frames(game, 30);
            return game.LevelContainer.m_Player;
        }

        private static void Land(DrateLin.Game game)
        {
            for (int i = 0; i < 120 && !game.LevelContainer.m_Player.isOnGround(); i++)
                game.RunOneFrame();
            GameHarness.Frames(game, 20);
        }

        /// <summary>Runs frames until the object plays the animation (at most four seconds).</summary>
        private static string Until(DrateLin.Game game, GameObject o, string animation)
        {
            for (int i = 0; i < 240 && o.m_apm.GetCurrentAnimationName() != animation; i++)
                game.RunOneFrame();
            return o.m_apm.GetCurrentAnimationName();
        }

        private static int Count(DrateLin.Game game, Type kind)
        {
            int count = 0;
            foreach (GameObject o in game.LevelContainer.m_allObj)
                if (o.GetType() == kind)
                    count++;
            return count;
        }

        // Player states: the state a character sets is the one Player and its call test.

        [Fact]
        public void NylsDashesWhereItIsAimed_UpThenLeft()
        {
            Save(NewLevel(), 61);
            using (DrateLin.Game game = GameHarness.Start(61))
            {
                Player nyls = Character(game, Keys.D4);
                Assert.IsType<Nyls>(nyls);
                // Aimed from the keys (the player's "mouse as target" option off): the first hover aims up.
                game.ControlerManager.m_targetWithMouse = false;
                Vector2 start = nyls.GetCenterPosition();
                GameHarness.Hold(game, Keys.X, 10);
                GameHarness.Frames(game, 10);
                Vector2 moved = nyls.GetCenterPosition() - start;
                Assert.True(moved.Y < -200, "up " + moved);
                Assert.InRange(moved.X, -2f, 2f);

                // Left held while hovering turns the aim a tenth of a radian a frame, from up to left.
                Land(game);
                start = nyls.GetCenterPosition();
                GameHarness.Press(game, Keys.X);
                GameHarness.Hold(game, Keys.Left, 16);
                GameHarness.Release(game, Keys.X);
                GameHarness.Frames(game, 10);
                moved = nyls.GetCenterPosition() - start;
                Assert.True(moved.X < -200, "left " + moved);
                Assert.InRange(moved.Y, -50f, 50f);
            }
        }

        [Fact]
        public void EachCharactersCallFiresAfterALanding()
        {
            Save(NewLevel(), 61);
            using (DrateLin.Game game = GameHarness.Start(61))
            {
                foreach (Keys id in new[] { Keys.D1, Keys.D2, Keys.D3, Keys.D4 })
                {
                    Player hero = Character(game, id);
                    GameHarness.Hold(game, Keys.Space, 5);
                    Land(game);
                    GameHarness.Hold(game, Keys.C, 1);
                    Assert.Equal(hero.GetType().Name + " classic_call", hero.GetType().Name + " " + hero.m_apm.GetCurrentAnimationName());
                    Assert.Equal(500f, hero.FreezeControl);
                }
            }
        }

        [Fact]
        public void LyftFacesLeftWhileWalkingLeftStuckToTheFloor()
        {
            Save(NewLevel(), 61);
            using (DrateLin.Game game = GameHarness.Start(61))
            {
                Player lyft = Character(game, Keys.D2);
                FieldInfo scaleX = typeof(GFXInstance).GetField("m_scaleX", BindingFlags.Instance | BindingFlags.NonPublic);
                float x = lyft.GetCenterPosition().X;
                GameHarness.Press(game, Keys.X);
                GameHarness.Press(game, Keys.Left);
                GameHarness.Frames(game, 30);
                Assert.Equal(PlayerStates.Hooked, lyft.po.m_State);
                Assert.True(lyft.GetCenterPosition().X < x - 100);
                // The sprite is drawn mirrored.
                Assert.Equal(-1f, scaleX.GetValue(lyft.m_apm));
                GameHarness.Release(game, Keys.Left);
                GameHarness.Release(game, Keys.X);
            }
        }

        [Fact]
        public void LeavingAGalleryTheHeroGlides()
        {
            // IlluViewerButton sets FALLING, the name StateMachine gives the glide it starts.
            MainForm f = NewLevel();
            Click(f, "Button");
            Set(f, "m_ButtonType", BUTTON_TYPE.ILLU_VIEWER);
            NextButton exit = new NextButton();
            exit.m_Button = "exit";
            exit.direction = new Vector2(1, 0);
            Set(f, "nextButtonMap", new List<NextButton> { exit });
            L.Buttons[0].primitive = new Rectangle(150, 100, 100, 100);
            Save(f, 65);
            using (DrateLin.Game game = GameHarness.Start(65))
            {
                Player flyn = game.LevelContainer.m_Player;
                GameHarness.Frames(game, 30);
                GameHarness.Press(game, Keys.Right);
                GameHarness.Frames(game, 30);
                Assert.Equal(PlayerStates.READING, flyn.po.m_State);
                // Jump toward the exit: out, gliding down at 0.4 at most, until the landing.
                GameHarness.Hold(game, Keys.Space, 1);
                GameHarness.Frames(game, 3);
                Assert.Equal(PlayerStates.GLIDE, flyn.po.m_State);
                Assert.Equal(0.4f, flyn.speed.Y);
                GameHarness.Release(game, Keys.Right);
                Land(game);
                Assert.Equal(PlayerStates.STAND, flyn.po.m_State);
            }
        }

        // The views: the pet swaps its animations' prefix on a view switch.

        [Fact]
        public void APetSingsAgainAfterOneViewSwitchAndAfterASecond()
        {
            MainForm f = NewLevel();
            Click(f, "Pet");
            Set(f, "scriptId", "Pet1");
            L.pets[0].primitive = new Rectangle(150, 100, 100, 100);
            string name = L.pets[0].name;
            Save(f, 64);
            using (DrateLin.Game game = GameHarness.Start(64))
            {
                GameObject pet = game.LevelContainer.getObjectByName(name);
                Assert.IsType<DrateLin.Actor.Pet.TourneFlyn>(pet);
                GameHarness.Frames(game, 30);
                GameHarness.Hold(game, Keys.Right, 20);
                GameHarness.Press(game, Keys.X);
                Assert.Equal("classic_tourneflyn_chorus", Until(game, pet, "classic_tourneflyn_chorus"));
                GameHarness.Release(game, Keys.X);
                Assert.Equal("classic_tourneflyn_static_chorus", Until(game, pet, "classic_tourneflyn_static_chorus"));
                foreach (string view in new[] { "subtil_", "classic_" })
                {
                    GameHarness.Hold(game, Keys.Tab, 1);
                    GameHarness.Frames(game, 1);
                    Assert.Equal(view + "tourneflyn_static_chorus", pet.m_apm.GetCurrentAnimationName());
                    GameHarness.Press(game, Keys.X);
                    Assert.Equal(view + "tourneflyn_chorus", Until(game, pet, view + "tourneflyn_chorus"));
                    GameHarness.Release(game, Keys.X);
                    Until(game, pet, view + "tourneflyn_static_chorus");
                }
            }
        }

        // Editor to game: a kind saved under the editor's name is the game's kind.

        [Fact]
        public void APetLampadaireAndAPnjSalvaySavedByTheEditorAreALampadaireAndASalvayInTheGame()
        {
            MainForm f = NewLevel();
            Click(f, "Pet");
            Pick(f, "myType", "LAMPADAIRE");
            Click(f, "Pnj");
            Pick(f, "myType", "SALVAY");
            Save(f, 62);
            string saved = File.ReadAllText(PathManager.GetContentPath("Levels\\level62.xml"));
            Assert.Contains("<myType>LAMPADAIRE</myType>", saved);
            Assert.Contains("<myType>SALVAY</myType>", saved);
            using (DrateLin.Game game = GameHarness.Start(62))
            {
                Assert.Equal(1, Count(game, typeof(DrateLin.Actor.Pet.Lampadaire)));
                Assert.Equal(1, Count(game, typeof(DrateLin.Actor.PNJ.Salvay)));
            }
        }

        [Fact]
        public void EachKindTheAddMenuOffersLoadsInTheGameAtItsDefaults()
        {
            MainForm f = NewLevel();
            ToolStripItemCollection kinds = FindItem(f.MainMenuStrip.Items, "Add").DropDownItems;
            Assert.Equal(24, kinds.Count);
            int i = 0;
            foreach (ToolStripItem kind in kinds)
            {
                Camera.Instance.position = new Vector2(-1500 + 150 * i++, 0);
                Click(f, kind.Text);
            }
            Save(f, 63);
            using (DrateLin.Game game = GameHarness.Start(63))
            {
                LevelContainer lc = game.LevelContainer;
                List<string> objects = new List<string>();
                foreach (GameObject o in lc.m_allObj)
                    if (!(o is HitProjectile))
                        objects.Add(o.GetType().Name);
                objects.Sort(string.CompareOrdinal);
                // Particle and sound emitter, checkpoint, collectible (pollen), enemy (a Shooter, firing),
                // Pnj (Graby), pet (TourneFlyn), cache, breakable, button, Box2D object, bubble slot.
                Assert.Equal(new[] { "B2GameObject", "B2Slot", "CheckPoint", "CollectibleScore", "EnvironnementParticle",
                    "EnvironnementParticle", "Graby", "Shooter", "ToMapButton", "TourneFlyn", "gameBreakable", "gameCacheObjet" }, objects);
                // Trigger and trigger shape (hit zones).
                List<string> triggers = new List<string>();
                foreach (List<DrateLin.Trigger.TriggerGeneric> group in lc.m_triggerDictionary.Values)
                    foreach (DrateLin.Trigger.TriggerGeneric trigger in group)
                        triggers.Add(trigger.GetType().Name);
                Assert.Equal(new[] { "HittingTrigger", "HittingTrigger" }, triggers);
                // The floor, the polygon shape and the platform; the rope; the wind current; the spawn and
                // the world tag; the joint (rope-like, a distance joint); the three backgrounds. A body
                // shape only shows on the Box2D object its parentName names, so by default nowhere.
                Assert.Equal(3, lc.m_shape.Count);
                Assert.Single(lc.m_pGrounds);
                Assert.Single(lc.m_drafts);
                Assert.Equal(2, lc.m_worldtags.Count);
                Assert.Single(lc.m_JointList);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { lc.m_pbackgrounds.Count, lc.m_FrontsPlayer.Count, lc.m_FirstFront.Count });
            }
        }
    }
}
