using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Box2D.net;
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using DrateLin.Controller;
using DrateLin.Engine.Background;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.Script;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Tools;

namespace DrateLin.Engine
{
    /// <summary>
    /// Holds the level being played: its objects by group, triggers, drafts, backgrounds, shapes,
    /// joints, world tags and the four players. Group 0 is in play once the level is loaded; any
    /// other group waits in m_groupeDictionary until it is spawned (m_remoteLoadGroup) and leaves
    /// play again through killGroup. Objects marked ToRemove leave for good.
    /// </summary>
    public class LevelContainer : IDisposable
    {
        public Game Game { get; private set; }
        public GameContext GameContext { get { return Game.GameContext; } }
        public GameSaveData GameSaveData { get { return Game.GameSaveData; } }

        public List<string> m_AssetFolders = new List<string>();
        public int m_levelId;
        public ListSaveData LSD;
        public int currentLoadID;
        public Texture2D m_loadSprite;

        public Player m_Player;
        public Dictionary<int, Player> m_players = new Dictionary<int, Player>();

        /// <summary>
        /// Objects in play; m_oObjRenderList holds those drawn behind the player, the other list
        /// those drawn in front of it.
        /// </summary>
        public List<GameObject> m_allObj = new List<GameObject>();
        public List<GameObject> m_oObjRenderList = new List<GameObject>();
        public List<GameObject> m_oObjRenderListFrontPlayer = new List<GameObject>();
        public Dictionary<int, List<GameObject>> m_groupeDictionary = new Dictionary<int, List<GameObject>>();
        public List<int> m_remoteLoadGroup = new List<int>();
        private List<KeyValuePair<GameObject, int>> m_objToAdd = new List<KeyValuePair<GameObject, int>>();

        public Dictionary<int, List<DrateLin.Trigger.TriggerGeneric>> m_triggerDictionary =
            new Dictionary<int, List<DrateLin.Trigger.TriggerGeneric>>();
        private List<DrateLin.Trigger.TriggerGeneric> m_activeTriggers = new List<DrateLin.Trigger.TriggerGeneric>();
        public List<Draft> m_drafts = new List<Draft>();
        public Dictionary<string, WorldTag> m_worldtags = new Dictionary<string, WorldTag>();
        public Dictionary<ToMapShape, Body> m_shape = new Dictionary<ToMapShape, Body>();
        public List<Plateforme> m_pGrounds = new List<Plateforme>();
        public Dictionary<B2EditorJoin, Joint> m_JointList = new Dictionary<B2EditorJoin, Joint>();
        public List<RevoluteJoint> m_JointToStop = new List<RevoluteJoint>();

        public List<GameBackground> m_pbackgrounds = new List<GameBackground>();
        public List<GameBackground> m_Fronts = new List<GameBackground>();
        public List<GameBackground> m_FrontsPlayer = new List<GameBackground>();
        public List<GameBackground> m_FirstFront = new List<GameBackground>();
        public List<GameBackground> m_Borders = new List<GameBackground>();

        // Challenge: the garbage line (world Y, down) rises by challengeSpeed; the player dies below it.
        public Vector2 garbagePosition = new Vector2(0, float.MaxValue);
        public Vector2 garbageSize;
        public bool isChallenge;
        public bool challengeSucces;
        public bool challengeNoobMode;
        public bool challengeNoobAskAllow = true;
        public float challengeSpeed;
        public float challengePauseTime;

        private int m_worldId = 1;
        private Dictionary<string, string> m_assetIndex;

        public LevelContainer(Game game, string assetPathTxt)
        {
            Game = game;
            // AssetPath.txt (shipped): one folder per line, relative to the exe folder.
            foreach (string line in File.ReadAllLines(assetPathTxt))
            {
                if (line.Trim().Length > 0)
                    m_AssetFolders.Add(PathManager.GetAppPath(line.Trim()));
            }
        }

        #region Loading
        /// <summary>
        /// Reads Content\Levels\level&lt;id&gt;.xml as the editor saves it and hands it to the
        /// LevelLoader. Video levels have no file.
        /// </summary>
        public void LoadLevel(int id)
        {
            m_levelId = id;
            if (id < 50)
                m_worldId = getWorldId(id);
            LSD = new ListSaveData();
            if (!isCurrentLevelVideo())
            {
                string path = PathManager.GetContentPath("Levels\\level" + id + ".xml");
                if (File.Exists(path))
                    LSD = XmlSerializable.LoadFromFile<ListSaveData>(path);
                else
                    Game.ErrorString = "Level file not found: " + path;
            }
            Game.levelLoader.initialiseLoad(id, LSD);
        }

