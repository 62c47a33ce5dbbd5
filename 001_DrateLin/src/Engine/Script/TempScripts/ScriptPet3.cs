/*
 * Unlocks pet 3, then spawns the objects of group 103 batch by batch, in order of their distance
 * key. Each batch gets a fresh group number, starting at 1400. The script waits between batches
 * for the gap to the next key.
 */
using System.Collections.Generic;
using DrateLin.Actor;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptPet3 : BaseScript
    {
        public SortedDictionary<int,List<GameObject>> m_dico = new SortedDictionary<int,List<GameObject>>();

        private int currentIndex = 1400;

        public override void Start()
        {
            int t = 0;
            // A non-numeric args[0] leaves t at 0, and that value is passed to unlockPet.
            int.TryParse(args[0], out t);
            m_dico = SortGroupeByDistance(m_owner.m_manager.getGroupe(103));
            m_owner.m_manager.unlockPet(3, t);
            m_owner.m_manager.AddParticle("pet_in", new Microsoft.Xna.Framework.Vector2(205, 135), null, 0, 3);
            this.Sleep(0, spawnActor);
        }

        public void spawnActor()
        {
            if (m_dico.Count == 0)
            {
                ended = true;
                return;
            }
            int myTime = -1;
            int key = 0;
            List<GameObject> thegroup = new List<GameObject>();
            // Only the first two keys matter. The smallest key is taken, and the wait is the next
            // key minus it; for example, keys 120 and 300 give a wait of 180.
            foreach (int k in m_dico.Keys)
            {
                if (myTime == -1)
                {
                    key = k;
                    thegroup = m_dico[k];
                    // Only the first object of the batch is stamped with the new group number
                    // before the list goes to createNewGroupe.
                    thegroup[0].po.m_groupe = currentIndex;
                    myTime = -k;
                }
                else
                {
                    myTime += k;
                    break;
                }
            }
            m_dico.Remove(key);
            m_owner.m_manager.createNewGroupe(thegroup);
            m_owner.m_manager.SpawnGroup(currentIndex);
            m_owner.m_manager.AddParticle("pets_polene_spawn", (int)thegroup[0].GetCenterPosition().X , (int)thegroup[0].GetCenterPosition().Y );
            currentIndex++;
            this.Sleep(myTime, spawnActor);
        }
    }
}
