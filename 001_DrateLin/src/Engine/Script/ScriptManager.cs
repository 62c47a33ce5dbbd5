/*
 * Runs game scripts and gives them an API into the game. At construction each built-in script type
 * in the TempScripts namespace is looked up by name and registered with its Main method, and
 * CompileOnly can also build a script from C# source at run time. RunOnly invokes a script's Main
 * on a fresh object and adds its ScriptInstance to the running list. update then polls that list
 * each frame until the instance reports it is done. Scripts read their arguments and a shared
 * float variable store through the manager, and the remaining methods are thin wrappers over
 * Game's level container, camera, audio, effect and particle managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.CSharp;
using System.CodeDom;
using Microsoft.Xna.Framework;
using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.Background;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.Effect;
using DrateLin.Actor.Players;
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine.Script.TempScripts;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor.Enemies.Boss;
using DrateLin.Actor.PNJ;

namespace DrateLin.Engine.Script
{
    public class ScriptManager
    {
        /// <summary>
        /// Registered built-in scripts, keyed by the name passed to initializeScript, which is the
        /// type name without its "Script" prefix; each key holds one ScriptInstance that is reused
        /// by every run under that name.
        /// </summary>
        public Dictionary<string, ScriptInstance> m_scripts = new Dictionary<string, ScriptInstance>();

        /// <summary>
        /// Instances whose update is called by update each frame until it returns true; RunOnly
        /// appends without checking for duplicates.
        /// </summary>
        public List<ScriptInstance> m_runningScript;

        /// <summary>
        /// Arguments of the most recent RunOnly call; each call overwrites them, so a script must
        /// read them while they are still its own.
        /// </summary>
        public string[] runningParams;

        /// <summary>
        /// Compared against the direct BaseType of compiled types, so only classes deriving
        /// straight from BaseScript are found.
        /// </summary>
        private Type ScriptBaseType = typeof(BaseScript);
        // Settings for the compiler
        CompilerParameters m_parameters = null;

        // provider of the compile service
        CodeDomProvider m_provider = null;

        /// <summary>
        /// Float store shared by all scripts; a name never set reads as 0 through
        /// GetGlobalVariable, and Reset empties it.
        /// </summary>
        public Dictionary<string, float> m_GlobalVariable;

        /// <summary>
        /// Set once by the constructor; every wrapper below reaches the game through it.
        /// </summary>
        public Game Game { get; private set; }

        /// <summary>
        /// Creates the running list and the variable store before registering the built-in scripts
        /// in m_scripts.
        /// </summary>
        public ScriptManager(Game g)
            : base()
        {
            this.Game = g;



            m_runningScript = new List<ScriptInstance>();
            m_GlobalVariable = new Dictionary<string, float>();

            initializeAllScipts();

        }


        /// <summary>
        /// Registers each built-in script by name; each name must be unique, since Dictionary.Add
        /// throws on a repeated key.
        /// </summary>
        private void initializeAllScipts()
        {
            initializeScript("0");
            initializeScript("ActivateClock");
            initializeScript("BigShake");
            initializeScript("BossFinalActive");
            initializeScript("BossLyftIa");
            initializeScript("BossLyftHalfIa");
            initializeScript("BossNylsActivation");
            initializeScript("BossNylsChoc");
            initializeScript("BossNylsDisable");
            initializeScript("BossTricotonHelys");
            initializeScript("BossTrilabInitialisation");
            initializeScript("BossTrilabHeart");
            initializeScript("BreakBreakable");
            initializeScript("ChallengeFail");
            initializeScript("ChallengeFailShort");
            initializeScript("ChallengeEnded");
            initializeScript("EndBossPart1");
            initializeScript("EndBonusLevel");
            initializeScript("EndLevel");
            initializeScript("EndChallengeGeneric");
            initializeScript("EnableBossRotation");
            initializeScript("FadeEffect");
            initializeScript("FixCamera");
            initializeScript("GatherLevelData");
            initializeScript("KillBoss");
            initializeScript("KillBossTrilab");
            initializeScript("KillRotor");
            initializeScript("KillShape");
            initializeScript("KillGroup");
            initializeScript("KillEvmnt");
            initializeScript("KillWorldtag");
            initializeScript("MusicParameter");
            initializeScript("Magneto");
            initializeScript("Pet1");
            initializeScript("Pet2");
            initializeScript("Pet3");
            initializeScript("PetFake");
            initializeScript("PlayActorAnim");
            initializeScript("PlayBGAnimation");
            initializeScript("PlayMusic");
            initializeScript("PlayMusicFX");
            initializeScript("PlayMusic3DFX");
            initializeScript("ObjectKiller");
            initializeScript("RestartBossPhase");
            initializeScript("RespawnEvmnt");
            initializeScript("ResetBossPosition");
            initializeScript("Recycling");
            initializeScript("SetChallengePause");
            initializeScript("SetChallengeSpeed");
            initializeScript("SetGlobalVar");
            initializeScript("SetJointSpeed");
            initializeScript("SetSlotReversible");
            initializeScript("SetTextEnv");
            initializeScript("SingWithDyerCo");
            initializeScript("ShakeCam");
            initializeScript("SleepJoint");
            initializeScript("SpawnParticle");
            initializeScript("SpawnParticleOnActor");
            initializeScript("SpawnGroup");
            initializeScript("SpawnRandomHelys");
            initializeScript("StartChallenge");
            initializeScript("StopSlotSound");
            initializeScript("StopMusicFX");
            initializeScript("UnlockAchievment");
            initializeScript("UnlockLevel");
        }

        /// <summary>
        /// Builds the full type name from the TempScripts namespace, the "Script" prefix and the
        /// name, matched ignoring case. For example, "BigShake" resolves
        /// DrateLin.Engine.Script.TempScripts.ScriptBigShake. A throwaway instance is created only
        /// to check that the type is a BaseScript, and a type that is not is skipped without being
        /// registered.
        /// </summary>
        private void initializeScript(string name)
        {
            Type t = Type.GetType("DrateLin.Engine.Script.TempScripts.Script"+name, false, true);
            ScriptInstance si = new ScriptInstance();


            BaseScript b = Activator.CreateInstance(t) as BaseScript;
            if (b == null)
                return;
            // The stored instance keeps only the type and its public Main method; RunOnly builds a
            // new object of that type on every run.
            si.m_type = t;
            si.m_methodInfo = si.m_type.GetMethod("Main");
            
            this.m_scripts.Add(name, si);
        }

        /// <summary>
        /// Stops tracking all running scripts and forgets every global variable; the registered
        /// scripts in m_scripts and the compiler settings are kept.
        /// </summary>
        public void Reset()
        {
            this.m_runningScript.Clear();
            this.m_GlobalVariable.Clear();
        }

        /// <summary>
        /// Compiles C# source in memory and wraps the first type deriving directly from BaseScript;
        /// on failure it writes the reason to Game.ErrorString and returns null.
        /// </summary>
        public ScriptInstance CompileOnly(string code)
        {


            // The compiler settings are built on the first call and then reused, so the referenced
            // assembly list is a snapshot of what was loaded at that time.
            if (this.m_parameters == null)
            {
                m_parameters = new CompilerParameters();

                m_parameters.GenerateInMemory = true;
                m_parameters.TreatWarningsAsErrors = false;
                m_parameters.GenerateExecutable = false;
                m_parameters.CompilerOptions = "/optimize";

                List<String> assemblies = new List<String>();
                // Each loaded assembly that has a file location is referenced, which lets compiled
                // scripts use the game's own types; assemblies loaded from memory have an empty
                // Location and are left out.
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    if (!String.IsNullOrEmpty(assembly.Location))
                        assemblies.Add(assembly.Location);
                m_parameters.ReferencedAssemblies.AddRange(assemblies.ToArray());
            }

            // create a provider if we don't have one yet
            if (m_provider == null)
            {
                m_provider = CodeDomProvider.CreateProvider("CSharp");
            }


            CompilerResults cr = m_provider.CompileAssemblyFromSource(
                        m_parameters,
                        code);
            // check for errors in the compiled code
            if (cr.Errors.HasErrors)
            {
                // Every entry of cr.Errors, warnings included, is joined one per line into
                // Game.ErrorString.
                StringBuilder builder = new StringBuilder();
                foreach (CompilerError err in cr.Errors)
                {
                    builder.Append(err.ToString() + Environment.NewLine);
                }
                this.Game.ErrorString = builder.ToString();
                return null;
            }
            else // or return the instance
            {
                // get the first module
                Module[] modules = cr.CompiledAssembly.GetModules();
                if (modules.Length > 0)
                {
                    ScriptInstance instance = new ScriptInstance();
                    instance.m_module = modules[0];
                    if (instance.m_module != null)
                    {
                        // search for the first class derived from BaseScript in the module types
                        foreach (Type type in instance.m_module.GetTypes())
                        {
                            // Only the direct base type is compared, and the first match wins; any
                            // other class in the source is ignored.
                            if (type.BaseType == ScriptBaseType)
                            {
                                instance.m_type = type;
                                break; // only one ScriptBase per file
                            }
                        }
                        // found a valid class
                        if (instance.m_type != null)
                        {
                            // get the Main method
                            instance.m_methodInfo = instance.m_type.GetMethod("Main");
                            // m_methodInfo stays null when the class has no public Main, and
                            // RunOnly then neither invokes nor tracks the instance.
                            return instance;
                        }
                    }
                }
                // Reached when the assembly has no module or no class deriving directly from
                // BaseScript.
                this.Game.ErrorString = "Runtime Script Compilation Suceeded but ScriptInstance initialization Failed !";
                return null;
            }
        }

        /// <summary>
        /// Runs a script with an empty argument array, so getScriptParams returns no arguments
        /// rather than the previous run's arguments.
        /// </summary>
        public void RunOnly(ScriptInstance script)
        {
            string[] args = {};
            RunOnly(script, args);
        }

        /// <summary>
        /// A null script is ignored. The manager is attached before Main runs, so code reached from
        /// Main can get back to the manager through the instance.
        /// </summary>
        public void RunOnly(ScriptInstance script, string[] args) 
        {
            if (script == null)
                return;
            // Stored before Main is invoked, so the script can read them through getScriptParams
            // during Main.
            runningParams = args;
            script.m_manager = this;
            if (script != null && script.m_methodInfo != null)
            {
                // A fresh object is built for each run, while the ScriptInstance, possibly the
                // shared one from m_scripts, is what gets tracked and updated.
                ConstructorInfo c = script.m_type.GetConstructor(Type.EmptyTypes);
                object cscript = c.Invoke(new object[] { });
                // Main receives the ScriptInstance as its only argument.
                script.m_methodInfo.Invoke(cscript, new object[] { script });
                // Added only after Main returns; if Main throws, the instance is not tracked.
                m_runningScript.Add(script); 
            }

        }

        public string[] getScriptParams()
        {
            return runningParams;
        }

        /// <summary>
        /// Iterates over a copy so that an update which starts or ends scripts does not change the
        /// list being enumerated. Scripts added during this pass are first updated on the next
        /// call. An instance is dropped as soon as its update returns true.
        /// </summary>
        public void update(GameTime dt)
        {
            List<ScriptInstance> lsi = new List<ScriptInstance>();
            lsi.AddRange(m_runningScript);
            foreach (ScriptInstance si in lsi)
            {
                if (si.update(dt))
                {
                    // Remove takes out only the first matching entry, so an instance added twice
                    // stays in the list once.
                    m_runningScript.Remove(si);
                }
            }

        }

        /// <summary>
        /// Returns the same array as getScriptParams and assigns nothing.
        /// </summary>
        public string[] setScriptParams()
        {
            return runningParams;
        }

        //*****************GET the player**************//
        public Player getPlayer()
        {
            return Game.LevelContainer.getPlayer();
        }

        //*****************spawn collectible**************//
        public void SpawnActor(string worldTagName, int groupe = 0)
        {
            // An unknown tag spawns nothing; otherwise the tag position, truncated to ints, places
            // the collectible.
            WorldTag targetWT = Game.LevelContainer.getWorldTag(worldTagName);
            if (targetWT == null)
                return;
            int x = 0;
            int y = 0;
            getWorldTagposition(worldTagName, ref x, ref y);
            SpawnActor(x, y, groupe);
        }
        public void SpawnActor(int X, int Y, int groupe)
        {

            // Creates a 64 by 64 collectible at (X, Y) with the Collectible.png image, wraps it as
            // a Collectible, and adds it both to its group list and to the level.
            CollectibleEditor ptobj = Game.LevelContainer.createPhysicObject<CollectibleEditor>(new Rectangle(X, Y, 64, 64), "Collectible.png");
            CollectibleEditor po = ptobj as CollectibleEditor;
            if (po == null)
                return;
            Collectible outp = new Collectible(po, Game.LevelContainer);

            // checkDicoKey runs before the dictionary indexer below, which throws if groupe is not
            // a key.
            Game.LevelContainer.checkDicoKey(groupe);
            Game.LevelContainer.m_groupeDictionary[groupe].Add(outp);
            Game.LevelContainer.AddObject(outp, 0);
        }


        /// <summary>
        /// Returns the level's current wing count, the same value as GetCurrentHelis.
        /// </summary>
        public int getHelysCount()
        {
            return Game.GameContext.CurrentLevelContext.m_currentLevelWings;
        }
        public int getGroupSize(int groupe)
        {
            return Game.LevelContainer.GetGroupeSize(groupe);
        }
        /// <summary>
        /// Negative group ids are ignored. With specialKill, a puff particle plays at the center of
        /// each object currently in the group, and one Breakable sound plays. The group id is then
        /// queued in m_remoteLoadGroup rather than loaded here.
        /// </summary>
        public void SpawnGroup(int groupe, bool specialKill = false)
        {
            if (groupe > -1)
            {
                if (specialKill)
                {
                    foreach (GameObject g in getGroupe(groupe))
                    {
                        AddParticle("puff_hit_002", g.GetCenterPosition());
                    }
                    Game.AudioEngine.PlayFx("Environnement", "Breakable", false);
                }
                Game.LevelContainer.m_remoteLoadGroup.Add(groupe);
            }

        }
        public void KillGroup(int groupe)
        {
            Game.LevelContainer.killGroup(groupe);
        }

        public List<GameObject> getGroupe(int groupeID)
        {
            return Game.LevelContainer.getgroupe(groupeID);
        }

        /// <summary>
        /// The group key comes from the first object's po.m_groupe, so ob must not be empty; when
        /// that key already exists, the list is neither added nor merged.
        /// </summary>
        public void createNewGroupe(List<GameObject> ob)
        {

           
            if (!Game.LevelContainer.m_groupeDictionary.ContainsKey(ob[0].po.m_groupe))
                Game.LevelContainer.m_groupeDictionary.Add(ob[0].po.m_groupe, ob);
        }

        //*****************get obj from manager**************//
        public GameObject GetObjectByName(string name)
        {
            return Game.LevelContainer.GetObjInDictionnary(name);
        }

        public List<GameObject> GetListByName(string name)
        {
            return Game.LevelContainer.getObjectsByName(name);
        }
        /// <summary>
        /// Builds a new list of each object in m_allObj that is a gamePnj, kept in m_allObj order.
        /// </summary>
        public List<gamePnj> GetPNJs()
        {
            List<gamePnj> pnjs = new List<gamePnj>();
            foreach (GameObject g in Game.LevelContainer.m_allObj)
            {
                gamePnj p = g as gamePnj;
                if (p != null)
                {
                    pnjs.Add(p);
                }
            }
            return pnjs;
        }

        //*****************delete obj**************//
        public void removeObj(GameObject g)
        {
            // Removal is deferred: only the ToRemove flag is set, and a null object is ignored.
            if (g != null)
            {
                g.po.ToRemove = true;
            }
        }

        /// <summary>
        /// Looks the object up with getObjectByName, not the dictionary lookup that GetObjectByName
        /// uses; an unknown name does nothing.
        /// </summary>
        public void removeObj(string name)
        {
            GameObject g = Game.LevelContainer.getObjectByName(name);
            if (g != null)
            {
                g.po.ToRemove = true;
            }
        }


        /// <summary>
        /// Applies the force only when the named object is a B2GameObject; the int components
        /// become a Vector2.
        /// </summary>
        public void addForce(string name, int x, int y)
        {
            B2GameObject b2 = Game.LevelContainer.getObjectByName(name) as B2GameObject;
            if (b2 != null)
            {
                b2.applyForce(new Vector2(x, y));
            }
        }


        /// <summary>
        /// Only revolute joints are handled. The limit is enabled and the reference angle is set to
        /// the joint's current angle before the joint is queued in m_JointToStop.
        /// </summary>
        public void killRotor(string name)
        {
            Box2D.net.RevoluteJoint r = Game.LevelContainer.getJointByName(name) as Box2D.net.RevoluteJoint;
            if (r != null)
            {
                r._enableLimit = true;
                r._referenceAngle = r.GetJointAngle();
                Game.LevelContainer.m_JointToStop.Add(r);
            }
        }
        /// <summary>
        /// Works on revolute and prismatic joints alike: the motor runs for any nonzero speed and
        /// is switched off for exactly 0 rather than driven at zero speed. A name of another joint
        /// type, or an unknown name, changes nothing.
        /// </summary>
        public void setJointSpeed(string name, float Speed)
        {
            Box2D.net.RevoluteJoint r = Game.LevelContainer.getJointByName(name) as Box2D.net.RevoluteJoint;
            if (r != null)
            {
                r.SetMotorSpeed(Speed);
                if (Speed != 0f)
                {
                    r._enableMotor = true;
                }
                else
                {
                    r._enableMotor = false;
                }
            }
            Box2D.net.PrismaticJoint rp = Game.LevelContainer.getJointByName(name) as Box2D.net.PrismaticJoint;
            if (rp != null)
            {
                rp.SetMotorSpeed(Speed);
                if (Speed != 0f)
                {
                    rp._enableMotor = true;
                }
                else
                {
                    rp._enableMotor = false;
                }
            }
        }
        /// <summary>
        /// Returns the named joint only if it is revolute or prismatic, otherwise null.
        /// </summary>
        public Box2D.net.Joint getJoint(string name)
        {
            Box2D.net.RevoluteJoint r = Game.LevelContainer.getJointByName(name) as Box2D.net.RevoluteJoint;
            if (r != null)
            {
                return r;
            }
            Box2D.net.PrismaticJoint rp = Game.LevelContainer.getJointByName(name) as Box2D.net.PrismaticJoint;
            if (rp != null)
            {
                return rp;
            }
            return null;
        }
        /// <summary>
        /// Gives 0 for an unknown name or another joint type, which reads the same as a stopped
        /// motor.
        /// </summary>
        public float getJointSpeed(string name)
        {
            Box2D.net.RevoluteJoint r = Game.LevelContainer.getJointByName(name) as Box2D.net.RevoluteJoint;
            if (r != null)
            {
                return r.GetMotorSpeed();
            }
            Box2D.net.PrismaticJoint rp = Game.LevelContainer.getJointByName(name) as Box2D.net.PrismaticJoint;
            if (rp != null)
            {
                return rp.GetMotorSpeed();
            }
            return 0f;
        }
        //**********get boss*********//
        public bool bossEnded()
        {
            // True only when an object named "boss" exists, is a BossTricoton and is in
            // BROKEN_END; any other object under that name gives false.
            BossTricoton boss = Game.LevelContainer.getObjectByName("boss") as BossTricoton;
            if (boss != null)
            {
                if (boss.m_state == BossState.BROKEN_END)
                {
                    return true;
                }
            }
            return false;
        }

        //*******************change music param ******************//
        public void setMusicParameter(string name, string value)
        {
            // An unparsable value leaves the parameter untouched; float.TryParse uses the current
            // culture's number format.
            float result = 0f;
            if (float.TryParse(value, out result))
            {
                Game.GameContext.setParameter(name, result);
            }
        }


        /// <summary>
        /// This overload stops the current music and starts nothing.
        /// </summary>
        public void playMusic()
        {
            Game.AudioEngine.StopMusic();
        }

        public void playMusic(string group, string name)
        {
            Game.AudioEngine.PlayMusic(group, name);
        }

        public void playMusicFX(string group, string name,bool addToList = true)
        {
            Game.AudioEngine.PlayFx(group, name, addToList);
        }
        /// <summary>
        /// The position is copied into an FMOD vector with only x and y set; name is passed both as
        /// the sound name and as the fourth argument of Play3DFx.
        /// </summary>
        public void playMusic3dFx(string group, string name, Vector2 center, bool add)
        {
            Fmod.net.VECTOR v = new Fmod.net.VECTOR() { x = center.X, y = center.Y };
            Game.AudioEngine.Play3DFx(group, name, v, name, add);
        }


        //*******************background******************//
        public GameBackground getBackgroundByName(string name)
        {
            return Game.LevelContainer.getBgByName(name);
        }

        //********************bulle particle******************//

        public void spawnBulleActor(int X, int Y, bool playerIsTarget)
        {
            // The physics object is created at the origin; only startpos and target carry the real
            // positions.
            PhysicObject ptbj = Game.LevelContainer.createPhysicObject(new Rectangle(0, 0, 64, 64), "noname");

            BulleParticleActor bpa = new BulleParticleActor(ptbj, Game.LevelContainer, Game.Camera);
            bpa.po.m_canMove = true;
            Game.LevelContainer.AddObject(bpa, 0);


            // The orientation stays zero when the player's gameposition equals (X, Y), which
            // avoids normalizing a zero vector; otherwise it is the unit vector from (X, Y) to the
            // player's center. Example: a center of (100, 0) with X, Y = (0, 0) gives (1, 0).
            bpa.m_orientation = Game.LevelContainer.getPlayer().gameposition - new Vector2(X, Y);
            if (bpa.m_orientation != Vector2.Zero)
            {
                bpa.m_orientation = Vector2.Normalize(Game.LevelContainer.getPlayer().GetCenterPosition() - new Vector2(X, Y));
            }
            bpa.startpos = new Vector2(X, Y);
            bpa.target = Game.LevelContainer.getPlayer().GetCenterPosition();
            bpa.m_isGoingtoFlyn = true;

            int mutiply = 1;
            // When the player is not the target, start and target are swapped and force becomes
            // -20, while the orientation computed above still points toward the player.
            if (!playerIsTarget)
            {
                bpa.startpos = Game.LevelContainer.getPlayer().GetCenterPosition();
                bpa.target = new Vector2(X, Y);
                bpa.m_isGoingtoFlyn = false;
                mutiply = -1;
            }
            bpa.force = 20 * mutiply;
        }


        //*******************effects****************//

        public void fadeEFFect(string startValue, string fadeTime, string endvalue)
        {
            // The three strings are parsed as ints into start value, fade time and end value; the
            // scripts shown call it as ("1", "500", "0") and as ("0", "500", "1").
            Fade fade = new Fade();
            int startindex = 1;
            int ftime = 1000;
            int lastindex = 0;
            int.TryParse(startValue, out startindex);
            int.TryParse(fadeTime, out ftime);
            int.TryParse(endvalue, out lastindex);
            fade.m_fadeTime = ftime;
            fade.m_startValue = startindex;
            fade.m_endValue = lastindex;

            Game.EffectManager.AddEffect(fade);
        }

        /// <summary>
        /// Parses amplitude, frequency and duration as floats and adds a new ShakeCam with them to
        /// the effect manager.
        /// </summary>
        public void shakeEffect(string ampl, string freq, string duration)
        {
            ShakeCam shake = new ShakeCam();
            float Amplitude = 5;
            float Frequency = 20;
            float Duration = 5000;
            float.TryParse(ampl, out Amplitude);
            float.TryParse(freq, out Frequency);
            float.TryParse(duration, out Duration);
            shake.setParams(Amplitude, Frequency, Duration);
            Game.EffectManager.AddEffect(shake);

        }


        /// <summary>
        /// Overwrites m_NbUpBulleToAdd on the background manager rather than adding to it.
        /// </summary>
        public void AddBulleUp(int Nb)
        {
            Game.BackgroundManager.m_NbUpBulleToAdd = Nb;
        }


        /// <summary>
        /// Adds a new MyBlurEffect on every call.
        /// </summary>
        public void BlurEFFect(bool active)
        {
            MyBlurEffect blur = new MyBlurEffect();
            Game.EffectManager.AddEffect(blur);
        }
         //******particle*******//
        public void AddParticle(string particlename, string worldtagName)
        {
            // If the world tag is missing, X and Y stay 0 and the particle plays at the origin.
            int X = 0;
            int Y = 0;
            getWorldTagposition(worldtagName, ref X, ref Y);
            Game.ParticleManager.PlayParticle(particlename, new Microsoft.Xna.Framework.Vector2(X, Y));
        }

        public void AddParticle(string particlename, int X, int Y)
        {
            Game.ParticleManager.PlayParticle(particlename, new Microsoft.Xna.Framework.Vector2(X, Y));
        }
        /// <summary>
        /// Forwards parent, rotation and layer unchanged; SpawnGroup calls it with only a name and
        /// a position.
        /// </summary>
        public void AddParticle(string name, Vector2 position, GameObject parent = null, float rotation = 0f, int layer = 1)
        {
            Game.ParticleManager.PlayParticle(name, position, parent, rotation, layer);
        }

        public int GetCurrentHelis()
        {
            return Game.GameContext.CurrentLevelContext.m_currentLevelWings;
        }

        //***level**//
        public void EndCurrentLevel(int id, bool needSave = false)
        {
            // The player's checkpoint is cleared and its movement stopped, and a blur is added,
            // before Game.NextLevel is called.
            Player p = Game.LevelContainer.getPlayer();
            Game.LevelContainer.switchCaretaker(1);
            BlurEFFect(true);
            p.m_currentCheckpoint = null;
            p.po.m_canMove = false;
            Game.NextLevel(id, needSave);
        } 

        //challenge
        public void setChallengeSpeed(float speed)
        {
            this.Game.LevelContainer.challengeSpeed = speed;
        }

        public void pauseChallenge(float time)
        {
            this.Game.LevelContainer.challengePauseTime = time;
        }

        //variable// 

        public void SetGlobalVariable(string name, float value)
        {
            // Adds the name on first use and overwrites it afterwards, so repeated calls never
            // throw.
            if (!m_GlobalVariable.ContainsKey(name))
            {
                m_GlobalVariable.Add(name, value);
            }
            else
            {
                m_GlobalVariable[name] = value;
            }
        }

        public float GetGlobalVariable(string name)
        {
            // A name never set reads as 0, so scripts can test flags such as "ChallengeEnded"
            // against 1 without initializing them first.
            if (!m_GlobalVariable.ContainsKey(name))
            {
                return 0f;
            }
            else
            {
                return m_GlobalVariable[name];
            }
        }


        public float GetLevelTime()
        {
            return Game.GameContext.CurrentLevelContext.m_currentLevelTime;
        }

        //worldtag 

        public bool IsWorldLocked()
        {
            return false;
        }

        /// <summary>
        /// Returns false and leaves X and Y unchanged when the tag is missing; otherwise the float
        /// position is truncated toward zero, so 12.7 becomes 12 and -3.5 becomes -3.
        /// </summary>
        public bool getWorldTagposition(string nom, ref int X, ref int Y)
        {
            WorldTag wt = Game.LevelContainer.getWorldTag(nom);
            if (wt == null)
            {
                return false;
            }
            X = (int)wt.getposition().X;
            Y = (int)wt.getposition().Y;
            return true;
        }


        /// <summary>
        /// Unlike the ref overload, the tag must exist, because the result of getWorldTag is used
        /// without a null check.
        /// </summary>
        public Vector2 getWorldTagposition(string nom)
        {
            
            return Game.LevelContainer.getWorldTag(nom).getposition();
        }

        
        //shape

        public void removeShape(string name)
        {
            // The body is kept; its contact solver's collide-with, restitution and type settings
            // are all set to NONE. The body's user data must be a groundShapeContactSolver.
            Box2D.net.Body shape = Game.LevelContainer.getShape(name);
            if (shape != null)
            {
                groundShapeContactSolver gcs = shape._userData as groundShapeContactSolver;
                gcs.m_collidWith = COLLID_WITH.NONE;
                gcs.m_Restitution = COLLID_WITH.NONE;
                gcs.m_type = COLLID_WITH.NONE;
            }
        }

        public float GetRandom()
        {
            return FlynTools.RandomBetween(0f, 1f);
        }

        /// <summary>
        /// petID is 1-based here and passed on 0-based, so pet 1 becomes index 0.
        /// </summary>
        internal void unlockPet(int petID, int hudVignetteName)
        {
            Game.UiManager.unlockPet(petID - 1, hudVignetteName);
        }

        internal void StopMusicFX(string p)
        {
            Game.AudioEngine.StopFx(p);
        }

        internal void gatherLevelData()
        {
            // Hands the temporary level data held by the save data to the game context.
            Game.GameContext.gatherlevelData(Game.GameSaveData.getTmpLevelData());
        }

        internal void savePnj(string p)
        {
            Game.GameSaveData.savePNJ(p);
        }

        internal void SpawnEvmnt(string p)
        {
            Game.LevelContainer.SpawnEvmnt(p);
        }

        public void UnlockAchievment(int id)
        {
            Game.unlockAchievment(id);
        }
    }
}
