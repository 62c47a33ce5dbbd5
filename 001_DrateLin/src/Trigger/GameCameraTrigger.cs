using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using DrateLin;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using Box2D.net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine.Shader;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Tools;
using DrateLin.Engine;
using DrateLin.Engine.Physic;
using ToMapEditor.Selectable.Trigger;

namespace DrateLin.Trigger
{
    /// <summary>
    /// Classe de trigger editable qui, lorsqu'il entre en collision avec le joueur,
    /// change la logique de camera
    /// </summary>
    class GameCameraTrigger : TriggerGeneric
    {   
        /// <summary>
        /// Constructeur 
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="prim"></param>
        /// <param name="g"></param>
        public GameCameraTrigger(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite, prim, g)
        {
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="t"></param>
        /// <param name="g"></param>
        public GameCameraTrigger(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        {
        }

        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="t"></param>
        /// <param name="g"></param>
        public GameCameraTrigger(ToMapEditor.Selectable.Trigger.TriggerShape t, Game g)
            : base(t, g)
        {
        }

        /// <summary>
        /// Change le zoom de la camera, et passe eventuellement en camera cinematique,
        /// lors de l'entrée du joueur dans le rectangle de collision du trigger
        /// </summary>
        /// <param name="po"></param>
        public override void onCollide(DrateLin.Actor.GameObject po)
        {
            base.onCollide(po);

            //si le jeu est pas en train de jouer une scene
            if (!m_game.Camera.m_onGameCinematic)
            {
                //on recuperer le player
                if (po is DrateLin.Actor.Players.Player)
                {
                    // on definit la camera du jeu avec la distance de zoom du trigger
                    // et la vitesse de zoom.
                    // On initialise le zoomTime et le zoomStart
                    m_game.Camera.m_ExpectedZoom = EditorTrigger.CameraZoom;
                    // The trigger's value is a duration, so its inverse is used as the rate; a
                    // CameraZoomSpeed of 2 gives 0.5 per unit of zoom time. A value of zero makes
                    // this infinite rather than throwing.
                    m_game.Camera.m_ZoomSpeed = 1f / EditorTrigger.CameraZoomSpeed;
                    // Restarting the zoom clock and taking the current zoom as the start lets the
                    // camera blend from wherever it is now, even mid-transition.
                    m_game.Camera.m_ZoomTime = 0f;
                    m_game.Camera.m_ZoomStart = m_game.Camera.m_Zoom;

                    //si le nom de la camera cinematique a ete renseignée on passe dans le mode
                    //camera cinematique
                    if (!string.IsNullOrEmpty(EditorTrigger.CameraTarget))
                    {
                        // The target tag is looked up by name, so a name with no matching world
                        // tag fails here rather than at load time.
                        m_game.Camera.State = DrateLin.Engine.CameraState.CINEMATIC;
                        // World tags are stored with Y pointing the other way from the camera, so
                        // Y is negated; a tag at (10, 4) becomes (10, -4).
                        m_game.Camera.TargetCinematic = m_game.LevelContainer.getWorldTag(EditorTrigger.CameraTarget).getposition() * new Vector2(1, -1);
                        m_game.Camera.travelTime = EditorTrigger.CameraSpeed;
                        // Travel restarts from the camera's present position, so entering again
                        // while already travelling does not jump.
                        m_game.Camera.m_currentTravelTime = 0;
                        m_game.Camera.startPosition = m_game.Camera.Position;
                    }
                }
            }
        }

        /// <summary>
        /// Revert back to normal camera when leaving the trigger
        /// </summary>
        /// <param name="go"></param>
        public override void effectOut(GameObject go)
        {
            base.effectOut(go);
            //si le jeu n'est pas sur une camera cinematique
            if (!m_game.Camera.m_onGameCinematic)
            {
                // Leaving always returns to zoom 1 and the normal camera, whatever zoom the
                // trigger set, blending from the current zoom.
                m_game.Camera.m_ZoomTime = 0f;
                m_game.Camera.State = DrateLin.Engine.CameraState.NORMAL;
                m_game.Camera.m_ZoomStart = m_game.Camera.m_Zoom;
                m_game.Camera.m_ExpectedZoom = 1f;
            }
        }

        /// <summary>
        /// Keeps the camera target and zoom up to date while colliding
        /// </summary>
        public override void collideUpdate()
        {
            //si le jeu n'est pas sur une camera cinematique
            if (!m_game.Camera.m_onGameCinematic)
            {
                //on met a jour la camera cinematique pour
                //permettre le passage du stade normal au stade evenement et vice-versa
                if (!string.IsNullOrEmpty(EditorTrigger.CameraTarget))
                {
                    // Reapplied every frame while the player is inside, so if another system
                    // switches the camera back to normal, the cinematic target wins again.
                    m_game.Camera.State = DrateLin.Engine.CameraState.CINEMATIC;
                    m_game.Camera.TargetCinematic = m_game.LevelContainer.getWorldTag(EditorTrigger.CameraTarget).getposition() * new Vector2(1, -1);
                }
                // Only the target zoom is refreshed here; speed and start stay as set on entry, so
                // the blend is not restarted each frame.
                m_game.Camera.m_ExpectedZoom = EditorTrigger.CameraZoom;

                // Skipped during an in-game cinematic, so the base per-frame collision logic does
                // not run while a scene plays.
                base.collideUpdate();
            }
        }
    }
}