        /// <summary>
        /// Puts group 0 in play once every phase is loaded (world tags and challenge included),
        /// and places the players.
        /// </summary>
        public void finishLoadLevel()
        {
            garbageSize = new Vector2(Game.TextureManager.GarbageSprite.Width, Game.TextureManager.GarbageSprite.Height);
            foreach (Player p in m_players.Values)
            {
                p.resetPlayer();
                p.m_body.SetLinearVelocity(Vector2.Zero);
                p.isActive = p == m_Player;
                p.m_body.SetActive(p == m_Player);
            }
            // A level without a spawn point (menus) keeps the player hidden.
            m_Player.m_visible = false;
            foreach (WorldTag tag in LSD.worldtags)
            {
                if (tag.SpawnPoint)
                    m_Player.m_visible = true;
            }
            spawnGroup(0);
            if (isCurrentLevelVideo())
            {
                // Levels 71 to 74 lead to the worlds' first levels 10 to 40 (as Game.RewriteConfig
                // maps them); no video asset ships, so the player has nothing to play and ends at once.
                Game.VideoManager.playVideo(null, 10 * (m_levelId - 70), false, Game.getConfig().Volume, true);
            }
        }

        public bool needLoadPresseValidation()
        {
            // Played levels are below 70 (70 and up are menus, videos and the start level).
            return m_levelId < 70;
        }

        public bool isCurrentLevelVideo()
        {
            // The ids Game.RewriteConfig turns into a world's first level (10 * (id - 70)).
            return m_levelId > 70 && m_levelId < 75;
        }

        public void checkDicoKey(int groupe)
        {
            if (!m_triggerDictionary.ContainsKey(groupe))
                m_triggerDictionary.Add(groupe, new List<DrateLin.Trigger.TriggerGeneric>());
            if (!m_groupeDictionary.ContainsKey(groupe))
                m_groupeDictionary.Add(groupe, new List<GameObject>());
        }

        public void AddObjectOnLoading(GameObject obj, int groupe)
        {
            obj.po.BackPlayer = true;
            addOnLoading(obj, groupe);
        }

        public void AddFrontObjetOnLoading(GameObject obj, int groupe)
        {
            obj.po.BackPlayer = false;
            addOnLoading(obj, groupe);
        }

        private void addOnLoading(GameObject obj, int groupe)
        {
            checkDicoKey(groupe);
            m_groupeDictionary[groupe].Add(obj);
            // Group 0 is in play at once (found by name while loading), initialised at the end.
            if (groupe == 0)
                addToLists(obj);
        }

        /// <summary>
        /// Runtime spawn: the object joins at the next Update, so the caller can still set it up.
        /// </summary>
        public void AddObject(GameObject obj, int groupe = 0)
        {
            m_objToAdd.Add(new KeyValuePair<GameObject, int>(obj, groupe));
        }

        public void AddPlayer(Player p)
        {
            m_Player = p;
        }

        public void AddBackground(GameBackground bg, Layer layer)
        {
            if (layer == Layer.BackPlayer)
                m_pbackgrounds.Add(bg);
            else if (layer == Layer.FirstFront)
                (bg.m_EditorBg.shader == shaderType.BORDER ? m_Borders : m_FirstFront).Add(bg);
            else
                (bg.m_EditorBg.BackPlayer ? m_Fronts : m_FrontsPlayer).Add(bg);
        }

        public void AddDraft(Draft draft)
        {
            m_drafts.Add(draft);
        }

        public void AddPlateforme(Plateforme p)
        {
            m_pGrounds.Add(p);
        }

        public PhysicObject createPhysicObject(Rectangle primitive, string textureName)
        {
            return createPhysicObject<PhysicObject>(primitive, textureName);
        }

        public T createPhysicObject<T>(Rectangle primitive, string textureName) where T : PhysicObject, new()
        {
            T po = new T();
            po.primitive = primitive;
            po.sprite = po.sprite_subtile = Game.TextureManager.Load(textureName);
            po.m_primitiveTexture = Game.TextureManager.primitive;
            return po;
        }

