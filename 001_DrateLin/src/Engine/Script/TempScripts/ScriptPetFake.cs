/*
 * Script that spawns the objects of a group in batches ordered by distance, like ScriptPet1 but
 * without unlocking a pet. args[1] names the group, and the batches get group ids counting up from
 * 1500 times that number.
 */
using System;
using System.Collections.Generic;

using DrateLin;
using DrateLin.Engine;
using DrateLin.Actor;
using DrateLin.Engine.Script;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Shader;
using ToMapEditor.Selectable;
using DrateLin.Engine.Shader.Shaders;
using DrateLin.Engine.Background;
using ToMapEditor.Selectable.Physicobject;
using Box2D.net.Collision;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptPetFake : BaseScript
    {
        public SortedDictionary<int, List<GameObject>> m_dico = new SortedDictionary<int, List<GameObject>>();
        int currentIndex = 1500;
        
        public override void Start()
        {
            int currentLinearSpeed = 0;


            Int32.TryParse(args[1], out currentLinearSpeed);
            

            // Scaling by the group number keeps the id ranges apart; e.g. group 3 starts at 4500.
            // If parsing fails, the number is 0 and the ids start at 0.
            currentIndex *= currentLinearSpeed;


            m_dico = SortGroupeByDistance(m_owner.m_manager.getGroupe(currentLinearSpeed));

            Sleep(0, spawnActor);

        }

        public void spawnActor()
        {
            if (m_dico.Count == 0)
            {
                ended = true;
                return;
            }

            int waitingTime = -1;
            int lolo = 0;

            List<GameObject> lowestList = new List<GameObject>();
            // The smallest key's list is spawned, and the wait is the gap to the next key; e.g.
            // keys 100 then 350 give a wait of 250.
            foreach (int key in m_dico.Keys)
            {
                if (waitingTime == -1)
                {
                    lolo = key;
                    lowestList = m_dico[key];
                    lowestList[0].po.m_groupe = currentIndex;
                    waitingTime = -key;
                }
                else
                {
                    waitingTime += key;
                    break;
                }
            }
            m_dico.Remove(lolo);

            m_owner.m_manager.createNewGroupe(lowestList);
            m_owner.m_manager.SpawnGroup(currentIndex, false);

            m_owner.m_manager.AddParticle("pets_polene_spawn", (int)lowestList[0].GetCenterPosition().X, (int)lowestList[0].GetCenterPosition().Y);
            currentIndex++;
            Sleep(waitingTime, spawnActor);
        }
    }
}
