using DrateLin.Actor;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Physic.ContactSolver
{
    /// <summary>
    /// Solver of a character (PNJ or pet): it meets the player, who walks through it.
    /// </summary>
    public class PNJContactSolver : gameobjectContactSolver
    {
        public PNJContactSolver(GameObject g, GameContext gc)
            : base(g, gc)
        {
            m_type = COLLID_WITH.PNJ;
            m_collidWith = COLLID_WITH.PLAYER;
            m_Restitution = COLLID_WITH.NONE;
        }
    }
}
