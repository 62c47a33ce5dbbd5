/*
 * A trigger that moves a touching player to the world tag named by the editor trigger's Tag and
 * moves the camera there. Its constructors only forward to the base.
 */
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Trigger;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Trigger;

namespace DrateLin.Trigger
{
    /// The teleportation trigger.
    class TeleportationTrigger : TriggerGeneric
    {
        /// Initializes a new instance of the <see cref="TeleportationTrigger"/> class.
        public TeleportationTrigger(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite,prim, g)
        {
        }

        public TeleportationTrigger(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        {
        }

        public TeleportationTrigger(TriggerShape t, Game g)
            : base(t, g)
        {
        }

        /// Teleports the player to the world tag named by the trigger.
        public override void onCollide(GameObject po)
        {
            // Non-player objects are ignored, and so is a missing tag. This override does not call
            // the base, so colliding and m_CurrentGo are not set here.
            if (po is Player == false)
                return;
            WorldTag tag = m_game.LevelContainer.getWorldTag(this.EditorTrigger.Tag);
            if (tag == null)
                return;

            Vector2 position = tag.getposition();
            m_game.LevelContainer.getPlayer().SetTPPosition(position);
            // The camera uses a flipped Y axis: a tag at (100, 50) puts the camera at (100, -50).
            m_game.Camera.Position = position * new Vector2(1, -1) ;    
        }

        /// Collides the update.
        public override void collideUpdate()
        {
         
        }
    }
}