        public void addToJointList(B2EditorJoin join, Joint joint)
        {
            m_JointList[join] = joint;
        }

        public bool JointAlreadyCreated(B2EditorJoin join)
        {
            return m_JointList.ContainsKey(join);
        }

        /// <summary>
        /// Body shapes of the level whose parent is <paramref name="name"/> become fixtures of
        /// <paramref name="go"/> (as LevelLoader.recreateBodies does for a group).
        /// </summary>
        internal void recreateBossTricotonBodies(B2GameObject go, string name)
        {
            foreach (BodyShape bod in getBodyShape(name))
            {
                BodyShape bodyShape = (BodyShape)bod.Clone();
                bodyShape.computeCenter();
                bodyShape.applyRotation(go.po.rotation, go.m_body.GetWorldCenter() * 100f);
                go.m_listShape.Add(bodyShape);
                bodyShape.vertex.Reverse();
                foreach (ToMapVertex vertex in bodyShape.vertex)
                {
                    vertex.realpositionFloat = (vertex.realpositionFloat - new Vector2(go.po.primitive.X + go.po.primitive.Width / 2,
                        go.po.primitive.Y - go.po.primitive.Height / 2)) * new Vector2(1, -1);
                }
                bodyShape.computeTesselation();
                bodyShape.vertex.Reverse();
                if (bodyShape.isValid == false)
                    continue;
                Vector2[] vertices = new Vector2[bodyShape.vertex.Count];
                for (int j = 0; j < vertices.Length; j++)
                    vertices[j] = bodyShape.vertex[vertices.Length - 1 - j].realpositionFloat * new Vector2(1, -1)
                        / Constants.BOX2D_SPEED_RATIO;
                PolygonShape shape = new PolygonShape();
                shape.Set(vertices, vertices.Length);
                Fixture fixture = go.addShape(shape);
                fixture._userData = new fixtureUserData();
                fixture.SetSensor(bodyShape.Sensor);
                go.textureList.Add(fixture, new SoonObj { m_sprite = null, m_rotation = -bodyShape.rotation, teinte = bodyShape.teinte,
                    size = new Vector2(bodyShape.primitive.Width, bodyShape.primitive.Height) });
                fixture.SetRestitution(0);
                fixture.SetFriction(((Box2dObject)go.po).Friction);
                go.ResetParams();
            }
        }
        #endregion

        #region Groups
        private void addToLists(GameObject obj)
        {
            m_allObj.Add(obj);
            (obj.po.BackPlayer ? m_oObjRenderList : m_oObjRenderListFrontPlayer).Add(obj);
        }

        private void removeFromLists(GameObject obj)
        {
            m_allObj.Remove(obj);
            m_oObjRenderList.Remove(obj);
            m_oObjRenderListFrontPlayer.Remove(obj);
        }

        /// <summary>
        /// Puts the group's objects (those not in play) and triggers in play, then its body shapes
        /// and joints.
        /// </summary>
        private void spawnGroup(int groupe)
        {
            checkDicoKey(groupe);
            foreach (GameObject obj in m_groupeDictionary[groupe].ToList())
            {
                bool inPlay = m_allObj.Contains(obj);
                if (inPlay && obj.m_body != null)
                    continue;
                obj.po.ToRemove = false;
                obj.intialise();
                if (!inPlay)
                    addToLists(obj);
            }
            foreach (DrateLin.Trigger.TriggerGeneric trigger in m_triggerDictionary[groupe])
            {
                if (m_activeTriggers.Contains(trigger))
                    continue;
                if (trigger.EditorTriggerShape != null)
                    trigger.intitialiseAsShape(trigger.EditorTriggerShape);
                else
                    trigger.intitialise();
                m_activeTriggers.Add(trigger);
            }
            Game.levelLoader.recreateBodies(groupe);
            Game.levelLoader.RecreateJoin(groupe);
            m_oObjRenderList.Sort();
            m_oObjRenderListFrontPlayer.Sort();
        }

