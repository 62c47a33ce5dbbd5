/*
 * Base effect whose overridable hooks do nothing by default; initialise stores the EffectManager
 * in a protected field so subclasses can reach it.
 */
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Effect
{
    public class ToMapEffect
    {
        protected EffectManager effectManager;

        public virtual void initialise( EffectManager e )
        {
            effectManager = e;
        }

        public virtual void update( GameTime dt )
        {

        }

        public virtual void Draw( )
        {

        }

        public virtual void setParams( )
        {

        }

        public virtual void reset( )
        {

        }

        public bool m_freezeUpdate = false;
        public float m_duration = 0;
    }
}
