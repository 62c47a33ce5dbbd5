/*
 * Stores one level's best results; best time starts at int.MaxValue and death count at 999.
 */
using System.Xml.Serialization;
using ToMapEditor;
namespace DrateLin.Engine
{
    public class LevelSaveData
    {
        public int m_levelID;
        public int m_maxWingCollected;
        public int m_maxPollenCollected;
        public int m_maxPetSaved;
        public int m_bestScore;
        public int m_bestTime = int.MaxValue;
        public int m_deathCount = 999;
    }
}
