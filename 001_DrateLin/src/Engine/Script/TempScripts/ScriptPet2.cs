/*
 * Spawns the objects of group 102 batch by batch, one batch per key of the sorted dictionary, and
 * waits between batches for the gap between consecutive keys.
 */
using DrateLin.Actor;
using System.Collections.Generic;

namespace DrateLin.Engine.Script.TempScripts {
    public class ScriptPet2 : BaseScript
    {
        public SortedDictionary<int, List<GameObject>> m_dico = new SortedDictionary<int, List<GameObject>>();
        /// <summary>
        /// Group id for the next spawned batch; it goes up by one per batch, so batches land in
        /// groups 1300, 1301 and so on.
        /// </summary>
        int currentIndex = 1300;
        public override void Start ()
        {
            int index = 0;
            // A non-numeric argument leaves index at 0.
            int.TryParse (args [0], out index);
            m_dico = SortGroupeByDistance (m_owner.m_manager.getGroupe (102));
            m_owner.m_manager.unlockPet (2, index);
            m_owner.m_manager.AddParticle ("pet_in", new Microsoft.Xna.Framework.Vector2 (200, 85), null);
            Sleep (0, spawnActor);
        }
        public void spawnActor()
        {
            if (m_dico.Count == 0)
            {
                ended = true;
                return;
            }
            int waitTime = -1;
            int key = 0;
            List <GameObject> objToAdd = new List<GameObject>();
            // SortedDictionary yields keys in ascending order, so the first pass takes the
            // smallest key and the second pass turns waitTime into the gap to the next key: keys
            // 100 and 250 give a wait of 150. With one key left, waitTime stays at minus that key,
            // and the next call finds the dictionary empty and ends.
            foreach(int keyNb in m_dico.Keys)
            {
                if (waitTime==-1)
                {
                    key = keyNb;
                    objToAdd = m_dico [keyNb];
                    m_dico[keyNb][0].po.m_groupe = currentIndex;
                    waitTime = - keyNb;
                }
                else
                {
                    waitTime += keyNb;
                    break;
                }
            }
            m_dico.Remove (key);
            m_owner.m_manager.createNewGroupe (objToAdd);
            m_owner.m_manager.SpawnGroup (currentIndex, false);
            m_owner.m_manager.AddParticle ("pets_polene_spawn", (int)objToAdd[0].GetCenterPosition().X,(int)objToAdd[0].GetCenterPosition().Y);
            currentIndex++;
            Sleep (waitTime,spawnActor);
        }
    }
}
