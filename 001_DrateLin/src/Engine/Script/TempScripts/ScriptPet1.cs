/*
 * Script that unlocks a pet and then spawns the objects of group 101 in batches ordered by
 * distance. Start sorts the group into distance keys and schedules spawnActor. Each spawnActor
 * call spawns the nearest batch under a new group id, counting up from 1200, and sleeps for the
 * gap to the next key until no keys are left.
 */
using System;
using System.Collections.Generic;

using DrateLin;
using DrateLin.Engine;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Actor.Enemies;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Script;
using DrateLin.Engine.Shader;
using ToMapEditor.Selectable;
using DrateLin.Engine.Shader.Shaders;

using Microsoft.Xna.Framework;
using ScaleformNet;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine.Background;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptPet1 : BaseScript
    {
        public SortedDictionary<int, List<GameObject>> m_dico = new SortedDictionary<int, List<GameObject>>();
        int currentIndex = 1200;

        public override void Start()
        {
            int pnjId = 0;
            // args[0] is the pet character id; if parsing fails, it is 0.
            Int32.TryParse(args[0], out pnjId);
            
            m_dico = SortGroupeByDistance(m_owner.m_manager.getGroupe(101));
           

            m_owner.m_manager.unlockPet(1, pnjId);
            m_owner.m_manager.AddParticle("pet_in", new Vector2(180, 50),null,0,3);
            Sleep(0,spawnActor);
            
        }

        public  void spawnActor()
        {
            if (m_dico.Count == 0)
            {
                ended = true;
                return;
            }

            int waitingTime =-1;
            int lolo = 0;
            
            List<GameObject> lowestList = new List<GameObject>();
            // Only the first two keys are read: the smallest picks the batch, and the next sets
            // the wait to their difference; e.g. keys 100 and 350 give 250. When only one key is
            // left, the wait stays at minus that key.
            foreach (int key in m_dico.Keys)
            {
                if (waitingTime == -1)
                {
                    lolo =key;
                    lowestList = m_dico[key];
                    lowestList[0].po.m_groupe = currentIndex;
                    waitingTime = -key;
                } else {

                    waitingTime += key;
                    break;
                }
            }
            m_dico.Remove(lolo);
           
            m_owner.m_manager.createNewGroupe(lowestList);
            m_owner.m_manager.SpawnGroup(currentIndex,false);

            m_owner.m_manager.AddParticle("pets_polene_spawn", (int)lowestList[0].GetCenterPosition().X, (int)lowestList[0].GetCenterPosition().Y);
            currentIndex++;
            Sleep(waitingTime, spawnActor);
        }
    }
}
