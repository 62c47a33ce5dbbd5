/*
 * Loads a level from a ListSaveData container into the running game, spread over several frames.
 * Each stage is a method held in nextAction; Update runs the current stage once, and the stage
 * chooses the next one when it finishes. The order is: ground shapes, triggers, drafts, the three
 * background layers, pets, emitters, particles, breakables, collectibles, checkpoints, caches,
 * physics objects, slots, enemies, PNJs, world tags, then buttons. Stages that walk long lists
 * keep their position in currentIndex across calls and reset it with StepUpLoading before moving
 * on. RecreateJoin and recreateBodies are not part of that chain; they are called per group and
 * attach joints and child shapes to physics objects that are already loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Box2D.net;
using DrateLin.Actor;
using DrateLin.Actor.Enemies;
using DrateLin.Actor.Enemies.Boss;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.PNJ;
using DrateLin.Actor.Pet;
using DrateLin.Controller;
using DrateLin.Engine.Background;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.UI;
using DrateLin.Trigger;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ScaleformNet;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Drafts;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Tools;
using Collectible = DrateLin.Actor.Gameobject.Collectible;
using CollectibleScore = DrateLin.Actor.Gameobject.CollectibleScore;
using Microsoft.Xna.Framework.Audio;

namespace DrateLin.Engine
{
	public class LevelLoader
	{
		/// <summary>
		/// Game whose TextureManager, PhysicEngine, LevelContainer, Camera and save data every
		/// stage reads from or fills in.
		/// </summary>
		Game m_game;
		/// <summary>
		/// Id of the level being loaded. The next initialiseLoad compares against it to detect a
		/// reload, and LoadPNJ and LoadButton read it.
		/// </summary>
		private int m_levelId;
		/// <summary>
		/// Level data being turned into game objects. Several stages change its entries in place,
		/// for example flipped vertices, sprites and resized primitives.
		/// </summary>
		private ListSaveData LSD;
		/// <summary>
		/// Stage to run on the next Update. LoadButton is the only stage that sets it to null, and
		/// a null value marks the load as finished.
		/// </summary>
		private Action nextAction;
		/// <summary>
		/// Position inside the list the current stage is walking. It survives between Update calls
		/// so a batched stage can resume where the previous call stopped.
		/// </summary>
		private int currentIndex = 0;
		/// <summary>
		/// Batch size for the stages that read it: 10 for a new level, or Int32.MaxValue on a
		/// reload so each of those stages drains its list in one call.
		/// </summary>
		private int step = 10;
		/// <summary>
		/// Progress value read from outside. It only grows while loading and is set back to 0 by
		/// LoadButton.
		/// </summary>
		public float currentLoadIndicator = 0;

		public LevelLoader(Game game)
		{
			m_game = game;
		}

		/// <summary>
		/// Must be called before Update. It arms the chain at LoadPlateforme and stores the
		/// container that all later stages read. It does not reset currentIndex, so it relies on
		/// the previous load having finished a stage through StepUpLoading.
		/// </summary>
		public void initialiseLoad(int lvlId, ListSaveData levelContainerLSD)
		{
			// Loading the same id twice in a row, for example 3 followed by 3, switches the
			// batched stages to one pass. Any other id, for example 3 followed by 4, keeps batches
			// of 10.
			if (m_levelId == lvlId)
				step = Int32.MaxValue;
			else
				step = 10;
			currentLoadIndicator = 0;
			m_levelId = lvlId;
			LSD = levelContainerLSD;
			Console.WriteLine("StartLoadshape");
			nextAction = LoadPlateforme;
		}

		/// <summary>
		/// Advances the load by one step per call. A stage that walks its whole list runs to
		/// completion within this single call.
		/// </summary>
		internal void Update()
		{
			// Adds 0.05 per call whether or not a stage is left, so after 20 calls it reaches
			// about 1.0. Nothing here caps it.
			currentLoadIndicator += 0.05f;
			if (nextAction != null)
				nextAction();
		}

		/// <summary>
		/// Also true before the first initialiseLoad, since nextAction starts as null.
		/// </summary>
		internal bool LoadEnded()
		{
			return nextAction == null;
		}

		/// <summary>
		/// Turns the editor's TriggerShape entries into game triggers, at most 10 per call, and
		/// registers each one under its group in LevelContainer. When the list is exhausted it
		/// hands over to loadTriggersRect.
		/// </summary>
		public void LoadTriggers()
		{
			// index is fixed at entry while currentIndex advances. Entering at 20 therefore
			// handles entries 20 to 29 and leaves currentIndex at 30 for the next call. This stage
			// uses a fixed 10 and ignores step.
			for (int index = currentIndex; currentIndex < index + 10; currentIndex++)
			{
				// The end of the list ends the stage even in the middle of a batch. Resetting to 0
				// lets the next stage start at its first entry.
				if (LSD.TriggerShape.Count <= currentIndex)
				{
					nextAction = loadTriggersRect;
					StepUpLoading();
					return;
				}
				TriggerShape tr = LSD.TriggerShape[currentIndex];
				// Invalid shapes are skipped, but they still count toward the batch of 10.
				if (tr.isValid == false)
					continue;
				DrateLin.Trigger.TriggerGeneric trigger = null;
				if (tr.m_Type == TriggerType.EndLevelTrigger)
				{
					trigger = new EndLevelTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.SpawnGroupTrigger)
				{
					trigger = new SpawnGroupe(tr, m_game);
				}
                if (tr.m_Type == TriggerType.TeleportationTrigger)
                {
                    trigger = new TeleportationTrigger(tr, m_game);
                }
				// Script triggers have each referenced script requested through getScript during
				// loading. The return value is not kept here.
				if (tr.m_Type == TriggerType.executeScript)
				{
					// An empty Tag drops the whole trigger, even when EffectOut names scripts.
					if (string.IsNullOrEmpty(tr.Tag))
						continue;
					string[] lines;
					if (string.IsNullOrEmpty(tr.Tag) == false)
					{
						lines = (tr.Tag).Split('\n');
						foreach (string line in lines)
						{
							string realLine = line;
							// The script name is the first space-separated word of each line, so
							// the line "Door open 3" requests "Door".
							string scriptName = realLine.Split(' ')[0];
							m_game.LevelContainer.getScript(scriptName);
						}
					}
					if (string.IsNullOrEmpty(tr.EffectOut) == false)
					{
						lines = (tr.EffectOut).Split('\n');
						foreach (string line in lines)
						{
							string realLine = line;
							string scriptName = realLine.Split(' ')[0];
							m_game.LevelContainer.getScript(scriptName);
						}
					}
					trigger = new executeScriptTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.HittingTrigger)
				{
					// Hitting triggers default to the "blanc" texture and stay invisible. A
					// filename makes them visible with that texture. A night filename replaces
					// only the subtile sprite.
					tr.sprite = m_game.TextureManager.Load("blanc.png");
					tr.sprite_subtile = m_game.TextureManager.Load("blanc.png");
					tr.visible = false;
					if (string.IsNullOrEmpty(tr.filename) == false)
					{
						tr.visible = true;
						tr.sprite = m_game.TextureManager.Load(tr.filename + ".png");
					}
					if (string.IsNullOrEmpty(tr.nightFilename) == false)
						tr.sprite_subtile = m_game.TextureManager.Load(tr.nightFilename + ".png");
					trigger = new HittingTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.gameInnerTrigger)
				{
					trigger = new gameInnerTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.Bumper)
				{
					trigger = new Bumper(tr, m_game);
				}
				if (tr.m_Type == TriggerType.ToSpecificLevel)
				{
					trigger = new toSpecificLevel(tr, m_game);
					int id;
					// A numeric Tag unlocks that level in the save data as soon as the trigger is
					// loaded. A Tag of "12" unlocks level 12; a non-numeric Tag unlocks nothing.
					if (int.TryParse(tr.Tag, out id))
						m_game.GameSaveData.UnlockLevel(id);
				}
				if (tr.m_Type == TriggerType.FlyFreely)
				{
					trigger = new FreeFlying(tr, m_game);
				}
				if (tr.m_Type == TriggerType.FlyCall)
				{
					trigger = new Appel_dair(tr, m_game);
				}
				if (tr.m_Type == TriggerType.CameraTrigger)
				{
					trigger = new GameCameraTrigger(tr, m_game);
				}
				// A type with no matching branch leaves trigger null, and the entry is dropped.
				if (trigger == null)
					continue;
				// checkDicoKey is called for the group before the dictionary is indexed with that
				// group.
				m_game.LevelContainer.checkDicoKey(tr.groupe);
				m_game.LevelContainer.m_triggerDictionary[tr.groupe].Add(trigger);
			}
		}

		/// <summary>
		/// Same conversion as LoadTriggers for the rectangle triggers in LSD.Triggers, 10 per call.
		/// When the list is exhausted it continues with LoadDraft.
		/// </summary>
		private void loadTriggersRect()
		{
			for (int index = currentIndex; currentIndex < index + 10; currentIndex++)
			{
				if (LSD.Triggers.Count <= currentIndex)
				{
					nextAction = LoadDraft;
					StepUpLoading();
					return;
				}
				// Unlike the TriggerShape pass, there is no isValid check here. A script trigger
				// with an empty Tag is still created, hitting triggers only get m_sprite set to
				// the blank texture, and ToSpecificLevel does not unlock a level.
				ToMapEditor.Selectable.Trigger.TriggerGeneric tr = LSD.Triggers[currentIndex];
				DrateLin.Trigger.TriggerGeneric trigger = null;
				if (tr.m_Type == TriggerType.EndLevelTrigger)
				{
					trigger = new EndLevelTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.SpawnGroupTrigger)
				{
					trigger = new SpawnGroupe(tr, m_game);
				}
                if (tr.m_Type == TriggerType.TeleportationTrigger)
                {
                    trigger = new TeleportationTrigger(tr, m_game);
                }
				if (tr.m_Type == TriggerType.executeScript)
				{
					if (string.IsNullOrEmpty(tr.Tag) == false)
					{
						string[] lines = (tr.Tag).Split('\n');
						foreach (string line in lines)
						{
							string realLine = line;
							string scriptName = realLine.Split(' ')[0];
							m_game.LevelContainer.getScript(scriptName);
						}
					}
					if (string.IsNullOrEmpty(tr.EffectOut) == false)
					{
						string[] lines = (tr.EffectOut).Split('\n');
						foreach (string line in lines)
						{
							string realLine = line;
							string scriptName = realLine.Split(' ')[0];
							m_game.LevelContainer.getScript(scriptName);
						}
					}
					trigger = new executeScriptTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.Bumper)
				{
					trigger = new Bumper(tr, m_game);
				}
				if (tr.m_Type == TriggerType.HittingTrigger)
				{
					tr.m_sprite = m_game.TextureManager.Load("blanc.png");
					trigger = new HittingTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.gameInnerTrigger)
				{
					trigger = new gameInnerTrigger(tr, m_game);
				}
				if (tr.m_Type == TriggerType.ToSpecificLevel)
				{
					trigger = new toSpecificLevel(tr, m_game);
				}
				if (tr.m_Type == TriggerType.FlyFreely)
				{
					trigger = new FreeFlying(tr, m_game);
				}
				if (tr.m_Type == TriggerType.FlyCall)
				{
					trigger = new Appel_dair(tr, m_game);
				}
				if (tr.m_Type == TriggerType.CameraTrigger)
				{
					trigger = new GameCameraTrigger(tr, m_game);
				}
				if (trigger == null)
					continue;
				m_game.LevelContainer.checkDicoKey(tr.groupe);
				m_game.LevelContainer.m_triggerDictionary[tr.groupe].Add(trigger);
			}
		}

		/// <summary>
		/// Builds every draft in one call. currentIndex needs no reset because loadTriggersRect
		/// already reset it.
		/// </summary>
		public void LoadDraft()
		{
			Console.WriteLine("StartLoadBG");
			// The next stage is chosen before the loop, so it is armed even when LSD.Drafts is
			// empty.
			nextAction = LoadBackGroundBG;
			foreach (draftsEditor de in LSD.Drafts)
			{
				Draft dr = new Draft(de, m_game.PhysicEngine, m_game.LevelContainer, m_game.ParticleManager, m_game.AudioEngine);
				m_game.LevelContainer.AddDraft(dr);
				// initialise runs only after the draft has been added to LevelContainer.
				dr.initialise();
			}
		}

		/// <summary>
		/// Repeats on each Update until LoadBackGround reports the behind-player list exhausted.
		/// Then it resets the index and moves to the front layer.
		/// </summary>
		private void LoadBackGroundBG()
		{
			if (LoadBackGround(Layer.BackPlayer, LSD.Backgrounds))
			{
				StepUpLoading();
				Console.WriteLine("StartLoadFront");
				nextAction = loadFront;
			}
		}

		/// <summary>
		/// Same pattern as LoadBackGroundBG, for the layer drawn in front of the player.
		/// </summary>
		private void loadFront()
		{
			if (LoadBackGround(Layer.FrontPlayer, LSD.FrontBackgounds))
			{
				StepUpLoading();
				Console.WriteLine("StartLoadFirstFront");
				nextAction = loadFirstFront;
			}
		}

		/// <summary>
		/// Same pattern for the foremost layer. When done it moves on to pets.
		/// </summary>
		private void loadFirstFront()
		{
			if (LoadBackGround(Layer.FirstFront, LSD.FirstFronts))
			{
				StepUpLoading();
				Console.WriteLine("StartLoadPet");
				nextAction = LoadPet;
			}
		}

		/// <summary>
		/// Every batched stage calls this on completion so the next stage starts at index 0.
		/// </summary>
		private void StepUpLoading()
		{
			currentIndex = 0;
		}

		/// <summary>
		/// Loads one batch of backgrounds into the given layer. It returns true once currentIndex
		/// has passed the end of the list. With 25 entries and step 10, three calls return false
		/// (0–9), false (10–19) and true (after 20–24).
		/// </summary>
		public bool LoadBackGround(Layer vision, List<ToMapEditor.Selectable.Background> BgList)
		{
			// The list is sorted in place on the first batch only. Later batches rely on that
			// order.
			if (currentIndex == 0)
				BgList.Sort();
			// When step is Int32.MaxValue, index is 0 here because the first call drains the list,
			// so index + step does not leave the int range.
			for (int index = currentIndex; currentIndex < index + step; currentIndex++)
			{
				if (!(BgList.Count > currentIndex))
					return true;
				ToMapEditor.Selectable.Background bg = BgList[currentIndex];
				bg.computeAABB();
				String[] filename = bg.filename.Split('.');
				String[] nightFilename = bg.nightFilename.Split('.');
				// The night sprite falls back to the day file when no night file is given.
				if (string.IsNullOrEmpty(bg.nightFilename) == false)
				{
					bg.sprite_subtile = m_game.TextureManager.Load(bg.nightFilename + ".png");
				}
				else
				{
					bg.sprite_subtile = m_game.TextureManager.Load(bg.filename + ".png");
				}
				Vector2 oldSize = new Vector2(0);
				bg.sprite = m_game.TextureManager.Load(bg.filename + ".png");
				// SpriteSize is only updated when the texture loaded.
				if (bg.sprite != null)
					bg.SpriteSize = new Vector2(bg.sprite.Width, bg.sprite.Height);
				GameBackground myBg = null;
				// An animated background takes the last backslash-separated part of apmFilename.
				// "Decor\\Forest\\tree" becomes "AnimatedBGSWF\\tree.swf" under the content path.
				if (string.IsNullOrEmpty(bg.apmFilename) == false)
				{
					if (string.IsNullOrEmpty(bg.apmFilename))
					{
						m_game.ErrorString = "Can t load apmFilename: " + filename[0] + "\n on obj->" + bg.name + "<-\nfilename= " +
											 filename;
					}
					else
					{
						string[] splited = bg.apmFilename.Split('\\');
						string s = PathManager.GetContentPath("AnimatedBGSWF\\" + splited[splited.Length - 1] + ".swf");
						// When that file is missing, myBg stays null and the background is not
						// added at all.
						if (File.Exists(s))
						{
							// The Construtor flag picks Constructeur over AnimBackground. Both
							// receive the same loaded animation.
							if (bg.Construtor)
							{
								myBg = new Constructeur(bg, m_game.AudioEngine, m_game.LevelContainer);
								GFXAnimation apm = GFXManager.LoadAnimation(s);
								myBg.m_apm = apm;
							}
							else
							{
								myBg = new AnimBackground(bg, m_game.AudioEngine, m_game.LevelContainer);
								GFXAnimation apm = GFXManager.LoadAnimation(s);
								myBg.m_apm = apm;
							}
						}
					}
				}
				else
					myBg = new GameBackground(bg);
				if (myBg == null)
					continue;
				m_game.LevelContainer.AddBackground(myBg, vision);
			}
			// Returning false does not guarantee more entries remain. If the list length is a
			// multiple of step, the following call returns true without loading anything.
			return false;
		}

		/// <summary>
		/// Creates breakable objects in batches of step and sends each to the back or front object
		/// list according to BackPlayer. It continues with LoadCollectible.
		/// </summary>
		public void LoadBreakable()
		{
			Texture2D redText = m_game.TextureManager.primitive;
			for (int index = currentIndex; currentIndex < index + step; currentIndex++)
			{
				if (!(LSD.breakables.Count > currentIndex))
				{
					nextAction = LoadCollectible;
					Console.WriteLine("StartLoadCollectible");
					StepUpLoading();
					return;
				}
				Breakable b = LSD.breakables[currentIndex];
				String[] filename = b.filename.Split('.');
				Texture2D greenText = m_game.TextureManager.Load(b.filename + ".png");
				gameBreakable breakable = new gameBreakable(b, m_game.LevelContainer);
				b.sprite = greenText;
				// The check is on the night full path, but the texture loaded is the short night
				// file name.
				if (string.IsNullOrEmpty(b.nightFilenameFullpath) == false)
				{
					Texture2D classicText = m_game.TextureManager.Load(b.nightFilename + ".png");
					b.sprite_subtile = classicText;
				}
				b.m_primitiveTexture = redText;
				if (b.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(breakable, b.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(breakable, b.m_groupe);
			}
		}

		/// <summary>
		/// Creates wing and pollen collectibles in batches of step, resizing their rectangles and
		/// counting them in the current level context. It continues with LoadCheckpoint.
		/// </summary>
		public void LoadCollectible()
		{
			for (int index = currentIndex; currentIndex < index + step; currentIndex++)
			{
				if (!(LSD.collectibles.Count > currentIndex))
				{
					nextAction = LoadCheckpoint;
					Console.WriteLine("startLoadCheckpoint");
					StepUpLoading();
					return;
				}
				CollectibleEditor c = LSD.collectibles[currentIndex];
				GameObject col = null;
				// Every collectible is forced behind the player, and day and night both use
				// "Collectible.png".
				c.BackPlayer = true;
				Texture2D collectibleTex = m_game.TextureManager.Load("Collectible.png");
				c.sprite_subtile = c.sprite = collectibleTex;
				if (string.IsNullOrEmpty(c.nightFilenameFullpath) == false)
				{
					String[] nightfilename = c.nightFilename.Split('.');
				}
				// The rectangle keeps its centre but becomes 64×64, with Y as the top edge. (100,
				// 200, 40, 40) has its centre at (120, 180) and becomes (88, 212, 64, 64).
				if (c.m_type == Collectible_Type.Wings)
				{
					c.primitive = new Rectangle(c.primitive.X + c.primitive.Width / 2 - 32, c.primitive.Y - c.primitive.Height / 2 + 32, 64, 64);
					col = new Collectible(c, m_game.LevelContainer);
					// One per wing found. Nothing in this stage resets this count or the pollen
					// count before adding.
					m_game.GameContext.CurrentLevelContext.m_currentLevelWingsMax++;
				}
				if (c.m_type == Collectible_Type.Pollen)
				{
					// Same re-centring at 32×32. (100, 200, 40, 40) becomes (104, 196, 32, 32).
					c.primitive = new Rectangle(c.primitive.X + c.primitive.Width / 2 - 16, c.primitive.Y - c.primitive.Height / 2 + 16, 32, 32);
					col = new CollectibleScore (c, m_game.LevelContainer);
					m_game.GameContext.CurrentLevelContext.m_currentLevelPollenMax++;
				}
				// Other collectible types are skipped without being counted.
				if (col == null)
					continue;
				c.m_primitiveTexture = m_game.TextureManager.primitive;
				// The game position is the bottom-left corner, Y minus Height, using the resized
				// rectangle.
				col.gameposition = new Vector2(c.primitive.X, c.primitive.Y - c.primitive.Height);
				m_game.LevelContainer.AddObjectOnLoading(col, c.m_groupe);
			}
		}

		/// <summary>
		/// Builds every checkpoint in one call, all on the front layer. The eye and pupil textures
		/// are loaded once and shared.
		/// </summary>
		public void LoadCheckpoint()
		{
			nextAction = LoadCache;
			Texture2D oeil = m_game.TextureManager.Load("oeil.png");
			Texture2D pupille = m_game.TextureManager.Load("pupille.png");
			Console.WriteLine("  Loading Checkpoints");
			foreach (checkpointEditor cp in LSD.checkpoints)
			{
				CheckPoint actor = new CheckPoint(cp, m_game.LevelContainer);
				// The on list receives the four "_on" tabs followed by the four "_selected" tabs,
				// and the off list receives the four "_off" tabs, each set in the same character
				// order.
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteFlyn_on.png")); //flyn
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteLyft_on.png")); //lyft
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteEwok_on.png")); //ewok
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteNyls_on.png")); //nyls
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteFlyn_selected.png")); //flyn
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteLyft_selected.png")); //lyft
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteEwok_selected.png")); //ewok
				actor.m_onTextureList.Add(m_game.TextureManager.Load("check_languetteNyls_selected.png")); //nyls
				actor.m_offTextureList.Add(m_game.TextureManager.Load("check_languetteFlyn_off.png")); //flyn
				actor.m_offTextureList.Add(m_game.TextureManager.Load("check_languetteLyft_off.png")); //lyft
				actor.m_offTextureList.Add(m_game.TextureManager.Load("check_languetteEwok_off.png")); //ewok
				actor.m_offTextureList.Add(m_game.TextureManager.Load("check_languetteNyls_off.png")); //nyls
				String[] filename = cp.filename.Split('.');
				Texture2D on = m_game.TextureManager.Load(cp.filename + ".png");
				// The animation path keeps only the last backslash-separated part, under
				// "Sprites\\Actor\\", and no ".swf" is appended.
				if (cp.apmFilename != null && cp.apmFilename.CompareTo("") != 0)
				{
					string[] splited = cp.apmFilename.Split('\\');
					GFXAnimation apmLanguette = GFXManager.LoadAnimation(PathManager.GetContentPath("Sprites\\Actor\\" + splited[splited.Length - 1]));
					actor.m_apm = apmLanguette;
				}
				actor.m_oeil = oeil;
				actor.m_pupille = pupille;
				// The day texture is used for the sprite and for both on and off base sprites.
				cp.sprite = actor.m_offBaseSprite = actor.m_onBaseSprite = on;
				// With a night file, the off base sprite switches to the night texture and the
				// subtile sprite is set to the day texture.
				if (cp.nightFilenameFullpath.CompareTo("") != 0)
				{
					String[] nightFilename = cp.nightFilename.Split('.');
					Texture2D greenT = m_game.TextureManager.Load(cp.nightFilename + ".png");
					actor.m_offBaseSprite = greenT;
					cp.sprite_subtile = on;
				}
				cp.m_primitiveTexture = m_game.TextureManager.primitive;
				m_game.LevelContainer.AddFrontObjetOnLoading(actor, cp.m_groupe);
			}
		}

		/// <summary>
		/// Turns LSD.Rectangles into static ground. Ropes are sent to createRope. Every other
		/// rectangle becomes a rotated four-vertex polygon in world coordinates, plus a matching
		/// editor shape used for drawing.
		/// </summary>
		private void loadRectangle()
		{
			foreach (Plateforme rect in LSD.Rectangles)
			{
				if (rect is Rope)
				{
					createRope(rect);
					continue;
				}
				// No body type is set on the BodyDef here.
				BodyDef def = new BodyDef();
				Body body = m_game.PhysicEngine.CreateBody(def);
				PolygonShape shape = new PolygonShape();
				Vector2 centerPosition = (new Vector2(rect.GetBox().X + rect.GetBox().Width / 2,
													  rect.GetBox().Y + rect.GetBox().Height / 2)) / Constants.BOX2D_SPEED_RATIO;
				Vector2 halfDimension = new Vector2(rect.GetBox().Width / (2 * Constants.BOX2D_SPEED_RATIO),
													rect.GetBox().Height / (2 * Constants.BOX2D_SPEED_RATIO));
				float positionRotation = (float)(-rect.rotation % (2 * Math.PI));
				shape._vertexCount = 4;
				Vector2[] vertices = new Vector2[4];
				// Corners are converted from pixels to physics units by dividing by
				// BOX2D_SPEED_RATIO.
				vertices[0] = new Vector2(rect.GetBox().X, rect.GetBox().Y) / Constants.BOX2D_SPEED_RATIO;
				vertices[1] = new Vector2(rect.GetBox().X + rect.GetBox().Width, rect.GetBox().Y) / Constants.BOX2D_SPEED_RATIO;
				vertices[2] = new Vector2(rect.GetBox().X + rect.GetBox().Width, rect.GetBox().Y + rect.GetBox().Height) /
							  Constants.BOX2D_SPEED_RATIO;
				vertices[3] = new Vector2(rect.GetBox().X, rect.GetBox().Y + rect.GetBox().Height) / Constants.BOX2D_SPEED_RATIO;
				// Builds a 2D rotation by -rotation. For rotation π/2, the offset (1, 0) maps to
				// (0, -1).
				Matrix rot = new Matrix();
				// rotation is negated only while the matrix is filled and is restored afterwards,
				// so the editor data keeps its value.
				rect.rotation *= -1;
				rot.M11 = (float)Math.Cos(rect.rotation);
				rot.M12 = (float)Math.Sin(-rect.rotation);
				rot.M21 = (float)Math.Sin(rect.rotation);
				rot.M22 = (float)Math.Cos(rect.rotation);
				rect.rotation *= -1;
				ToMapShape shapeEditor = new ToMapShape();
				shapeEditor.vertex.Clear();
				for (int j = 0; j < 4; j++)
				{
					// Each corner is rotated around the rectangle centre, not around the origin.
					Vector2 m = vertices[j] - centerPosition;
					Vector2 n = new Vector2(m.X * rot.M11 + m.Y * rot.M12, m.X * rot.M21 + m.Y * rot.M22);
					vertices[j] = n + centerPosition;
					ToMapVertex t = new ToMapVertex();
					// The editor copy goes back to pixel units and then gets Y flipped, matching
					// how LoadPlateforme prepares shapes before tessellation.
					t.realpositionFloat = (n + centerPosition) * Constants.BOX2D_SPEED_RATIO;
					shapeEditor.vertex.Add(t);
				}
				shapeEditor.m_vision_layer = rect.m_visionLayer;
				foreach (ToMapVertex vertex in shapeEditor.vertex)
				{
					vertex.realpositionFloat = vertex.realpositionFloat * new Vector2(1, -1);
				}
				shapeEditor.computeTesselation();
				shape.Set(vertices, 4);
				shapeEditor.EditorUpdate();
				shapeEditor.SetTexture(m_game.TextureManager.Load("primitive.png"), Vision_Layer.Classic);
				shapeEditor.SetTexture(m_game.TextureManager.Load("primitive_Day.png"), Vision_Layer.Day);
				shapeEditor.SetTexture(m_game.TextureManager.Load("primitive_Night.png"), Vision_Layer.Night);
				Fixture f = body.CreateFixture(shape, 0);
				// Under Box2D's category/mask test, ground (category 8, mask 34) meets the
				// category-32 child fixtures from recreateBodies, since 8 & 59 and 32 & 34 are
				// both non-zero. Two ground fixtures do not meet, since 8 & 34 is 0.
				f._filter.categoryBits = 8;
				f._filter.maskBits = 34;
				f._userData = new fixtureUserData();
				// The body sits at the origin because the vertices are already in world
				// coordinates.
				body.Position = Vector2.Zero;
				// The contact solver is attached with the shape it belongs to, and the pair is
				// stored in m_shape.
				body._userData = new groundShapeContactSolver(shapeEditor, m_game.GameContext);
				m_game.LevelContainer.m_shape.Add(shapeEditor, body);
			}
		}

		/// <summary>
		/// First stage of the chain. It turns editor polygons into drawable shapes and, unless a
		/// shape is render-only, into static Box2D fixtures, in batches of step.
		/// </summary>
		public void LoadPlateforme()
		{
			for (int index = currentIndex; currentIndex < index + step; currentIndex++)
			{
				if (LSD.Shape.Count <= currentIndex)
				{
					// When the shape list is exhausted, all rectangles and ropes are loaded in the
					// same call before triggers begin.
					loadRectangle();
					nextAction = LoadTriggers;
					Console.WriteLine("StartLoadtriggers");
					StepUpLoading();
					// break leaves the loop right after the index reset, with the same effect as
					// the return used in other stages.
					break;
				}
				ToMapShape shapeEditor = LSD.Shape[currentIndex];
				// Reversing and Y-flipping each mirror the vertex order, so tessellation sees the
				// original winding. The second reverse restores the list order.
				shapeEditor.vertex.Reverse();
				foreach (ToMapVertex vertex in shapeEditor.vertex)
				{
					// The flip is applied in place to the vertices stored in LSD.
					vertex.realpositionFloat = vertex.realpositionFloat*new Vector2(1,-1);
				}
				shapeEditor.computeTesselation();
				shapeEditor.vertex.Reverse();
				// Validity is read after tessellation, and invalid shapes get no body.
				if (shapeEditor.isValid == false)
					continue;
				shapeEditor.visible = false;
				// A shape without a filename stays invisible.
				if (string.IsNullOrEmpty(shapeEditor.filename) == false)
				{
					shapeEditor.visible = true;
					shapeEditor.sprite = m_game.TextureManager.Load(shapeEditor.filename + ".png");
				}
				// Without a night file, a visible shape reuses its day sprite as subtile. An
				// invisible one keeps whatever subtile it already had.
				if (string.IsNullOrEmpty(shapeEditor.nightFilename) == false)
				{
					shapeEditor.sprite_subtile = m_game.TextureManager.Load(shapeEditor.nightFilename + ".png");
				}
				else
				{
					if (shapeEditor.visible)
						shapeEditor.sprite_subtile = shapeEditor.sprite;
				}
				BodyDef def = new BodyDef();
				Body body = m_game.PhysicEngine.CreateBody(def);
				// A render-only shape still gets a body and an m_shape entry, but no fixture.
				if (shapeEditor.m_renderOnly == false)
				{
					body.SetType(BodyType.Static);
					body.AllowSleeping(true);
					PolygonShape shape = new PolygonShape();
					Vector2[] vertices = new Vector2[shapeEditor.vertex.Count];
					for (int j = 0; j < shapeEditor.vertex.Count; j++)
					{
						// Vertices are taken in reverse order and Y is flipped back. A stored
						// vertex at (300, -150) gives (300, 150) / BOX2D_SPEED_RATIO.
						vertices[j] = shapeEditor.vertex[shapeEditor.vertex.Count - 1 - j].realpositionFloat
									  *new Vector2(1, -1)/ Constants.BOX2D_SPEED_RATIO;
					}
					shape.Set(vertices, shapeEditor.vertex.Count);

					Fixture f = body.CreateFixture(shape, 0);
					f._userData = new fixtureUserData();
					f.SetFriction(0.2f);
					f._filter.categoryBits = 8;
					f._filter.maskBits = 34;
					body.Position = Vector2.Zero;
					body._userData = new groundShapeContactSolver(shapeEditor, m_game.GameContext);
				}
				m_game.LevelContainer.m_shape.Add(shapeEditor, body);
			}
		}
		
		/// <summary>
		/// Builds a rope as a single box fixture. It is registered through AddPlateforme rather
		/// than m_shape, and it carries a rope contact solver.
		/// </summary>
		private void createRope(Plateforme rope)
		{
			BodyDef def = new BodyDef();
			Body body = m_game.PhysicEngine.CreateBody(def);
			PolygonShape shape = new PolygonShape();
			// Rotations under 0.01 in magnitude are snapped to 0, so 0.005 becomes 0 and stays 0
			// in the editor data.
			if (Math.Abs(rope.rotation) < 0.01f)
				rope.rotation = 0;
			// Horizontally the centre is the middle of the box, but vertically it is the box's Y,
			// not Y plus half the height.
			Vector2 centerPosition = (new Vector2(rope.GetBox().X + rope.GetBox().Width/2, rope.GetBox().Y));
			Vector2 halfDimension = new Vector2(rope.GetBox().Width/( 2*Constants.BOX2D_SPEED_RATIO), rope.GetBox().Height/ (2 * Constants.BOX2D_SPEED_RATIO));
			float positionRotation = (float)(-rope.rotation % (2 * Math.PI));
			// The box is centred on the body, with angle -rotation wrapped by % 2π.
			shape.SetAsBox(halfDimension.X, halfDimension.Y, Vector2.Zero, (float)positionRotation);
			Fixture f = body.CreateFixture(shape, 0);
			f._filter.categoryBits = 8;
			f._filter.maskBits = 34;
			f._userData = new fixtureUserData();
			f.SetFriction(0.2f);
			body.Position = centerPosition / Constants.BOX2D_SPEED_RATIO;
			body._userData = new ropeContactSolver(rope, m_game.GameContext);
			m_game.LevelContainer.AddPlateforme(rope);
		}
	
		/// <summary>
		/// Creates cache objects in batches of step, with an optional animation from
		/// "AnimatedBGSWF". Each goes to the back or front list by BackPlayer. It continues with
		/// LoadB2Obj.
		/// </summary>
		public void LoadCache()
		{
			for (int index = currentIndex; currentIndex < index + step; currentIndex++)
			{
				if (!(LSD.caches.Count > currentIndex))
				{
					nextAction = LoadB2Obj;
					Console.WriteLine("StartLoadBodies");
					StepUpLoading();
					return;
				}
				cacheObject obj = LSD.caches[currentIndex];
				gameCacheObjet cache = new gameCacheObjet(obj, m_game.LevelContainer);
				String[] filename = obj.filename.Split('.');
				Texture2D tex = m_game.TextureManager.Load(obj.filename + ".png");
				// Only the last backslash-separated part of apmFilename names the .swf file.
				if (obj.apmFilename != null)
					if (obj.apmFilename.CompareTo("") != 0)
					{
						string[] splited = obj.apmFilename.Split('\\');
						string apmFilename = PathManager.GetContentPath("AnimatedBGSWF\\" + splited[splited.Length - 1] + ".swf");
						GFXAnimation apm = GFXManager.LoadAnimation(apmFilename);
						cache.m_apm = apm;
					}
				obj.sprite = tex;
				// The night texture is loaded only when the night full path is not empty.
				if (obj.nightFilenameFullpath.CompareTo("") != 0)
				{
					Texture2D tex2 = m_game.TextureManager.Load(obj.nightFilename + ".png");
					obj.sprite_subtile = tex2;
				}
				obj.m_primitiveTexture = m_game.TextureManager.primitive;
				if (obj.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(cache, obj.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(cache, obj.m_groupe);
			}
		}

		/// <summary>
		/// Creates every enemy in one call and continues with LoadPNJ. Boss types are built and
		/// added by their own methods. Only Shooter and BossLyftGenerator go through the shared
		/// tail.
		/// </summary>
		public void LoadEnemies()
		{
			nextAction = LoadPNJ;
			Texture2D primTex = m_game.TextureManager.primitive;
			Console.WriteLine("  Loading enemies");
			foreach (enemy b in LSD.enemies)
			{
				String[] filename = b.filename.Split('.');
				Texture2D tex = m_game.TextureManager.Load(b.filename + ".png");
				b.sprite = tex;
				gameEnemy bea = null;
				// Tricoton is tested first. Every other boss method adds its object itself and
				// leaves bea null.
				if (b.m_type == EnemyType.Boss_Tricoton)
				{
					loadBossTricoton(b);
				}
				else
				{
					if (b.m_type == EnemyType.Shooter)
					{
						bea = new Shooter(b, m_game.LevelContainer);
					}
					if (b.m_type == EnemyType.Boss_Lyft)
					{
						loadBossLyft(b);
					}
					if (b.m_type == EnemyType.Boss_Electri)
					{
						loadBossElectri(b);
					}
					if (b.m_type == EnemyType.Boss_LyftGenerator)
					{
						// The generator's fixed screen animation is replaced below whenever
						// apmFilename is not null.
						bea = new BossLyftGenerator(b, m_game.LevelContainer);
						bea.m_apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\boss_lyft_ecran_dyer2.swf"));
					}
					if (b.m_type == EnemyType.Boss_Trilab)
					{
						loadBossTrilab(b);
					}
					if (b.m_type == EnemyType.Boss_Garbage)
					{
						loadBossGarbage(b);
					}
					// Bosses handled by their own loaders, and unknown types, stop here.
					if (bea == null) continue;
					if (b.apmFilename != null)
					{
						// Only null is tested, and the last backslash-separated part is loaded
						// from "Sprites\\Actor\\".
						string[] splited = b.apmFilename.Split('\\');
						bea.m_apm = GFXManager.LoadAnimation(PathManager.GetContentPath("Sprites\\Actor\\" + splited[splited.Length - 1]));
					}
					b.m_primitiveTexture = m_game.TextureManager.primitive;
					m_game.LevelContainer.AddObjectOnLoading(bea, b.m_groupe);
				}
			}
		}

		/// <summary>
		/// Trilab is added to the front list under group 0, whatever group the editor entry has.
		/// </summary>
		public void loadBossTrilab(enemy e)
		{
			BossTrilab bea = new BossTrilab (e, m_game.LevelContainer);
			bea.m_apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Boss_Ywok_caelingue.swf"));
			m_game.LevelContainer.AddFrontObjetOnLoading(bea, 0);
		}
		
		/// <summary>
		/// Garbage is added behind the player under group 0, with no animation loaded here.
		/// </summary>
		public void loadBossGarbage(enemy e)
		{
			BossGarbage bosg = new BossGarbage(e, m_game.LevelContainer);
			m_game.LevelContainer.AddObjectOnLoading(bosg, 0);
		}

		/// <summary>
		/// Electri loads three animations and, unlike the other bosses, keeps the editor group on
		/// the front list.
		/// </summary>
		public void loadBossElectri(enemy e)
		{
			BossElectri bea = new BossElectri(e, m_game.LevelContainer);
			bea.m_apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Boss04_nyls_anim.swf"));
			bea.m_macadameuse = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\macadameuse_anim2.swf"));
			bea.m_Emotes = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Boss04_nyls_dyer_anim.swf"));
			m_game.LevelContainer.AddFrontObjetOnLoading(bea, e.m_groupe);
		}

		/// <summary>
		/// Lyft is added behind the player under group 0.
		/// </summary>
		public void loadBossLyft(enemy e)
		{
			BossLyft bea = new BossLyft(e, m_game.LevelContainer);
			m_game.LevelContainer.AddObjectOnLoading(bea, 0);
		}

		/// <summary>
		/// Builds a render-only physics object from the enemy's rectangle, name and texture paths,
		/// with weight 20, damping 1, fixed rotation and no restitution. BossTricoton is built from
		/// that same Box2dObject and drives the B2GameObject through m_Object.
		/// </summary>
		public void loadBossTricoton(enemy e)
		{
			Texture2D primTex = m_game.TextureManager.primitive;
			Box2dObject tempBox = new Box2dObject();
			tempBox.primitive = e.primitive;
			tempBox.name = e.name;
			tempBox.filenameFullpath = e.filenameFullpath;
			tempBox.nightFilenameFullpath = e.nightFilenameFullpath;
			tempBox.m_oWeight = 20;
			tempBox.LinearDampling = 1f;
			tempBox.angularDampling = 1;
			tempBox.FixRotation = true;
			tempBox.Restitution = 0;
			tempBox.onlyRender = true;
			// The physics object's position is the bottom-left corner, Y minus Height, of the
			// enemy rectangle.
			B2GameObject bourrine = new B2GameObject(tempBox, m_game.LevelContainer);
			String[] filename = e.filename.Split('.');
			Texture2D tex = m_game.TextureManager.Load(e.filename + ".png");
			tempBox.sprite = tex;
			tempBox.m_primitiveTexture = primTex;
			bourrine.gameposition = new Vector2(e.primitive.X, e.primitive.Y - e.primitive.Height);
			BossTricoton bea = new BossTricoton(tempBox, m_game.LevelContainer);
			bea.m_Object = bourrine;
			bea.m_apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\MX_Tricotor.swf"));
			// The "KillBoss" script is requested only when its text file exists under
			// Content\\scripts.
			string path = PathManager.GetAppPath("Content\\scripts\\KillBoss.txt");
            if (File.Exists(path))
            {
                string text = File.ReadAllText(path);
                m_game.LevelContainer.getScript("KillBoss");
            }
			// BackPlayer is set after both objects are constructed, and the boss is added behind
			// the player under group 0.
			bea.po.BackPlayer = true;
			m_game.LevelContainer.AddObjectOnLoading(bea, 0);
		}

		/// <summary>
		/// Creates every PNJ in one call and continues with LoadWorldTags. On a level whose id is a
		/// multiple of 10, it also applies the saved outcome to each PNJ's draft and breakable.
		/// </summary>
		public void LoadPNJ()
		{
			nextAction = LoadWorldTags;
			// "Saved" holds when the level id is a multiple of 10, e.g. level 20 gives
			// 20 % 10 == 0, whether the level is loaded for the first time or reloaded.
			bool saved = ((m_levelId % 10) == 0);
			foreach (pnj p in LSD.Pnjs)
			{
				gamePnj pnjGame = null;
				// Each type sets the animation file its class needs. Only the file name part is
				// used further down.
				if (p.myType == pnjType.Astep_Ping)
				{
					p.apmFilename = "SWF\\Pnj_Ping_Astep.swf";
					pnjGame = new Astep_Ping(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Salvay)
				{
					p.apmFilename = "SWF\\salvay_pnj.swf";
					pnjGame = new Salvay(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.AstralZ)
				{
					p.apmFilename = "SWF\\AstralZ_anim.swf";
					pnjGame = new AstralZ(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Korly)
				{
					p.apmFilename = "SWF\\Pnj_korly_anim.swf";
					pnjGame = new Korly(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Challenge_Dyer)
				{
					p.apmFilename = "SWF\\Pnj_Dyer_anim.swf";
					pnjGame = new DyerChallenge(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Ylona)
				{
					p.apmFilename = "SWF\\05_ylona.swf";
					pnjGame = new Ylona(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Medy)
				{
					p.apmFilename = "SWF\\Pnj_Medy.swf";
					pnjGame = new Medy(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Safaway)
				{
					p.apmFilename = "SWF\\06_safaway.swf";
					pnjGame = new Safaway(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Popaf)
				{
					p.apmFilename = "SWF\\07_popaf.swf";
					pnjGame = new Popaf(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Ollon)
				{
					p.apmFilename = "SWF\\Pnj_Ollon.swf";
					pnjGame = new Ollon(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Plincty)
				{
					p.apmFilename = "SWF\\pnj_plincty.swf";
					pnjGame = new Plincty(p, m_game.LevelContainer);
				}
				if (p.myType == pnjType.Germion)
				{
					p.apmFilename = "SWF\\10_germion.swf";
					pnjGame = new Germion(p, m_game.LevelContainer);
				}
                if (p.myType == pnjType.Buccoly)
                {
                    p.apmFilename = "Pnj_Buccoly_anim.swf";
                    pnjGame = new Buccoly(p, m_game.LevelContainer);
                }
				// Graby and Pnj_01 share one class, which also receives the controller manager,
				// and its scriptId is requested at load time.
				if (p.myType == pnjType.Graby || p.myType == pnjType.Pnj_01)
				{
					p.apmFilename = "Sprite\\Actor\\Pnj_01_graby.swf";
					pnjGame = new Graby(p, m_game.LevelContainer, m_game.ControlerManager);
					m_game.LevelContainer.getScript(p.scriptId);
				}

				// An unknown type falls back to an AstralZ, so pnjGame is never null after this
				// point.
				if (pnjGame == null)
				{
					p.apmFilename = "SWF\\AstralZ_anim.swf";
					pnjGame = new AstralZ(p, m_game.LevelContainer);
				}

				// On such a level, an unsaved PNJ is dropped only below id 100. At level 20 an
				// unsaved "Korly" is skipped; at level 120 it is kept.
				if (saved && m_game.GameSaveData.isPNJSaved(pnjGame.po.name) == false && m_levelId < 100)
					continue;
				// Drafts and breakables were handed to LevelContainer in earlier stages, so the
				// name lookups below can run now. A missing "…Draft" or "…Breakable" object is
				// simply ignored.
				if (saved)
				{
					pnjGame.m_state = PNJState.HAPPY;
					var draf = m_game.LevelContainer.getDraftByName(pnjGame.po.name + "Draft");
					if (draf != null)
					{
						draf.m_Activable = true;
						draf.OnSwitch(Vision_Layer.Night);
					}
					var breakabl = m_game.LevelContainer.getObjectByName(pnjGame.po.name + "Breakable") as gameBreakable;
					if (breakabl != null)
					{
						breakabl.m_mustBreak = true;
						breakabl.m_breakWithSound = false;
					}
				}
				String[] filename = p.filename.Split('.');
				Texture2D tex = m_game.TextureManager.Load(p.filename + ".png");
				if (p.apmFilename != null)
				{
					// Backslashes are converted to the platform separator so that only the bare
					// name remains. "Sprite\\Actor\\Pnj_01_graby.swf" loads
					// "SWF\\Pnj_01_graby.swf".
					string splited = Path.GetFileNameWithoutExtension(p.apmFilename.Replace('\\', Path.DirectorySeparatorChar));
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\" + splited + ".swf"));
					pnjGame.m_apm = apm;
				}
				p.sprite = tex;
				p.m_primitiveTexture = m_game.TextureManager.primitive;
				if (p.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(pnjGame, p.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(pnjGame, p.m_groupe);
			}
		}

		/// <summary>
		/// Creates every pet with its fixed animation and continues with loadEmitters. Unknown
		/// types are skipped.
		/// </summary>
		private void LoadPet()
		{
            nextAction = loadEmitters;
            Texture2D primTex = m_game.TextureManager.primitive;
			foreach (petEditor p in LSD.pets)
			{
				// The rebound flag is cleared on every editor entry, including those later
				// skipped.
				p.m_enableYwokRebound = false;
				pet petGame = null;
				if (p.myType == petType.Tourne_Flyn)
				{
					petGame = new TourneFlyn(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_tourneflyn.swf"));
					petGame.m_apm = apm;
				}

				if (p.myType == petType.Nabey)
				{
					petGame = new Nabey(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_nabey.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Arbrisso)
				{
					petGame = new Arbrisso(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_arbrisso.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Caillarkne)
				{
					petGame = new Caillarkne(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_caillarakne.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.DiaboliChampi)
				{
					petGame = new DiaboliChampi(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_diabolichampi.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Baleinon)
				{
					petGame = new Baleinon(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_baleinon.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Cagureil)
				{
					petGame = new Cagureil(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_cagureuil.swf"));
					petGame.m_apm = apm;
				}

				if (p.myType == petType.Grolline)
				{
					petGame = new Grolline(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_Grolline.swf"));
					petGame.m_apm = apm;
				}

				if (p.myType == petType.Serplante)
				{
					petGame = new Serplante(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_Serplante.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Diodoux)
				{
					petGame = new Diodoux(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_diodon.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Lampion)
				{
					petGame = new Lampion(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_lampion.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Lampadaire)
				{
					petGame = new Lampadaire(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_lampadaire.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Bosquoeil)
				{
					petGame = new Bosquoeil(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_bosquoeil.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Croucrou)
				{
					petGame = new Croucrou(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_Croucrou.swf"));
					petGame.m_apm = apm;
				}
				if (p.myType == petType.Sac)
				{
					petGame = new Sac(p, m_game.LevelContainer);
					GFXAnimation apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pet_sac.swf"));
					petGame.m_apm = apm;
				}
				if (petGame == null) continue;
				// Only the first space-separated word of scriptId is requested as a script.
				String scriptName = p.scriptId.Split(' ')[0];
				m_game.LevelContainer.getScript(scriptName);

				String[] filename = p.filename.Split('.');
				Texture2D tex = m_game.TextureManager.Load(p.filename + ".png");
				p.sprite = tex;
				// The rectangle keeps its X and Y but takes the sprite's pixel size.
				p.primitive = new Rectangle(p.primitive.X, p.primitive.Y, p.sprite.Width, p.sprite.Height);
				int j = 0;
				p.m_primitiveTexture = primTex;
				if (p.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(petGame, p.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(petGame, p.m_groupe);
			}
		}

		/// <summary>
		/// Final stage. Clearing nextAction makes LoadEnded return true, and the progress value
		/// drops back to 0. Every button is built in this call.
		/// </summary>
		public void LoadButton()
		{
			nextAction = null;
			currentLoadIndicator = 0;
			Texture2D primTex = m_game.TextureManager.primitive;
			Texture2D oeil;
			Texture2D pupille;
			string fileNameWithoutExt;
			Texture2D fileNameTexture;
			foreach (EditorButton b in LSD.Buttons)
			{
				oeil = m_game.TextureManager.Load("oeil.png");
				pupille = m_game.TextureManager.Load("pupille.png");
				fileNameWithoutExt = Path.GetFileNameWithoutExtension(b.filename);

				// Button textures are loaded through GetAppPath with only the bare file name,
				// unlike the other stages.
				fileNameTexture = m_game.TextureManager.Load(PathManager.GetAppPath(fileNameWithoutExt + ".png"));
				b.sprite = fileNameTexture;
				if (string.IsNullOrEmpty(b.nightFilenameFullpath) == false)
				{
					string langueText = Path.GetFileNameWithoutExtension(b.nightFilename);
					b.sprite_subtile = m_game.TextureManager.Load(PathManager.GetAppPath(langueText + ".png"));
				}
				ToMapButton bvalue = null;
				// The type selects the class. Level, world and extra buttons also get the shared
				// eye and pupil textures.
				if (b.m_ButtonType == BUTTON_TYPE.classic)
				{
					bvalue = new ToMapButton(b, m_game.LevelContainer);
				}
				if (b.m_ButtonType == BUTTON_TYPE.playlvl)
				{
					// The level preview "lvl" + Tag + ".png" is requested here and the result is
					// not kept. Tag "5" requests "lvl5.png".
					m_game.TextureManager.Load("lvl" + b.Tag + ".png");
					bvalue = new LevelSelecButton(b, m_game.LevelContainer, m_game.TextureManager);
					((LevelSelecButton)bvalue).m_oeil = oeil;
					((LevelSelecButton)bvalue).m_pupille = pupille;
				}
				if (b.m_ButtonType == BUTTON_TYPE.CHANGEWORD)
				{
					bvalue = new WorldSelector(b, m_game.LevelContainer);
					((WorldSelector)bvalue).m_oeil = oeil;
					((WorldSelector)bvalue).m_pupille = pupille;
					// World selectors start with both base sprites on the day texture. A night
					// file then switches the off sprite and the subtile to the night texture.
					b.sprite = ((WorldSelector)bvalue).m_offBaseSprite = ((WorldSelector)bvalue).m_onBaseSprite = fileNameTexture;
					if (string.IsNullOrEmpty(b.nightFilenameFullpath) == false)
					{
						Texture2D greenT = m_game.TextureManager.Load(b.nightFilename + ".png");
						((WorldSelector)bvalue).m_offBaseSprite = greenT;
						b.sprite_subtile = greenT;
					}
				}
				if (b.m_ButtonType == BUTTON_TYPE.EXTRA)
				{
					bvalue = new IlluViewerButton(b, m_game.LevelContainer, m_game.GameSaveData);
					var illuv = (IlluViewerButton)bvalue;
					illuv.m_oeil = oeil;
					illuv.m_pupille = pupille;
					// Adds seven illustrations, i from 1 to 7. World 2 gives "illu_2_1.png"
					// through "illu_2_7.png".
					for (int i = 1; i < 8; i++)
					{
						var d = "illu_" + m_game.LevelContainer.getWorldId(m_levelId) + "_" + i + ".png";
						illuv.AddIllu(d, m_game.TextureManager.Load(d));
					}
				}
				b.m_primitiveTexture = primTex;
				// The game position is the bottom-left corner, and the button is explicitly kept
				// from removal.
				bvalue.gameposition = new Vector2(b.primitive.X, b.primitive.Y - b.primitive.Height);
				bvalue.po.ToRemove = false;
				if (b.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(bvalue, b.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(bvalue, b.m_groupe);
			}
		}

		/// <summary>
		/// Rebuilds the world tag table from scratch and continues with LoadButton. Spawn tags
		/// place the camera and players, and challenge tags have their script requested.
		/// </summary>
		public void LoadWorldTags()
		{
			nextAction = LoadButton;
			m_game.LevelContainer.m_worldtags.Clear();
			Vector2 min = new Vector2(100000);
			Vector2 max = new Vector2(0);
			foreach (WorldTag tag in LSD.worldtags)
			{
				// Keys are lower-cased. A second tag with the same name is stored under the name
				// plus the current entry count, so "Start" then "start" give "start" and "start1",
				// and an error message is set.
				if (m_game.LevelContainer.m_worldtags.ContainsKey(tag.name.ToLowerInvariant()))
				{
					m_game.ErrorString = "WARNING: 2 worldtag ont le meme nom: " + tag.name;
					m_game.LevelContainer.m_worldtags.Add(tag.name.ToLowerInvariant() + m_game.LevelContainer.m_worldtags.Count(), tag);
				}
				else
					m_game.LevelContainer.m_worldtags.Add(tag.name.ToLowerInvariant(), tag);
				// Each spawn tag overwrites the camera, player positions, time reference and
				// challenge flag, so the last spawn tag in the list wins.
				if (tag.SpawnPoint)
				{
					// Y is negated for the camera. A tag at (500, 200) puts the camera at (500,
					// 160) with both targets at (500, -200).
					m_game.Camera.Position = new Vector2(tag.getposition().X, -tag.getposition().Y + 360f);
					m_game.Camera.TargetGame = new Vector2(tag.getposition().X, -tag.getposition().Y);
					m_game.Camera.TargetCinematic = new Vector2(tag.getposition().X, -tag.getposition().Y);
					m_game.LevelContainer.m_Player.setCenterPosition(tag.getposition());
					m_game.LevelContainer.m_Player.m_RespawnPosition = tag.getposition();
					m_game.LevelContainer.m_players[1].m_RespawnPosition = tag.getposition();
					int time = 0;
					// A Tag that does not parse leaves the time reference at 0.
					Int32.TryParse(tag.Tag, out time);
					m_game.GameContext.CurrentLevelContext.m_currentLevelTimeReference = time;
					m_game.LevelContainer.isChallenge = tag.isChallenge;
				}
				// A challenge tag with an empty Tag is skipped here, after any spawn handling
				// above has already run.
				if (tag.isChallenge)
				{
					if (string.IsNullOrEmpty(tag.Tag))
						continue;
					string idScript;
					idScript = tag.Tag.Split(' ')[0];
					String path = PathManager.GetAppPath("Content\\scripts\\" + idScript + ".txt");
					if (File.Exists(path))
					{
						string text = File.ReadAllText(path);
						m_game.LevelContainer.getScript(idScript);
					}
				}
			}
		}

		/// <summary>
		/// Parameterless form so the stage fits the Action in nextAction.
		/// </summary>
		private void LoadB2Obj()
		{
			LoadB2Obj(true);
		}

		/// <summary>
		/// Creates root physics objects, 10 per call, and continues with loadSlot. Entries with a
		/// parent only get their textures loaded here; recreateBodies attaches them to their parent
		/// later.
		/// </summary>
		public void LoadB2Obj(bool AddToGlobalList)
		{
			Texture2D primTex = m_game.TextureManager.primitive;
			List<B2GameObject> cacheObjects = new List<B2GameObject>();
			Console.WriteLine("  Loading B2object");
			List<Box2dObject> cacheBodyChild = new List<Box2dObject>();
			for (int index = currentIndex; currentIndex < index + 10; currentIndex++)
			{
				if (!(LSD.B2Object.Count > currentIndex))
				{
					nextAction = loadSlot;
					StepUpLoading();
					return;
				}
				Box2dObject bod = LSD.B2Object[currentIndex];
				// Each entry is cloned, so the game object works on a copy while LSD keeps the
				// editor data.
				Box2dObject bodyShape = (Box2dObject)bod.Clone();
				// A non-empty parent name marks a child. Its day and night textures are loaded
				// now, but no object is created.
				if (bodyShape.parent != null)
				{
					if (bodyShape.parent.CompareTo("") != 0)
					{
						cacheBodyChild.Add(bodyShape);
						m_game.TextureManager.Load(bodyShape.filename + ".png");
						if (String.IsNullOrEmpty(bodyShape.nightFilename) == false)
						{
							m_game.TextureManager.Load(bodyShape.nightFilename + ".png");
						}
						continue;
					}
				}
				B2GameObject bourrine = new B2GameObject(bodyShape, m_game.LevelContainer);
				String[] filename = bodyShape.filename.Split('.');
				if (bodyShape.apmFilename != null)
					if (bodyShape.apmFilename.CompareTo("") != 0)
					{
						// The animation is looked up under "SWF" first, then under "AnimatedBGSWF"
						// if that returns null.
						var apm = GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\" + bodyShape.apmFilename + ".swf"));
						if (apm == null)
							apm = GFXManager.LoadAnimation(PathManager.GetContentPath("AnimatedBGSWF\\" + bodyShape.apmFilename + ".swf"));
						bourrine.m_apm = apm;
					}
				bodyShape.sprite = m_game.TextureManager.Load(bodyShape.filename + ".png");
				if (bodyShape.nightFilenameFullpath.CompareTo("") != 0)
				{
					String[] nightfilename = bodyShape.nightFilename.Split('.');
					bodyShape.sprite_subtile = m_game.TextureManager.Load(bodyShape.nightFilename + ".png");
				}
				bodyShape.m_primitiveTexture = primTex;
				// The game position is the bottom-left corner, Y minus Height.
				bourrine.gameposition = new Vector2(bodyShape.primitive.X, bodyShape.primitive.Y - bodyShape.primitive.Height);
				if (bodyShape.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(bourrine, bodyShape.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(bourrine, bodyShape.m_groupe);
			}
		}

		/// <summary>
		/// Creates slot objects, 10 per call, all sharing the "Slot.png" texture for day and night.
		/// It continues with LoadEnemies.
		/// </summary>
		private void loadSlot()
		{
			Texture2D primTex = m_game.TextureManager.primitive;
			Console.WriteLine("  Loading B2Slot");
			for (int index = currentIndex; currentIndex < index + 10; currentIndex++)
			{
				if (!(LSD.B2Slots.Count > currentIndex))
				{
					nextAction = LoadEnemies;
					StepUpLoading();
					return;
				}
				B2BulleSlot bsl = LSD.B2Slots[currentIndex];
				B2Slot pipou = new B2Slot(bsl, m_game.LevelContainer, m_game.Camera);
				Texture2D tex = m_game.TextureManager.Load("Slot.png");
				bsl.sprite = tex;
				bsl.sprite_subtile = tex;
				bsl.m_primitiveTexture = primTex;
				pipou.gameposition = new Vector2(bsl.primitive.X, bsl.primitive.Y - bsl.primitive.Height);
				if (bsl.BackPlayer)
					m_game.LevelContainer.AddObjectOnLoading(pipou, bsl.m_groupe);
				else
					m_game.LevelContainer.AddFrontObjetOnLoading(pipou, bsl.m_groupe);
			}
		}

		/// <summary>
		/// Creates the Box2D joints of one group. Each end is attached to a named object's body, or
		/// to the physics reference body when the end is unnamed. Joins already created are
		/// skipped.
		/// </summary>
		public void RecreateJoin(int grpId)
		{
			Console.WriteLine("  Loading B2Join");
			foreach (B2EditorJoin join in LSD.B2Joins)
			{
				bool FixRotation = false;
				B2GameObject objA = null, objB = null;
				// Joins of other groups are skipped.
				if (join.m_groupe != grpId) 
					continue;
			    if (m_game.LevelContainer.JointAlreadyCreated(join))
			        continue;
				// A width under 6 pixels is forced to 1 and the height is kept, so a 4×80 join
				// becomes 1×80 before the anchors are computed.
				if (join.primitive.Width < 6)
					join.primitive = new Rectangle(join.primitive.X, join.primitive.Y, 1, join.primitive.Height);
				JointDef jointDef = null;
				// RopeLike becomes a distance joint with spring settings, Liniar a prismatic joint
				// and Circular a revolute joint.
				if (join.type == JoinType.RopeLike)
				{
					jointDef = new DistanceJointDef();
					((DistanceJointDef)jointDef).frequencyHz = join.frequencyHz;
					((DistanceJointDef)jointDef).dampingRatio = join.dampingRatio;
				}
				if (join.type == JoinType.Liniar)
				{
					// The motor speed is rotorSpeed × 0.6π, so a rotorSpeed of 1 gives about
					// 1.885. A join on the night layer gets speed 0.
					jointDef = new PrismaticJointDef();
					((PrismaticJointDef)jointDef).motorSpeed = join.rotorSpeed*0.6f*(float)Math.PI;

					if (join.m_vision_layer == Vision_Layer.Night)
					{
						((PrismaticJointDef)jointDef).motorSpeed = 0;
					}
					((PrismaticJointDef)jointDef).enableMotor = true;
				}
				if (join.type == JoinType.Circular)
				{
					jointDef = new RevoluteJointDef();
					((RevoluteJointDef)jointDef).motorSpeed = join.rotorSpeed*0.6f*(float)Math.PI;
				}
				// An unknown join type returns, and the remaining joins are not processed on this
				// call.
				if (jointDef == null)
					return;
				// The join's box centre in physics units, used as the pivot for rotating the
				// anchor offsets.
				Vector2 itemJointPosition = new Vector2(join.GetBox().X + join.GetBox().Width/2,
														join.GetBox().Y + join.GetBox().Height/2) / Constants.BOX2D_SPEED_RATIO;
				Vector2 pointAInWorld;
				// A named object is looked up by name first, then in the dictionary. The join is
				// skipped if the object is in neither, with an error message set. It is also
				// skipped if the object is found only in the dictionary, or if it has no body.
				if (string.IsNullOrEmpty(join.objectA) == false)// si il a une ame
				{
					GameObject objectAa = m_game.LevelContainer.getObjectByName(join.objectA);
					if (objectAa == null)
					{
						objectAa = m_game.LevelContainer.GetObjInDictionnary(join.objectA);
						if (objectAa == null)
						{
							string MessageErreur = "j ai pas trouve lobjet ->" + join.objectA + "<-\n";
							MessageErreur += "verifie les groupes et les espaces \n";
							MessageErreur += "Dans de doute je vais quand même crasher ... juste pour le fun \n";
							m_game.ErrorString = MessageErreur;
						}
						continue;
					}
					if (objectAa.m_body == null)
						continue;
					if (objectAa is B2Slot)
					{
						FixRotation = false;
					}
					objA = objectAa as B2GameObject;
					jointDef.bodyA = objectAa.m_body;
					// End A starts at offset (-W/2, H/2) from the join centre. That offset is
					// rotated by -rotation, with rotation restored afterwards, and moved to world
					// coordinates.
					Vector2 VectorObjJ = new Vector2 (-join.primitive.Width / 2, join.primitive.Height / 2) / Constants.BOX2D_SPEED_RATIO;
					float objJrotation = (float)(-join.rotation % (2 * Math.PI));
					Matrix worldRotation = new Matrix();
					join.rotation *= -1;
					worldRotation.M11 = (float)Math.Cos(join.rotation);
					worldRotation.M12 = (float)Math.Sin(-join.rotation);
					worldRotation.M21 = (float)Math.Sin(join.rotation);
					worldRotation.M22 = (float)Math.Cos(join.rotation);
					join.rotation *= -1;
					Vector2 m = VectorObjJ;
					Vector2 vectra = new Vector2 (m.X * worldRotation.M11 + m.Y * worldRotation.M12,
										  m.X * worldRotation.M21 + m.Y * worldRotation.M22);
					VectorObjJ = vectra + itemJointPosition;
					// The world point is then made relative to body A's world centre and rotated
					// by the body's negated angle.
					Vector2 bodyPositionObjA = jointDef.bodyA.GetWorldCenter();
					worldRotation = new Matrix();
					float rotation = -jointDef.bodyA.Rotation;
					worldRotation.M11 = (float)Math.Cos(rotation);
					worldRotation.M12 = (float)Math.Sin(-rotation);
					worldRotation.M21 = (float)Math.Sin(rotation);
					worldRotation.M22 = (float)Math.Cos(rotation);
					VectorObjJ -= bodyPositionObjA;
					VectorObjJ = new Vector2 (VectorObjJ.X * worldRotation.M11 + VectorObjJ.Y * worldRotation.M12,
										  VectorObjJ.X * worldRotation.M21 + VectorObjJ.Y * worldRotation.M22);
                    // forcedCenter puts the anchor on body A's centre and ignores the computed
                    // offset.
                    if (join.forcedCenter == false)
                    {
                        pointAInWorld = VectorObjJ;
                    }
                    else
                    {
                        pointAInWorld = Vector2.Zero;
                    }
				}
				else// si il a pas d ame
				{
					// Without object A, the reference body is used and the offset from its centre
					// is not rotated by its angle.
					jointDef.bodyA = m_game.PhysicEngine.m_referenceBody;
					Vector2 bodyPositionObjA = jointDef.bodyA.GetWorldCenter();
					Vector2 VectorObjJ = new Vector2 (-join.primitive.Width / 2, join.primitive.Height / 2) / Constants.BOX2D_SPEED_RATIO;
					float objJrotation = (float)(-join.rotation % (2 * Math.PI));
					Matrix worldRotation = new Matrix();
					join.rotation *= -1;
					worldRotation.M11 = (float)Math.Cos(join.rotation);
					worldRotation.M12 = (float)Math.Sin(-join.rotation);
					worldRotation.M21 = (float)Math.Sin(join.rotation);
					worldRotation.M22 = (float)Math.Cos(join.rotation);
					join.rotation *= -1;
					Vector2 m = VectorObjJ;
					Vector2 vectra = new Vector2 (m.X * worldRotation.M11 + m.Y * worldRotation.M12,
										  m.X * worldRotation.M21 + m.Y * worldRotation.M22);
					VectorObjJ = vectra + itemJointPosition;
					VectorObjJ -= bodyPositionObjA;
					pointAInWorld = VectorObjJ;
				}
				Vector2 pointBInWorld;
				if (string.IsNullOrEmpty(join.objectB) == false && (join.objectB.CompareTo("") != 0))
				{
					GameObject objectBa = m_game.LevelContainer.getObjectByName(join.objectB);
					if (objectBa == null)
					{
						objectBa = m_game.LevelContainer.GetObjInDictionnary(join.objectB);
						if (objectBa == null)
						{
							string MessageErreur = "j ai pas trouve lobjet ->" + join.objectB + "<-\n";
							MessageErreur += "verifie les groupes et les espaces \n";
							MessageErreur += "Dans de doute je vais quand même crasher ... juste pour le fun \n";
							m_game.ErrorString = MessageErreur;
						}
						continue;
					}
					objB = objectBa as B2GameObject;
					if (objectBa.m_body == null)
						continue;
					jointDef.bodyB = objectBa.m_body;
					// End B uses offset (W/2, -H) when attached to an object, and (W/2, H/2) when
					// attached to the reference body. Otherwise it goes through the same rotation
					// steps as end A.
					Vector2 VectorObjJ = new Vector2 (join.primitive.Width / 2, -join.primitive.Height) / Constants.BOX2D_SPEED_RATIO;
					float objJrotation = (float)(-join.rotation % (2 * Math.PI));
					Matrix worldRotation = new Matrix();
					join.rotation *= -1;
					worldRotation.M11 = (float)Math.Cos(join.rotation);
					worldRotation.M12 = (float)Math.Sin(-join.rotation);
					worldRotation.M21 = (float)Math.Sin(join.rotation);
					worldRotation.M22 = (float)Math.Cos(join.rotation);
					join.rotation *= -1;
					Vector2 m = VectorObjJ;
					Vector2 vectra = new Vector2 (m.X * worldRotation.M11 + m.Y * worldRotation.M12,
										  m.X * worldRotation.M21 + m.Y * worldRotation.M22);
					VectorObjJ = vectra + itemJointPosition;

					Vector2 bodyPositionObjB = jointDef.bodyB.GetWorldCenter();
					worldRotation = new Matrix();
					float rotation = -jointDef.bodyB.Rotation;
					worldRotation.M11 = (float)Math.Cos(rotation);
					worldRotation.M12 = (float)Math.Sin(-rotation);
					worldRotation.M21 = (float)Math.Sin(rotation);
					worldRotation.M22 = (float)Math.Cos(rotation);
					VectorObjJ -= bodyPositionObjB;
					VectorObjJ = new Vector2 (VectorObjJ.X * worldRotation.M11 + VectorObjJ.Y * worldRotation.M12,
										  VectorObjJ.X * worldRotation.M21 + VectorObjJ.Y * worldRotation.M22);

                    if (join.forcedCenter == false)
                    {
                        pointBInWorld = VectorObjJ;
                    }
                    else
                    {
                        pointBInWorld = Vector2.Zero;
                    }
				}
				else
				{
					jointDef.bodyB = m_game.PhysicEngine.m_referenceBody;
					Vector2 bodyPositionObjB = jointDef.bodyB.GetWorldCenter();
					Vector2 VectorObjJ = new Vector2 (join.primitive.Width / 2f, join.primitive.Height / 2f) / Constants.BOX2D_SPEED_RATIO;
					float objJrotation = (float)(-join.rotation % (2 * Math.PI));
					Matrix worldRotation = new Matrix();
					join.rotation *= -1;
					worldRotation.M11 = (float)Math.Cos(join.rotation);
					worldRotation.M12 = (float)Math.Sin(-join.rotation);
					worldRotation.M21 = (float)Math.Sin(join.rotation);
					worldRotation.M22 = (float)Math.Cos(join.rotation);
					join.rotation *= -1;
					Vector2 m = VectorObjJ;
					Vector2 vectra = new Vector2 (m.X * worldRotation.M11 + m.Y * worldRotation.M12,
										  m.X * worldRotation.M21 + m.Y * worldRotation.M22);
					VectorObjJ = vectra + itemJointPosition;
					VectorObjJ -= bodyPositionObjB;

					pointBInWorld = VectorObjJ;
				}
				Joint jointe = null;
				// For a distance joint, the rest length is the current distance between the two
				// anchors in world coordinates, so the bodies start at that separation.
				if (jointDef is DistanceJointDef)
				{
					((DistanceJointDef)jointDef).localAnchorA = pointAInWorld;
					((DistanceJointDef)jointDef).localAnchorB = pointBInWorld;
					Vector2 t1 = jointDef.bodyA.GetWorldPoint(((DistanceJointDef)jointDef).localAnchorA);
					Vector2 t2 = jointDef.bodyB.GetWorldPoint(((DistanceJointDef)jointDef).localAnchorB);
					Vector2 direction = t2 - t1;
					((DistanceJointDef)jointDef).length = direction.Length();
					jointe = m_game.PhysicEngine.m_world.CreateJoint(jointDef);
					m_game.LevelContainer.addToJointList(join, jointe);
				}
				// The revolute pivot is body A's world centre plus the A offset. The motor is on,
				// with a torque cap of 10000.
				if (jointDef is RevoluteJointDef)
				{
					((RevoluteJointDef)jointDef).Initialize(jointDef.bodyA, jointDef.bodyB, jointDef.bodyA.GetWorldCenter() + pointAInWorld);
					((RevoluteJointDef)jointDef).enableMotor = true;
					((RevoluteJointDef)jointDef).maxMotorTorque = 10000f;
					jointe = m_game.PhysicEngine.m_world.CreateJoint(jointDef);
					m_game.LevelContainer.addToJointList(join, jointe);
				}
				// The slide axis follows the join rotation, and travel is limited from 0 to the
				// join width in physics units.
				if (jointDef is PrismaticJointDef)
				{
					Vector2 localAxis = new Vector2 ((float)Math.Cos(join.rotation), (float)-Math.Sin(join.rotation));
					((PrismaticJointDef)jointDef).Initialize(jointDef.bodyA, jointDef.bodyB, jointDef.bodyA.GetWorldCenter() + pointAInWorld,
															 Vector2.Normalize(localAxis));
					((PrismaticJointDef)jointDef).enableLimit = true;
					((PrismaticJointDef)jointDef).lowerTranslation = 0f;
					((PrismaticJointDef)jointDef).maxMotorForce = 100000f;
					((PrismaticJointDef)jointDef).upperTranslation = join.primitive.Width / Constants.BOX2D_SPEED_RATIO;
					// A zero rotorSpeed turns the motor off even though the Liniar branch enabled
					// it. A non-zero speed keeps it on and flags the attached objects as moving
					// platforms.
					if (join.rotorSpeed == 0)
					{
						((PrismaticJointDef)jointDef).enableMotor = false;
					}
					else
					{
						FixRotation = true;
						((PrismaticJointDef)jointDef).enableMotor = true;
					}
					jointe = m_game.PhysicEngine.m_world.CreateJoint(jointDef);
					m_game.LevelContainer.addToJointList(join, jointe);
				}

				// Objects that are not B2GameObject, such as slots, give a null objA or objB and
				// are not flagged.
				if (objA != null && FixRotation)
					objA.isMovingPlateform = true;
				if (objB != null && FixRotation)
					objB.isMovingPlateform = true;
			}
		}

		/// <summary>
		/// Adds one group's child shapes to parent physics objects already loaded. The first pass
		/// attaches editor polygons (BodyShape); the second attaches the child Box2dObjects that
		/// LoadB2Obj skipped.
		/// </summary>
		public void recreateBodies(int grpId)
		{
			foreach (BodyShape bod in LSD.BodyShape)
			{
				// Clones are used, so the LSD entries keep their editor values across calls.
				BodyShape bodyShape = (BodyShape)bod.Clone();
				B2GameObject go = m_game.LevelContainer.getObjectByName (bodyShape.parentName) as B2GameObject;
				// A parent found only in the dictionary is skipped without a message.
				if (go == null) {
					if (m_game.LevelContainer.GetObjInDictionnary (bodyShape.parentName) != null)
						continue;
					string MessageErreur = "j ai pas trouve le BodyShape parent ->" + bodyShape.parentName + "<-\n";
					MessageErreur += "verifie les groupes \n";
					MessageErreur += "mais je vais pas crasher ... parce que je suis cool. \n";
					MessageErreur += "par contre ce body ci n apparaitra pas .../n je ne suis pas divin non plus je peux pas deviner à qui je doit accorché la bodyShape\n";
					MessageErreur += "->" + bodyShape.name + "<- ( et oui c est utile de tout nommer)";
				}
				else {
					if (go.m_body == null)
						continue;
					if (go.po.m_groupe != grpId)
						continue;
					bodyShape.computeCenter ();
					Vector2 tempVe2 = go.m_body.GetWorldCenter ();
					// The shape is rotated with the parent's rotation around the parent's world
					// centre scaled by 100.
					bodyShape.applyRotation (go.po.rotation, tempVe2 * 100f * new Vector2 (1, 1));
					go.m_listShape.Add (bodyShape);
					PolygonShape shape = new PolygonShape();
					bodyShape.vertex.Reverse ();
					foreach (ToMapVertex vertex in bodyShape.vertex) {
						// Vertices are made relative to the parent centre (X + W/2, Y - H/2) and
						// Y-flipped. For a parent at (100, 300, 200, 100), (250, 260) becomes (50,
						// 10).
						vertex.realpositionFloat = vertex.realpositionFloat - new Vector2 (go.po.primitive.X + go.po.primitive.Width / 2, go.po.primitive.Y - go.po.primitive.Height / 2);
						vertex.realpositionFloat *= new Vector2 (1, -1);
					}
					bodyShape.computeTesselation ();
					bodyShape.vertex.Reverse ();
					// The shape was already added to the parent's m_listShape before this validity
					// check.
					if (bodyShape.isValid == false)
                        continue;
                    bodyShape.SetTexture(m_game.TextureManager.Load("primitive.png"), Vision_Layer.Classic);
					bodyShape.SetTexture(m_game.TextureManager.Load("primitive_Day.png"), Vision_Layer.Day);
					bodyShape.SetTexture(m_game.TextureManager.Load("primitive_Night.png"), Vision_Layer.Night);
					BodyDef def = new BodyDef ();
					float height = bodyShape.getAABB ().Height;
					Vector2[] vertices = new Vector2[bodyShape.vertex.Count];
					// Reverse order and a Y flip back give Box2D vertices in physics units.
					for (int j = 0; j < bodyShape.vertex.Count; j++) {
						vertices [j] = bodyShape.vertex [bodyShape.vertex.Count - 1 - j].realpositionFloat  * new Vector2(1,-1)
								/ Constants.BOX2D_SPEED_RATIO;
					}
					shape.Set (vertices, bodyShape.vertex.Count);
					Fixture fixture = go.addShape (shape);
					fixture._userData = new fixtureUserData();
					fixture.SetSensor(bodyShape.Sensor);
					Texture2D tex = m_game.TextureManager.Load("Checkpoint1.png");
					// The fixture's draw entry has no sprite, only rotation, tint and size.
					go.textureList.Add (fixture, new SoonObj{ m_sprite = null, m_rotation = -bodyShape.rotation,teinte = bodyShape.teinte
						, size = new Vector2(bodyShape.primitive.Width, bodyShape.primitive.Height)});
					fixture.SetRestitution (0);
					fixture.SetFriction (((Box2dObject)go.po).Friction);
					go.ResetParams ();
					// A third reverse leaves the clone's vertex list reversed compared with its
					// state on entry.
					bodyShape.vertex.Reverse ();
				}
			}
			// Second pass: every Box2dObject with a non-empty parent becomes a box fixture on that
			// parent's body.
			foreach (Box2dObject box in LSD.B2Object)
            {
                if (box.parent == null)
                {
                    continue;
                }
				if (box.parent.CompareTo("") == 0)
					continue;
				Box2dObject bodyShape = (Box2dObject) box.Clone();
				B2GameObject go = (B2GameObject) m_game.LevelContainer.getObjectByName(bodyShape.parent);
				if (go == null) {
					if (m_game.LevelContainer.GetObjInDictionnary (bodyShape.parent) != null)
						continue;
					string MessageErreur = "j ai pas trouve le Body parent ->" + bodyShape.parent + "<-\n";
					MessageErreur += "verifie les groupes \n";
					MessageErreur += "mais je vais pas crasher ... parce que je suis cool. \n";
					MessageErreur += "par contre ce body ci n apparaitra pas .../n je ne suis pas divin non plus je peux pas deviner à qui je doit accorché l objet\n";
					MessageErreur += "->" + bodyShape.name + "<- ( et oui c est utile de tout nommer)";
					m_game.ErrorString = MessageErreur;
					continue;
				}
				else {
					if (go.m_body == null)
						continue;
					if (go.po.m_groupe != grpId)
						continue;
					// Each attached child adds one to the parent's texture count.
					go.m_nbTextureValid++;
					PolygonShape polygonShape = new PolygonShape();
					Vector2 halfDimension = new Vector2 (bodyShape.primitive.Width / (2 * Constants.BOX2D_SPEED_RATIO),
													 bodyShape.primitive.Height / (2 * Constants.BOX2D_SPEED_RATIO));

					// The offset runs from the parent centre to the child centre, using integer
					// halves. A parent at (100, 300, 200, 100) and a child at (150, 280, 40, 20)
					// give (-30, 20) before scaling.
					Vector2 positionObject = new Vector2 (bodyShape.primitive.X + bodyShape.primitive.Width / 2 - go.po.primitive.X -
													  go.po.primitive.Width / 2 , bodyShape.primitive.Y - bodyShape.primitive.Height / 2 -
													  (go.po.primitive.Y - go.po.primitive.Height / 2));
					polygonShape.SetAsBox (halfDimension.X, halfDimension.Y, positionObject / Constants.BOX2D_SPEED_RATIO
													, (float)-bodyShape.rotation);
					// Density comes from the parent's weight, and only fixtures that are not
					// render-only pass true to fixtureUserData.
					Fixture fixture = go.m_body.CreateFixture (polygonShape, ((Box2dObject) go.po).m_oWeight);
					fixture._userData = new fixtureUserData (bodyShape.onlyRender == false);
                    // Category 32 with mask 59 lets these fixtures meet the category-8 ground
                    // created by loadRectangle and LoadPlateforme.
                    fixture._filter.categoryBits = 32;
                    fixture._filter.maskBits = 59;
					String[] filename = bodyShape.filename.Split ('.');
					// Each fixture gets its own sprite entry, and a night sprite and name are
					// added only when a night file is set.
					SoonObj soon = new SoonObj {
						m_spriteName = bodyShape.filename,
						m_sprite = m_game.TextureManager.Load (bodyShape.filename + ".png"),
						m_rotation = -bodyShape.rotation
						, teinte = bodyShape.teinte, size = new Vector2(bodyShape.primitive.Width, bodyShape.primitive.Height)};
					if (string.IsNullOrEmpty(bodyShape.nightFilename) == false)
					{
						soon.m_sprite_subtil = m_game.TextureManager.Load (bodyShape.nightFilename + ".png");
						soon.m_sprite_subtilName = bodyShape.nightFilename;
					}
					go.textureList.Add (fixture, soon);
					fixture.SetRestitution (0);
					fixture.SetFriction (((Box2dObject)go.po).Friction);
					go.ResetParams ();
				}
			}
		}

		/// <summary>
		/// Places every particle source as a 10×10 object at the editor centre with Y negated,
		/// always under group 0. It continues with LoadBreakable.
		/// </summary>
		public void LoadParticles()
		{
			nextAction = LoadBreakable;
			foreach (EditorParticule part in LSD.particules)
			{
				PhysicObject obj = new PhysicObject();
				obj.name = part.name;
				obj.primitive = new Rectangle((int)part.getCenterPosition().X, (int)-part.getCenterPosition().Y, 10, 10);
				EnvironnementParticle particle = new EnvironnementParticle (obj, m_game.LevelContainer);
				// Layer and rotation are copied after the particle is built, on the same
				// PhysicObject it holds.
				obj.m_layer = part.m_layer;
				obj.rotation = part.rotation;
				particle.ParticleName = part.Tag;
				m_game.LevelContainer.AddObjectOnLoading(particle, 0);
			}
		}

	    /// <summary>
	    /// Places every sound emitter as a 10×10 object at the editor centre with Y negated, under
	    /// group 0. It continues with LoadParticles.
	    /// </summary>
	    public void loadEmitters()
	    {
            nextAction = LoadParticles;
            foreach (EditorEmiter part in LSD.emitters)
            {
                PhysicObject obj = new PhysicObject();
                obj.name = part.name;
                obj.primitive = new Rectangle((int)part.getCenterPosition().X, (int)-part.getCenterPosition().Y, 10, 10);
                EnvironnementParticle particle = new EnvironnementParticle(obj, m_game.LevelContainer);
                particle.soundGroupe = part.groupe;
                particle.soundName = part.soundName;
                m_game.LevelContainer.AddObjectOnLoading(particle, 0);
            }
	    }

		/// <summary>
		/// Does nothing when no container has been given yet.
		/// </summary>
		public void clear()
		{
			if (LSD != null)
				LSD.clearLSD();
		}
    }
	
}
