/*
 * On collision, reads the editor tag as a group number, queues it for remote loading on the level
 * container, then runs the base collision handling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor;
using DrateLin.Engine.UI;

namespace DrateLin.Trigger
{
    class SpawnGroupe : TriggerGeneric
    {
        public SpawnGroupe(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite, prim, g)
        {
        }

        public SpawnGroupe(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        { }

        public SpawnGroupe(ToMapEditor.Selectable.Trigger.TriggerShape t, Game g)
            : base(t, g)
        { }

        public override void onCollide(GameObject po)
        {
            int toLoad;

            // A tag that is not an integer is skipped without error.
            if ( int.TryParse(EditorTrigger.Tag, out toLoad))
            {
                // Negative tags such as "-1" queue nothing, while "3" adds group 3.
                if (toLoad > -1)
                {
                    m_game.LevelContainer.m_remoteLoadGroup.Add(toLoad);
                }
            }
            
            // Runs on every collision, whether or not a group was queued.
            base.onCollide(po);
        }
    }
}
