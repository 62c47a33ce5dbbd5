/*
 * Plays real levels through GameHarness one frame at a time, pressing keys and checking the state
 * of pets, PNJs, Graby, the shooter and environment particles. Each test starts its own game
 * inside a using block, so the game is disposed when the test ends. Sing, Walk and AnswerNoob move
 * Flyn, press keys or answer a movie, and each leaves every key released with extra frames run
 * before the caller asserts. Text, Fx and Fx3D read movie variables and sound events, partly by
 * reflection on non-public fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Pet;
using DrateLin.Actor.PNJ;
using DrateLin.Engine.ToMapParticule;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using ScaleformNet;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// The level's inhabitants: pets (level 21), PNJs (level 22, a challenge), Graby's
    /// tutorial (levels 1 and 24), enemies (level 23) and environment particles (level 24).
    /// </summary>
    public class InhabitantTests
    {
        /// <summary>
        /// Every Sing call puts Flyn's centre at this Y, so only the X changes with the target.
        /// </summary>
        private const float StandingY = 79.5f;

        [Fact]
        public void EachPetKindStandsAndItsFirstSingUnlocksItAndShowsItsPollen()
        {
            using (DrateLin.Game game = GameHarness.Start(21))
            {
                var context = game.GameContext.CurrentLevelContext;
                List<pet> pets = game.LevelContainer.m_allObj.OfType<pet>().ToList();
                // Positions are recorded before any frame runs, so any later drift of a pet shows
                // up in the check below.
                Dictionary<pet, Vector2> placed = pets.ToDictionary(p => p, p => p.GetCenterPosition());
                GameHarness.Frames(game, 30);
                Assert.Equal(15, pets.Count);
                foreach (pet p in pets)
                {
                    // Named after its petType in the level (Tourne_Flyn -> TourneFlyn).
                    Assert.Equal(p.po.name.Replace("_", ""), p.GetType().Name);
                    // Checked after the settling frames and after every earlier pet's song, so a
                    // pet may not be moved by either.
                    Assert.Equal(placed[p], p.GetCenterPosition());

                    // Read before singing so the change from this one song can be compared.
                    int unlocked = context.m_nbPetUnlocked;
                    string script = p.po.scriptId.Split(' ')[0];
                    // The group comes from the first word of scriptId: "PetFake" gives 104, any
                    // other word gives 100 plus the number after its first three characters, so a
                    // first word "Pet7" gives 107.
                    int group = script == "PetFake" ? 104 : 100 + int.Parse(script.Substring(3));
                    Sing(game, new Vector2(p.GetCenterPosition().X, StandingY), 60);
                    Assert.Contains(game.LevelContainer.m_allObj, o => o.po.name == "Pollen" + group);
                    if (script == "PetFake")
                        Assert.Equal(unlocked, context.m_nbPetUnlocked);
                    else
                    {
                        Assert.Equal(unlocked + 1, context.m_nbPetUnlocked);
                        // The HUD slots start at group 101, so group 101 is index 0 and group 107
                        // is index 6.
                        Assert.Equal(p.hudVignetteName, game.UiManager.m_hud.m_petsFounds[group - 101]);
                    }
                }
            }
        }

        [Fact]
        public void PnjsCountSingingTurnHappyPlayTheirEndAndDieOnPNJKilled()
        {
            using (DrateLin.Game game = GameHarness.Start(22))
            {
                AnswerNoob(game);
                Assert.True(game.LevelContainer.isChallenge);
                // The rival DyerChallenge is left out here and checked on its own at the end.
                List<gamePnj> pnjs = game.LevelContainer.m_allObj.OfType<gamePnj>().Where(p => !(p is DyerChallenge)).ToList();
                Assert.Equal(12, pnjs.Count);
                foreach (gamePnj p in pnjs)
                {
                    // The body position is multiplied by 100 to get the X that setCenterPosition
                    // takes; the check runs inside Sing after the 15 frames but before X is
                    // released.
                    Sing(game, new Vector2(p.m_body.GetPosition().X * 100, StandingY), 15, () => Assert.True(p.singTime > 0, p.po.name));
                    // Fifteen frames of song raise singTime but do not change the state.
                    Assert.Equal(PNJState.ASKING, p.m_state);
                }
                // Astep_Ping turns happy by song: at the end of its transform it ends the challenge (its exit, group 10).
                gamePnj astep = pnjs.OfType<Astep_Ping>().Single();
                Sing(game, new Vector2(astep.m_body.GetPosition().X * 100, StandingY), 40);
                Assert.Equal(PNJState.HAPPY, astep.m_state);
                // The exit appears only once the transform has ended, so it must still be missing
                // right after the state changes.
                Assert.Null(game.LevelContainer.getObjectByName("Exit"));
                // The current animation name is added to the failure message to show how far the
                // transform got.
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.getObjectByName("Exit") != null, 120), "exit " + astep.m_apm.GetCurrentAnimationName());

                // The challenge's end makes the others happy; each runs its end at the end of its wake-up.
                Walk(game, -250);
                // Waits up to 180 frames for every listed PNJ, not just the first.
                Assert.True(GameHarness.RunUntil(game, () => pnjs.All(p => p.m_state == PNJState.HAPPY), 180), "happy");
                GameHarness.Frames(game, 90);
                foreach (gamePnj p in pnjs)
                {
                    string anim = p.m_apm.GetCurrentAnimationName();
                    // After 90 more frames, an animation still named after the chorus, transform
                    // or map means that PNJ's end did not run.
                    Assert.False(anim.Contains("start_chorus") || anim.Contains("transform") || anim.Contains("map"), p.po.name + " " + anim);
                }

                // PNJKilled: each plays its death and leaves, except the challenge's rival.
                Walk(game, -550);
                // Passes only when none of the listed PNJ objects is left in m_allObj.
                Assert.True(GameHarness.RunUntil(game, () => !game.LevelContainer.m_allObj.Any(o => pnjs.Contains(o)), 120), "killed");
                Assert.Single(game.LevelContainer.m_allObj.OfType<DyerChallenge>());
            }
        }

        [Fact]
        public void GrabysTutorialShowsItsTexts()
        {
            using (DrateLin.Game game = GameHarness.Start(1))
            {
                // Level 1: Graby is sad; its tutorial movie gets the jump button's label.
                Graby graby = game.LevelContainer.m_allObj.OfType<Graby>().Single();
                GameObject cache = game.LevelContainer.getObjectByName("GrabyTuto");
                Assert.Equal(PNJState.ASKING, graby.m_state);
                // Text reads the movie variable as a native string, which is compared with the
                // label the controller manager gives for "jump".
                Assert.Equal(game.ControlerManager.getButtonText("jump"), Text(cache, "_root.tuto.btnInstance.animText.text"));
                Walk(game, (int)graby.GetCenterPosition().X);
                Assert.True(graby.m_onCollid, "touching");
                Assert.True(Fx(game, "Graby", "GrabySadLoop").Playing, "sad loop");
                // Walking 300 past Graby ends the contact, which must stop the sad loop.
                Walk(game, (int)graby.GetCenterPosition().X + 300);
                Assert.False(Fx(game, "Graby", "GrabySadLoop").Playing, "sad loop after");
            }
            // A second game in the same test, on a level where Graby behaves differently.
            using (DrateLin.Game game = GameHarness.Start(24))
            {
                // Elsewhere Graby is happy: met, it appears with its text and shows the hidden cache.
                Graby graby = game.LevelContainer.m_allObj.OfType<Graby>().Single();
                gameCacheObjet cache = (gameCacheObjet)game.LevelContainer.getObjectByName("GrabyTuto");
                Walk(game, (int)graby.GetCenterPosition().X);
                Assert.Equal("classic_apparition", graby.m_apm.GetCurrentAnimationName());
                // The text is taken as shown once Graby's particle system exists.
                Assert.True(GameHarness.RunUntil(game, () => graby.m_particuleSystem != null, 60), "text");
                Assert.True(cache.colliding, "cache");
                Assert.True(GameHarness.RunUntil(game, () => graby.m_apm.GetCurrentAnimationName() == "classic_tuto_static", 200), "tuto");
            }
        }

        [Fact]
        public void ShooterFiresOnItsTimerAndAProjectileOrABadEnemyKillsThePlayer()
        {
            using (DrateLin.Game game = GameHarness.Start(23))
            {
                var flyn = game.LevelContainer.m_Player;
                var context = game.GameContext.CurrentLevelContext;
                var shots = new List<GameObject>();
                // Each new HitProjectile with a positive X is added once; the Contains check keeps
                // a shot from being counted again on later frames.
                for (int n = 0; n < 130; n++)
                {
                    game.RunOneFrame();
                    shots.AddRange(game.LevelContainer.m_allObj.Where(o => o is HitProjectile && o.GetCenterPosition().X > 0 && !shots.Contains(o)));
                }
                // One shot a second (the turret's speed, 1000 ms): at 0, 1 and 2 s.
                Assert.Equal(3, shots.Count);
                // A shot kills Flyn once in these frames; then he is back at the spawn.
                int deaths = context.m_currentLevelDeathCount;
                Assert.Equal(1, deaths);
                // A distance under 2 is accepted as being at the spawn.
                Assert.True(GameHarness.RunUntil(game, () => (flyn.GetCenterPosition() - flyn.m_RespawnPosition).Length() < 2, 120));
                Assert.True(flyn.m_visible && flyn.po.m_canMove);

                // With the turret gone, jumping, then walking left into the turret's twin on the ground (a bad enemy).
                game.LevelContainer.getObjectByName("Turret").po.ToRemove = true;
                GameHarness.Frames(game, 60);
                // The count is read again so that only the next death is measured.
                deaths = context.m_currentLevelDeathCount;
                // Space is held five frames for the jump, then Left stays pressed until the death
                // or 300 frames.
                GameHarness.Hold(game, Keys.Space, 5);
                GameHarness.Press(game, Keys.Left);
                Assert.True(GameHarness.RunUntil(game, () => context.m_currentLevelDeathCount == deaths + 1, 300));
                GameHarness.Release(game, Keys.Left);
                Assert.True(GameHarness.RunUntil(game, () => (flyn.GetCenterPosition() - flyn.m_RespawnPosition).Length() < 2, 120));

                // A shot takes its launch force once.
                HitProjectile shot = new HitProjectile(new PhysicObject(null, null), game.LevelContainer) { force = 100 };
                shot.po.primitive = new Rectangle(0, 0, 32, 32);
                // intialise applies the force once along X, which gives (100, 0).
                shot.intialise();
                Assert.Equal(new Vector2(100, 0), shot.m_body._force);
            }
        }

        [Fact]
        public void EnvironmentParticlePlaysItsLoopKillEvmntStopsItRespawnEvmntBringsItBack()
        {
            using (DrateLin.Game game = GameHarness.Start(24))
            {
                List<EnvironnementParticle> evmnt = game.LevelContainer.getObjectsByName("Evmnt").OfType<EnvironnementParticle>().ToList();
                // The particle system is held in a non-public field, read here by reflection.
                FieldInfo system = typeof(EnvironnementParticle).GetField("particle", BindingFlags.Instance | BindingFlags.NonPublic);
                // Single requires exactly one Evmnt object to hold a system at the time of the
                // call, and throws otherwise.
                Func<ParticleGameSystem> particle = () => evmnt.Select(e => (ParticleGameSystem)system.GetValue(e)).Single(s => s != null);
                Fmod.net.Event loop = Fx3D(evmnt, "Wind_loop");
                ParticleGameSystem first = particle();
                Assert.False(first.m_forceKillSystem);
                Assert.True(loop.Playing);

                Walk(game, 350);
                Assert.True(first.m_forceKillSystem);
                Assert.False(loop.Playing);
                // KillEvmnt also empties every object's sound list, not only stopping the loop.
                Assert.Empty(evmnt.SelectMany(e => e.m_Sound));

                Walk(game, 650);
                // A new system object, not the old one restarted.
                Assert.NotSame(first, particle());
                Assert.False(particle().m_forceKillSystem);
                Assert.True(Fx3D(evmnt, "Wind_loop").Playing);
            }
        }

        [Fact]
        public void PnjTurnsHappyOnlyAfterHalfASecondOfUnbrokenSinging()
        {
            using (DrateLin.Game game = GameHarness.Start(22))
            {
                AnswerNoob(game);
                Astep_Ping astep = game.LevelContainer.m_allObj.OfType<Astep_Ping>().Single();
                Vector2 at = new Vector2(astep.m_body.GetPosition().X * 100, StandingY);
                // Singing away from it counts nothing.
                Sing(game, new Vector2(at.X - 400, StandingY), 40);
                Assert.Equal(0, astep.singTime);
                // Twice 400 ms with a break: the break starts the count again.
                Sing(game, at, 25);
                // Sing's release and extra frame end the song, so the count is back to 0.
                Assert.Equal(0, astep.singTime);
                Sing(game, at, 25);
                Assert.Equal(PNJState.ASKING, astep.m_state);
                // Past 500 ms in one go.
                Sing(game, at, 33);
                Assert.Equal(PNJState.HAPPY, astep.m_state);
            }
        }

        [Fact]
        public void PetFirstSingHappensOnce()
        {
            using (DrateLin.Game game = GameHarness.Start(21))
            {
                var context = game.GameContext.CurrentLevelContext;
                pet serplante = game.LevelContainer.m_allObj.OfType<Serplante>().Single();
                Vector2 at = new Vector2(serplante.GetCenterPosition().X, StandingY);
                // Under Constants.singTime (500) nothing happens; a new contact starts the count again.
                Sing(game, at, 25);
                // Five frames away end the contact, which resets the count before the next 25.
                Sing(game, new Vector2(at.X - 300, StandingY), 5);
                Sing(game, at, 25);
                Assert.Equal(0, context.m_nbPetUnlocked);
                // Thirty-five more frames in one contact pass the threshold and unlock the pet.
                Sing(game, at, 35);
                Assert.Equal(1, context.m_nbPetUnlocked);
                // Singing again, after its chorus and in a new contact, runs no first sing.
                Sing(game, at, 200);
                Sing(game, new Vector2(at.X - 300, StandingY), 5);
                Sing(game, at, 100);
                Assert.Equal(1, context.m_nbPetUnlocked);
            }
        }

        /// <summary>Puts Flyn there, holds the song (X) for some frames, then lets go.</summary>
        private static void Sing(DrateLin.Game game, Vector2 at, int frames, Action whileSinging = null)
        {
            game.LevelContainer.m_Player.setCenterPosition(at);
            // X stays pressed through every frame run below.
            GameHarness.Press(game, Keys.X);
            GameHarness.Frames(game, frames);
            // The callback sees the state while the song is still held.
            if (whileSinging != null)
                whileSinging();
            GameHarness.Release(game, Keys.X);
            // One frame after the release lets the game process it before the caller asserts.
            GameHarness.Frames(game, 1);
        }

        /// <summary>Walks Flyn with the arrows until his centre passes x (at most 5 s).</summary>
        private static void Walk(DrateLin.Game game, int x)
        {
            var flyn = game.LevelContainer.m_Player;
            // The direction comes from where Flyn stands now, so a target on either side works.
            Keys key = x > flyn.GetCenterPosition().X ? Keys.Right : Keys.Left;
            GameHarness.Press(game, key);
            // The result is not asserted here: after 300 frames the key is released even if x was
            // not reached, and callers check the outcome themselves.
            GameHarness.RunUntil(game, () => key == Keys.Right ? flyn.GetCenterPosition().X >= x : flyn.GetCenterPosition().X <= x, 300);
            GameHarness.Release(game, key);
            // Two frames let the release take effect.
            GameHarness.Frames(game, 2);
        }

        /// <summary>Answers the challenge's easy-mode question as its movie does (NoobRefuse, don't ask again).</summary>
        private static void AnswerNoob(DrateLin.Game game)
        {
            const BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            // The easy-mode UI and its movie are non-public fields, read by reflection on the UI
            // manager and then on the object found.
            object noob = typeof(DrateLin.Engine.UI.UIManager).GetField("m_noobUI", f).GetValue(game.UiManager);
            var movie = (GFXInstance)noob.GetType().GetField("m_noobInterface", f).GetValue(noob);
            // Sends the same fscommand the movie's refuse button sends, with "true" as its
            // argument.
            movie.Invoke("fscommand", new List<GFXValue> { new GFXValue("NoobRefuse"), new GFXValue("true") });
        }

        private static unsafe string Text(GameObject o, string variable)
        {
            // The variable is read as a native pointer to a string of sbyte; a null pointer gives
            // null rather than an empty string.
            sbyte* text = o.m_apm.GetVariable(variable).GetNativeValue()->valueString;
            return text == null ? null : new string(text);
        }

        private static Fmod.net.Event Fx(DrateLin.Game game, string group, string name)
        {
            // The effects group is a non-public field of the audio engine.
            var fx = (Fmod.net.EventGroup)typeof(DrateLin.Engine.Sound.AudioEngine)
                .GetField("m_fxGroup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game.AudioEngine);
            Fmod.net.EventGroup g = null;
            Fmod.net.Event e = null;
            // getGroup and getEvent fill their ref arguments, which start as null.
            fx.getGroup(group, false, ref g);
            g.getEvent(name, Fmod.net.EVENT_MODE.DEFAULT, ref e);
            return e;
        }

        private static Fmod.net.Event Fx3D(IEnumerable<GameObject> objects, string name)
        {
            // Single throws unless exactly one sound among all the objects has this name.
            return objects.SelectMany(o => o.m_Sound).Single(s => s.name == name).evt;
        }
    }
}