        /// <summary>
        /// Takes the group out of play (bodies destroyed); it stays registered and can be spawned
        /// again.
        /// </summary>
        public void killGroup(int groupe)
        {
            checkDicoKey(groupe);
            foreach (GameObject obj in m_groupeDictionary[groupe])
            {
                if (!m_allObj.Contains(obj))
                    continue;
                obj.unload(Game.TextureManager);
                removeFromLists(obj);
                destroyBody(obj);
            }
            foreach (DrateLin.Trigger.TriggerGeneric trigger in m_triggerDictionary[groupe])
            {
                if (m_activeTriggers.Remove(trigger))
                    Game.PhysicEngine.DestroyBody(trigger.m_body);
            }
            foreach (B2EditorJoin join in new List<B2EditorJoin>(m_JointList.Keys))
            {
                if (join.m_groupe == groupe)
                    m_JointList.Remove(join);
            }
        }

        public List<GameObject> getgroupe(int groupe)
        {
            List<GameObject> list;
            return m_groupeDictionary.TryGetValue(groupe, out list) ? list : new List<GameObject>();
        }

        public int GetGroupeSize(int groupe)
        {
            return getgroupe(groupe).Count;
        }

        private void destroyBody(GameObject obj)
        {
            if (obj.m_body == null)
                return;
            Body body = obj.m_body;
            foreach (KeyValuePair<B2EditorJoin, Joint> join in new List<KeyValuePair<B2EditorJoin, Joint>>(m_JointList))
            {
                if (join.Value._bodyA == body || join.Value._bodyB == body)
                    m_JointList.Remove(join.Key);
            }
            Game.PhysicEngine.DestroyBody(body);
            obj.m_body = null;
        }

        /// <summary>
        /// An object leaving for good takes its joints (and the level's joints naming it) along.
        /// </summary>
        private void removeObject(GameObject obj)
        {
            removeFromLists(obj);
            foreach (List<GameObject> list in m_groupeDictionary.Values)
                list.Remove(obj);
            foreach (B2EditorJoin join in LSD.B2Joins.ToArray())
            {
                if (join.objectA == obj.po.name || join.objectB == obj.po.name)
                    LSD.B2Joins.Remove(join);
            }
            destroyBody(obj);
            obj.Dispose();
        }
        #endregion

        #region Look-ups
        /// <summary>
        /// First object in play with that name (null if none).
        /// </summary>
        public GameObject getObjectByName(string name)
        {
            foreach (GameObject obj in m_allObj)
            {
                if (obj.po.name == name)
                    return obj;
            }
            return null;
        }

