using ToMapEditor.Selectable;

namespace DrateLin.Engine.Physic.ContactSolver
{
    /// <summary>
    /// Solver of a platform's body: ground whose owner is the editor's Plateforme (Lyft reads it).
    /// </summary>
    public class plateformeContactSolver : groundShapeContactSolver
    {
        public Plateforme m_owner;

        public plateformeContactSolver(Plateforme p, GameContext gc)
            : base(p.m_visionLayer, gc)
        {
            m_owner = p;
            m_type = COLLID_WITH.PLATFORM | COLLID_WITH.PLAYER;
        }
    }
}