        /// <summary>
        /// All objects in play with that name.
        /// </summary>
        public List<GameObject> getObjectsByName(string name)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject obj in m_allObj)
            {
                if (obj.po.name == name)
                    found.Add(obj);
            }
            return found;
        }

        /// <summary>
        /// Like getObjectByName, then among the objects of groups not in play.
        /// </summary>
        public GameObject GetObjInDictionnary(string name)
        {
            GameObject obj = getObjectByName(name);
            if (obj != null)
                return obj;
            foreach (List<GameObject> list in m_groupeDictionary.Values)
            {
                foreach (GameObject inGroup in list)
                {
                    if (inGroup.po.name == name)
                        return inGroup;
                }
            }
            return null;
        }

        public WorldTag getWorldTag(string name)
        {
            WorldTag tag;
            return name != null && m_worldtags.TryGetValue(name.ToLowerInvariant(), out tag) ? tag : null;
        }

        public Joint getJointByName(string name)
        {
            foreach (KeyValuePair<B2EditorJoin, Joint> join in m_JointList)
            {
                if (join.Key.name == name)
                    return join.Value;
            }
            return null;
        }

        public B2EditorJoin getEditorJointByName(string name)
        {
            foreach (B2EditorJoin join in LSD.B2Joins)
            {
                if (join.name == name)
                    return join;
            }
            return null;
        }

        public Body getShape(string name)
        {
            foreach (KeyValuePair<ToMapShape, Body> shape in m_shape)
            {
                if (shape.Key.name == name)
                    return shape.Value;
            }
            return null;
        }

        /// <summary>
        /// A copy: callers add to LSD.BodyShape while going through it.
        /// </summary>
        public List<BodyShape> getBodyShape(string parentName)
        {
            List<BodyShape> shapes = new List<BodyShape>();
            foreach (BodyShape shape in LSD.BodyShape)
            {
                if (shape.parentName == parentName)
                    shapes.Add(shape);
            }
            return shapes;
        }

        public GameBackground getBgByName(string name)
        {
            foreach (GameBackground bg in allBackgrounds())
            {
                if (bg.m_EditorBg.name == name)
                    return bg;
            }
            return null;
        }

        public Draft getDraftByName(string name)
        {
            foreach (Draft draft in m_drafts)
            {
                if (draft.m_draftEditor.name == name)
                    return draft;
            }
            return null;
        }

        public ScriptInstance getScript(string name)
        {
            // The script classes are found ignoring case, so are their names.
            foreach (KeyValuePair<string, ScriptInstance> script in Game.ScriptManager.m_scripts)
            {
                if (string.Equals(script.Key, name, StringComparison.OrdinalIgnoreCase))
                    return script.Value;
            }
            return null;
        }

        /// <summary>
        /// Looks for the file as given, then by file name anywhere below the asset folders
        /// (ignoring case). Null when not found.
        /// </summary>
        public string FindAsset(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            string name = fileName.Replace('\\', Path.DirectorySeparatorChar);
            if (File.Exists(name))
                return name;
            if (m_assetIndex == null)
            {
                m_assetIndex = new Dictionary<string, string>();
                foreach (string folder in m_AssetFolders.Where(Directory.Exists))
                {
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        string key = Path.GetFileName(file).ToLowerInvariant();
                        if (!m_assetIndex.ContainsKey(key))
                            m_assetIndex.Add(key, file);
                    }
                }
            }
            string found;
            return m_assetIndex.TryGetValue(Path.GetFileName(name).ToLowerInvariant(), out found) ? found : null;
        }
        #endregion

        #region Players and world
        public Player getPlayer()
        {
            return m_Player;
        }

        /// <summary>
        /// The player id (1 Flyn, 2 Lyft, 3 Ywok, 4 Nyls) takes over where the current one stands,
        /// with its motion, state and checkpoint. An unknown id changes nothing.
        /// </summary>
        public void switchCaretaker(int id)
        {
            Player next;
            if (m_Player == null || !m_players.TryGetValue(id, out next) || next == m_Player)
                return;
            Player old = m_Player;
            next.m_body.SetActive(true);
            next.setCenterPosition(old.GetCenterPosition());
            next.m_body.SetLinearVelocity(old.m_body.GetLinearVelocity());
            next.m_body._force = old.m_body._force;
            next.po.m_State = old.po.m_State;
            next.po.m_canMove = old.po.m_canMove;
            next.po.m_direction = old.po.m_direction;
            next.m_currentCheckpoint = old.m_currentCheckpoint;
            next.m_RespawnPosition = old.m_RespawnPosition;
            next.m_visible = old.m_visible;
            next.m_vulnerable = old.m_vulnerable;
            next.FreezeControl = old.FreezeControl;
            old.stopStateSounds();
            old.killAllStateParticles();
            old.m_visible = false;
            old.isActive = false;
            old.m_body.SetActive(false);
            next.isActive = true;
            m_Player = next;
            GameContext.switchingPlayer = true;
            next.onSwitch();
        }

        public void switchVision()
        {
            // OldVision keeps the previous view until the player's next update (Player.updateView).
            GameContext.vision = GameContext.getOtherVision(GameContext.vision);
        }

        public void PlayerDies()
        {
            GameContext.CurrentLevelContext.m_currentLevelDeathCount++;
        }

        public void PlayerPressBake()
        {
            // Going back to the checkpoint by hand counts as a death.
            PlayerDies();
        }

        public void modifieSteamStats(string name, float value)
        {
            Game.m_SteamWrapper.AddStat(name, value);
        }

        /// <summary>
        /// A level below 50 is in world id / 10 + 1; bonus levels, menus and videos (50 and up)
        /// count as the world of the last level below 50 that was loaded.
        /// </summary>
        public int getWorldId(int levelId)
        {
            return levelId < 50 ? levelId / 10 + 1 : m_worldId;
        }

        public int getWorldId()
        {
            return getWorldId(m_levelId);
        }

        /// <summary>
        /// The rectangle (world, Y down) around the world tags marked BorderLimit; empty when
        /// none is (no bounds).
        /// </summary>
        public Rectangle GetBoundingLevel()
        {
            bool bounded = false;
            Vector2 min = Vector2.Zero;
            Vector2 max = Vector2.Zero;
            foreach (WorldTag tag in m_worldtags.Values)
            {
                if (!tag.BorderLimit)
                    continue;
                Vector2 point = tag.getposition();
                if (!bounded)
                {
                    min = point;
                    max = point;
                    bounded = true;
                }
                min.X = Math.Min(min.X, point.X);
                min.Y = Math.Min(min.Y, point.Y);
                max.X = Math.Max(max.X, point.X);
                max.Y = Math.Max(max.Y, point.Y);
            }
            if (!bounded)
                return new Rectangle();
            return new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        public void recalculeBoundinLevel()
        {
            Game.Camera.m_boundinglevel = GetBoundingLevel();
        }

        public void loadLevelMusic(int levelId, int previousLevel)
        {
            // GoToNextLevel has stopped every sound, so the previous level changes nothing here.
            if (isCurrentLevelVideo())
                return;
            // Each world's music group is Monde_0<world> (EndLevelTrigger plays Monde_01).
            Game.AudioEngine.PlayMusic("Monde_0" + getWorldId(levelId), isChallenge ? "Challenge" : "Level");
        }

        public void playNormalLevelMusic()
        {
            Game.AudioEngine.PlayMusic("Monde_0" + getWorldId(), "Level");
        }

        /// <summary>
        /// On a challenge level the garbage line starts 1440 below the player (as at a checkpoint
        /// reset) and, unless the player said not to, the noob-mode question pauses the game.
        /// </summary>
        public void initializeChallenge()
        {
            if (!isChallenge)
                return;
            challengeSucces = false;
            challengeSpeed = 0;
            challengePauseTime = 0;
            garbagePosition.Y = m_Player.gameposition.Y + 1440;
            GameContext.challengePause = challengeNoobAskAllow;
        }

        public void onChallengeCheckpointReset()
        {
            // The tension the player raised leaving a checkpoint (Player.CheckpointUpdate) falls.
            if (isChallenge)
                GameContext.setParameter("tension", 0f);
        }

        /// <summary>
        /// Replays the environment particles of that name (after KillEvmnt).
        /// </summary>
        public void SpawnEvmnt(string name)
        {
            foreach (EnvironnementParticle particle in getObjectsByName(name).OfType<EnvironnementParticle>())
                particle.PlayEffect();
        }

        public void removeConciergerieHelys()
        {
            foreach (GameObject helys in m_allObj)
            {
                if (helys is ConciergerieHelys && !helys.po.ToRemove)
                {
                    helys.po.ToRemove = true;
                    return;
                }
            }
        }
        #endregion

        #region Frame
        public void Update(GameTime dt)
        {
            int ms = dt.ElapsedGameTime.Milliseconds;
            // The level's clock stops with the end trigger: the score screen shows the time that was saved.
            if (GameContext.GameState != GameState.SCORE_LEVEL)
                GameContext.update(dt);
            List<int> groups = m_remoteLoadGroup.ToList();
            m_remoteLoadGroup.Clear();
            foreach (int groupe in groups)
                spawnGroup(groupe);

            List<KeyValuePair<GameObject, int>> added = m_objToAdd.ToList();
            m_objToAdd.Clear();
            // Found by name before they are initialised, as loaded objects are (a slot finds its parent).
            foreach (KeyValuePair<GameObject, int> entry in added)
                addToLists(entry.Key);
            foreach (KeyValuePair<GameObject, int> entry in added)
            {
                GameObject obj = entry.Key;
                obj.intialise();
                checkDicoKey(entry.Value);
                if (!m_groupeDictionary[entry.Value].Contains(obj))
                    m_groupeDictionary[entry.Value].Add(obj);
                B2GameObject b2 = obj as B2GameObject;
                if (b2 != null)
                    recreateBossTricotonBodies(b2, obj.po.name);
            }
            List<int> addedGroups = new List<int>();
            foreach (KeyValuePair<GameObject, int> entry in added)
            {
                if (!addedGroups.Contains(entry.Key.po.m_groupe))
                    addedGroups.Add(entry.Key.po.m_groupe);
            }
            foreach (int groupe in addedGroups)
                Game.levelLoader.RecreateJoin(groupe);
            if (added.Count > 0)
            {
                m_oObjRenderList.Sort();
                m_oObjRenderListFrontPlayer.Sort();
            }

            m_Player.executeIA();
            m_Player.update(dt);
            GameContext.playerposition = m_Player.GetCenterPosition();
            GameContext.cameraPosition = Game.Camera.Position;

            foreach (GameObject obj in m_allObj.ToList())
            {
                // Skips what a group kill took out during this loop.
                if (!m_allObj.Contains(obj))
                    continue;
                obj.IsInFrustrum(Game.RenderManager);
                obj.executeIA();
                obj.update(dt);
            }

            foreach (Draft draft in m_drafts)
            {
                draft.isInFrustrum(Game.Camera.ScaledViewport);
                draft.update(dt);
            }

            foreach (DrateLin.Trigger.TriggerGeneric trigger in m_activeTriggers.ToList())
            {
                trigger.update();
                if (trigger.IsToDelete())
                {
                    trigger.onDelete();
                    Game.PhysicEngine.DestroyBody(trigger.m_body);
                    m_activeTriggers.Remove(trigger);
                    foreach (List<DrateLin.Trigger.TriggerGeneric> list in m_triggerDictionary.Values)
                        list.Remove(trigger);
                }
            }

            foreach (GameObject obj in m_allObj.ToArray())
            {
                if (obj.po.ToRemove)
                    removeObject(obj);
            }

            // Rotors killed by a script stop turning.
            foreach (RevoluteJoint joint in m_JointToStop)
                joint.SetMotorSpeed(0);
            m_JointToStop.Clear();

            // challengeSpeed 1 (100%, ScriptSetChallengeSpeed) raises the garbage 100 pixels a second.
            if (challengePauseTime > 0)
                challengePauseTime -= ms;
            else
                garbagePosition.Y -= challengeSpeed * ms / 10f;

            GameContext.switchingPlayer = false;
        }

        public List<iRenderTargetUser> getRenderTagetUsers()
        {
            List<iRenderTargetUser> users = new List<iRenderTargetUser>();
            foreach (GameBackground bg in allBackgrounds())
            {
                if (bg.m_apm != null && bg.m_EditorBg.RenderToTexture)
                    users.Add(bg);
            }
            foreach (GameObject obj in m_allObj)
            {
                if (obj.m_apm != null && obj.m_renderToTexture)
                    users.Add(obj);
            }
            return users;
        }

        public void ClearRenderTargets()
        {
            foreach (GameBackground bg in allBackgrounds())
                bg.clearTarget();
            foreach (GameObject obj in m_allObj.Concat(m_players.Values))
                obj.clearTarget();
        }

        private IEnumerable<GameBackground> allBackgrounds()
        {
            return m_pbackgrounds.Concat(m_Fronts).Concat(m_FrontsPlayer).Concat(m_FirstFront).Concat(m_Borders);
        }
        #endregion

        #region Clearing
        /// <summary>
        /// Empties the level (the players stay): objects unloaded and disposed. Their bodies go with
        /// PhysicEngine.clear, which follows.
        /// </summary>
        public void clear()
        {
            HashSet<GameObject> objects = new HashSet<GameObject>(m_allObj);
            foreach (List<GameObject> list in m_groupeDictionary.Values)
                objects.UnionWith(list);
            foreach (KeyValuePair<GameObject, int> entry in m_objToAdd)
                objects.Add(entry.Key);
            foreach (GameObject obj in objects)
            {
                obj.unload(Game.TextureManager);
                obj.Dispose();
            }
            foreach (Draft draft in m_drafts)
                draft.clearDraft();
            foreach (GameBackground bg in allBackgrounds())
                bg.Dispose();
            m_allObj.Clear();
            m_oObjRenderList.Clear();
            m_oObjRenderListFrontPlayer.Clear();
            m_groupeDictionary.Clear();
            m_objToAdd.Clear();
            m_remoteLoadGroup.Clear();
            m_triggerDictionary.Clear();
            m_activeTriggers.Clear();
            m_drafts.Clear();
            m_worldtags.Clear();
            m_shape.Clear();
            m_pGrounds.Clear();
            m_JointList.Clear();
            m_JointToStop.Clear();
            m_pbackgrounds.Clear();
            m_Fronts.Clear();
            m_FrontsPlayer.Clear();
            m_FirstFront.Clear();
            m_Borders.Clear();
            isChallenge = false;
            challengeSucces = false;
            challengeSpeed = 0;
            challengePauseTime = 0;
            garbagePosition = new Vector2(0, float.MaxValue);
            currentLoadID = 0;
        }

        public void Dispose()
        {
            clear();
            foreach (Player p in m_players.Values)
                p.Dispose();
            m_players.Clear();
        }
        #endregion
    }
}
