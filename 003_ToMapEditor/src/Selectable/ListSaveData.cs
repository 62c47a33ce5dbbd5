/*
 * Groups the elements of an editor map into 23 typed lists, one per kind of element, and offers
 * operations over all of them. The parameterless constructor starts every list empty; the copy
 * constructor rebuilds every list from another instance, cloning each element through copyList and
 * rebuilding drafts node by node, so that the copy holds its own element objects. clearLSD empties
 * every list in place, and getElementsAsSelectables flattens 22 of the lists, all but drafts, into
 * one list in a fixed order. ConcatentLSD moves the elements of another instance by subtracting an
 * offset from their positions and appends those same objects to this instance's lists.
 */
using System.Collections.Generic;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Selectable.Drafts;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// The lists fall into three groups by how ConcatentLSD positions their elements: most elements
    /// carry an integer primitive rectangle, the three shape lists carry a vertex list with float
    /// positions, and drafts carry a node list whose nodes each have a primitive.
    /// </summary>
    public class ListSaveData
    {
        #region fields
        /// <summary>
        /// Plateforme elements, exposed as Rectangles and listed after the particles by
        /// getElementsAsSelectables.
        /// </summary>
        private List<Plateforme> m_rectangles;
        /// <summary>
        /// The three Background lists hold the same element type and differ only in which list an
        /// element is stored in; getElementsAsSelectables returns them in the order backgrounds,
        /// then front backgrounds, then first fronts, with the pets placed between the first two.
        /// </summary>
        private List<Background> m_backgrounds;
        private List<Background> m_frontBackgounds;
        private List<Background> m_firstFronts;
        private List<TriggerGeneric> m_triggers;
        /// <summary>
        /// Drafts are handled apart from the other lists: the copy constructor rebuilds them from
        /// their nodes instead of calling copyList, ConcatentLSD shifts their nodes and not the
        /// drafts themselves, and getElementsAsSelectables leaves them out.
        /// </summary>
        private List<draftsEditor> m_drafts;
        private List<checkpointEditor> m_checkpoints;
        private List<WorldTag> m_worldtag;
        private List<EditorEmiter> m_emitters;
        private List<CollectibleEditor> m_collectible;
        private List<enemy> m_enemy;
        private List<pnj> m_pnj;
        private List<cacheObject> m_cache;
        private List<Breakable> m_Breakable;
        private List<EditorButton> m_Button;
        private List<petEditor> m_pet;

        /// <summary>
        /// Box2d-related elements (objects, joins and slots), all shifted through their primitive
        /// rectangle in ConcatentLSD.
        /// </summary>
        private List<Box2dObject> m_B2obj;
        private List<B2EditorJoin> m_B2join;
        private List<B2BulleSlot> m_B2Slot;

        /// <summary>
        /// Shape elements whose position is held by their vertex list; ConcatentLSD moves each
        /// vertex instead of a rectangle.
        /// </summary>
        private List<ToMapShape> m_Shape;
        private List<TriggerShape> m_TriggerShape;
        private List<BodyShape> m_BodyShape;
        private List<EditorParticule> m_particules;
        #endregion fields

        #region getsetmethods

        /// <summary>
        /// Each getter returns the live list, so adding to or removing from the returned list
        /// changes this instance directly; each setter replaces the list outright. clearLSD and the
        /// other methods expect every list to be non-null, which the constructors ensure but a
        /// setter can undo.
        /// </summary>
        public List<Plateforme> Rectangles
        {
            get { return m_rectangles; }
            set { m_rectangles = value; }
        }

        public List<Background> Backgrounds
        {
            get { return m_backgrounds; }
            set { m_backgrounds = value; }
        }

        public List<Background> FrontBackgounds
        {
            get { return m_frontBackgounds; }
            set { m_frontBackgounds = value; }
        }

        public List<Background> FirstFronts
        {
            get { return m_firstFronts; }
            set { m_firstFronts = value; }
        }

        public List<TriggerGeneric> Triggers
        {
            get { return m_triggers; }
            set { m_triggers = value; }
        }

        public List<draftsEditor> Drafts
        {
            get { return m_drafts; }
            set { m_drafts = value; }
        }

        public List<checkpointEditor> checkpoints
        {
            get { return m_checkpoints; }
            set { m_checkpoints = value; }
        }

        public List<WorldTag> worldtags
        {
            get { return m_worldtag; }
            set { m_worldtag = value; }
        }

        public List<CollectibleEditor> collectibles
        {
            get { return m_collectible; }
            set { m_collectible = value; }
        }

        public List<enemy> enemies
        {
            get { return m_enemy; }
            set { m_enemy = value; }
        }

        public List<pnj> Pnjs
        {
            get { return m_pnj; }
            set { m_pnj = value; }
        }

        public List<cacheObject> caches
        {
            get { return m_cache; }
            set { m_cache = value; }
        }

        public List<Breakable> breakables
        {
            get { return m_Breakable; }
            set { m_Breakable = value; }
        }

        public List<EditorButton> Buttons
        {
            get { return m_Button; }
            set { m_Button = value; }
        }

        public List<petEditor> pets
        {
            get { return m_pet; }
            set { m_pet = value; }
        }

        public List<Box2dObject> B2Object
        {
            get { return m_B2obj; }
            set { m_B2obj = value; }
        }

        public List<B2EditorJoin> B2Joins
        {
            get { return m_B2join; }
            set { m_B2join = value; }
        }

        public List<B2BulleSlot> B2Slots
        {
            get { return m_B2Slot; }
            set { m_B2Slot = value; }
        }

        public List<ToMapShape> Shape
        {
            get { return m_Shape; }
            set { m_Shape = value; }
        }

        public List<TriggerShape> TriggerShape
        {
            get { return m_TriggerShape; }
            set { m_TriggerShape = value; }
        }
        
        public List<BodyShape> BodyShape
        {
            get { return m_BodyShape; }
            set { m_BodyShape = value; }
        }

        public List<EditorParticule> particules
        {
            get { return m_particules; }
            set { m_particules = value; }
        }


        public List<EditorEmiter> emitters
        {
            get { return m_emitters; }
            set { m_emitters = value; }
        }
        #endregion getsetmethods
        /// <summary>
        /// Gives every list a fresh empty instance, so an instance built here can be cleared,
        /// flattened or concatenated into without any null checks.
        /// </summary>
        public ListSaveData()
        {
            this.m_rectangles = new List<Plateforme>();
            this.m_backgrounds = new List<Background>();
            this.m_frontBackgounds = new List<Background>();
            this.m_firstFronts = new List<Background>();
            this.m_triggers = new List<TriggerGeneric>();
            this.m_drafts = new List<draftsEditor>();
            this.m_checkpoints = new List<checkpointEditor>();
            this.m_worldtag = new List<WorldTag>();
            this.m_collectible = new List<CollectibleEditor>();
            this.m_enemy = new List<enemy>();
            this.m_pnj = new List<pnj>();
            this.m_cache = new List<cacheObject>();
            this.m_Breakable = new List<Breakable>();
            this.m_Button = new List<EditorButton>();
            this.m_pet = new List<petEditor>();
            this.m_B2obj = new List<Box2dObject>();
            this.m_B2join = new List<B2EditorJoin>();
            this.m_B2Slot = new List<B2BulleSlot>();
            this.m_Shape = new List<ToMapShape>();
            this.m_TriggerShape = new List<TriggerShape>();
            this.m_BodyShape = new List<BodyShape>();
            this.m_particules = new List<EditorParticule>();
            this.m_emitters = new List<EditorEmiter>();
        }

        /// <summary>
        /// Builds a copy whose lists are new and whose elements are new objects, so moving or
        /// editing an element in the copy leaves lsd's elements as they were. lsd must not be null
        /// and none of its lists may be null, since each one is read and enumerated.
        /// </summary>
        public ListSaveData(ListSaveData lsd)
        {
            #region rectangle
            this.m_rectangles = new List<Plateforme>();
            this.copyList<Plateforme>(lsd.Rectangles, this.m_rectangles);
            #endregion rectangle
            #region background
            this.m_backgrounds = new List<Background>();
            this.copyList<Background>(lsd.Backgrounds, this.m_backgrounds);
            #endregion background
            #region frontBackgound
            this.m_frontBackgounds = new List<Background>();
            this.copyList<Background>(lsd.FrontBackgounds, this.m_frontBackgounds);
            #endregion frontBackgound
            #region firstFronts
            this.m_firstFronts = new List<Background>();
            this.copyList<Background>(lsd.FirstFronts, this.m_firstFronts);
            #endregion firstFronts
            #region triggers 
            this.m_triggers = new List<TriggerGeneric>();
            this.copyList<TriggerGeneric>(lsd.Triggers, this.m_triggers);
            #endregion triggers
            #region drafts
            this.m_drafts = new List<draftsEditor>();
            // Drafts are not passed through copyList; each one is rebuilt as a new empty
            // draftsEditor that receives a copy of every source node made with the draftNodeEditor
            // copy constructor, keeping the node order. For example, a draft with three nodes
            // gives a new draft with three new nodes in the same order.
            foreach (draftsEditor draft1 in lsd.Drafts)
            {
                draftsEditor draft2 = new draftsEditor();
                foreach (draftNodeEditor node1 in draft1.NodeList)
                {
                    draft2.NodeList.Add(new draftNodeEditor(node1));
                }
                this.m_drafts.Add(draft2);
            }
            #endregion drafts
            #region button
            this.m_Button = new List<EditorButton>();
            this.copyList<EditorButton>(lsd.Buttons, this.m_Button);
            #endregion button
            #region checkPoint
            this.m_checkpoints = new List<checkpointEditor>();
            this.copyList<checkpointEditor>(lsd.checkpoints, this.m_checkpoints);
            #endregion checkPoint
            #region worldTag
            this.m_worldtag = new List<WorldTag>();
            this.copyList<WorldTag>(lsd.worldtags, this.m_worldtag);
            #endregion worldTag
            #region objects
            #region collectible
            this.m_collectible = new List<CollectibleEditor>();
            this.copyList<CollectibleEditor>(lsd.collectibles, this.m_collectible);
            #endregion collectible
            #region enemy
            this.m_enemy = new List<enemy>();
            this.copyList<enemy>(lsd.enemies, this.m_enemy);
            #endregion enemy
            #region pnjs
            this.m_pnj = new List<pnj>();
            this.copyList<pnj>(lsd.Pnjs, this.m_pnj);
            #endregion pnjs
            #region cache
            this.m_cache = new List<cacheObject>();
            this.copyList<cacheObject>(lsd.caches, this.m_cache);
            #endregion cache
            #region breakable
            this.m_Breakable = new List<Breakable>();
            this.copyList<Breakable>(lsd.breakables, this.m_Breakable);
            #endregion breakable
            #region pet
            this.m_pet = new List<petEditor>();
            this.copyList<petEditor>(lsd.pets, this.m_pet);
            #endregion pet
            #endregion objects

            #region b2 objects
            #region B2Objects
            this.m_B2obj = new List<Box2dObject>();
            this.copyList<Box2dObject>(lsd.B2Object, this.m_B2obj);
            #endregion B2Objects
            #region B2Joints
            this.m_B2join = new List<B2EditorJoin>();
            // Reads lsd's private join and slot fields directly, which C# allows within the same
            // class; the result is the same as reading B2Joins and B2Slots.
            this.copyList<B2EditorJoin>(lsd.m_B2join, this.m_B2join);
            #endregion B2Joints
            #region B2Slot
            this.m_B2Slot = new List<B2BulleSlot>();
            this.copyList<B2BulleSlot>(lsd.m_B2Slot, this.m_B2Slot);
            #endregion B2Slot
            #endregion b2 objects

            #region Shape
            this.m_Shape = new List<ToMapShape>();
            this.copyList<ToMapShape>(lsd.Shape, this.m_Shape);
            #endregion Shape
            #region TriggerShape
            this.m_TriggerShape = new List<TriggerShape>();
            this.copyList<TriggerShape>(lsd.TriggerShape, this.m_TriggerShape);
            #endregion TriggerShape
            #region bodyShape
            this.m_BodyShape = new List<BodyShape>();
            this.copyList<BodyShape>(lsd.BodyShape, this.m_BodyShape);
            #endregion bodyShape

            #region particule
            this.m_particules = new List<EditorParticule>();
            this.copyList<EditorParticule>(lsd.particules, this.m_particules);
            #endregion particule


            #region emiters
            this.m_emitters = new List<EditorEmiter>();
            this.copyList<EditorEmiter>(lsd.emitters, this.m_emitters);
            #endregion emiters

        }

        /// <summary>
        /// Appends to output a clone of each element of input, in input order, and leaves elements
        /// already in output in place. The Selectable constraint is what makes Clone callable on
        /// every element; an empty input adds nothing, and a null input or a null element throws.
        /// </summary>
        public void copyList<T>(List<T> input, List<T> output) where T : Selectable, new()
        {
            foreach (T sselectable in input)
            {
                // Clone's result is converted with as, so any result that is not a T would be
                // added as null instead of raising an exception.
                output.Add(sselectable.Clone() as T);
            }
        }

        /// <summary>
        /// Empties each list but keeps the same list instances, so any list obtained earlier
        /// through a getter is emptied as well. The element objects themselves are not changed.
        /// </summary>
        public void clearLSD()
        {
            this.m_rectangles.Clear();
            this.m_backgrounds.Clear();
            this.m_frontBackgounds.Clear();
            this.m_firstFronts.Clear();
            this.m_triggers.Clear();
            this.m_drafts.Clear();
            this.m_checkpoints.Clear();
            this.m_worldtag.Clear();
            this.m_collectible.Clear();
            this.m_enemy.Clear();
            this.m_pnj.Clear();
            this.m_cache.Clear();
            this.m_Breakable.Clear();
            this.m_Button.Clear();
            this.m_pet.Clear();
            this.m_B2obj.Clear();
            this.m_B2join.Clear();
            this.m_B2Slot.Clear();
            this.m_Shape.Clear();
            this.m_TriggerShape.Clear();
            this.m_BodyShape.Clear();
            this.m_particules.Clear();
            this.m_emitters.Clear();
        }

        /// <summary>
        /// Returns a new list holding references to the elements of every list except drafts, in a
        /// fixed order: particles, rectangles, the three Box2d lists, backgrounds, pets, front
        /// backgrounds, first fronts, triggers, checkpoints, world tags, emitters, collectibles,
        /// enemies, pnjs, caches, breakables, buttons, then the three shape lists. Changing the
        /// returned list leaves this instance's lists unchanged, but the elements are shared, so
        /// changing an element changes it here too. With every list empty the result is an empty
        /// list.
        /// </summary>
        public List<Selectable> getElementsAsSelectables()
        {
            List<Selectable> resultat = new List<Selectable>();


            // Particles come first in the result, so they precede every other kind; with two
            // particles and one rectangle, the rectangle ends up at index 2.
            foreach (EditorParticule particule in this.particules)
            {
                resultat.Add(particule as Selectable);
            }

            foreach (Plateforme rectangle in this.Rectangles)
            {
                resultat.Add(rectangle as Selectable);
            }

            foreach (Box2dObject rectangle in this.B2Object)
            {
                resultat.Add(rectangle as Selectable);
            }

            foreach (B2EditorJoin rectangle in this.B2Joins)
            {
                resultat.Add(rectangle as Selectable);
            }
            
            foreach (B2BulleSlot rectangle in this.B2Slots)
            {
                resultat.Add(rectangle as Selectable);
            }

            foreach (Background background in this.Backgrounds)
            {
                resultat.Add(background as Selectable);
            }

            // Pets are read through the field instead of the pets property, which returns the same
            // list.
            foreach (petEditor pet in this.m_pet)
            {
                resultat.Add(pet as Selectable);
            }

            foreach (Background background in this.FrontBackgounds)
            {
                resultat.Add(background as Selectable);
            }

            foreach (Background background in this.FirstFronts)
            {
                resultat.Add(background as Selectable);
            }

            foreach (TriggerGeneric trigger in this.Triggers)
            {
                resultat.Add(trigger as Selectable);
            }



            foreach (checkpointEditor checkpoint in this.checkpoints)
            {
                resultat.Add(checkpoint as Selectable);

            }

            foreach (WorldTag worldtag in this.worldtags)
            {
                resultat.Add(worldtag as Selectable);
            }

            foreach (EditorEmiter emiter in this.emitters)
            {
                resultat.Add(emiter as Selectable);
            }




            foreach (CollectibleEditor obj in this.collectibles)
            {
                resultat.Add(obj as Selectable);
            }

            foreach (enemy obj in this.enemies)
            {
                resultat.Add(obj as Selectable);
            }

            foreach (pnj obj in this.Pnjs)
            {
                resultat.Add(obj as Selectable);
            }
            foreach (cacheObject obj in this.caches)
            {
                resultat.Add(obj as Selectable);
            }

            foreach (Breakable obj in this.m_Breakable)
            {
                resultat.Add(obj as Selectable);
            }


            foreach (EditorButton obj in this.Buttons)
            {
                resultat.Add(obj as Selectable);
            }


            // The three shape lists close the result, after the buttons, so shapes always follow
            // every rectangle-based element.
            foreach (ToMapShape rectangle in this.m_Shape)
            {
                resultat.Add(rectangle as Selectable);
            }
            foreach (TriggerShape rectangle in this.m_TriggerShape)
            {
                resultat.Add(rectangle as Selectable);
            }
            foreach (BodyShape rectangle in this.m_BodyShape)
            {
                resultat.Add(rectangle as Selectable);
            }

            return resultat;
        }


        /// <summary>
        /// Moves every element of lsd by subtracting offset from its position, then appends those
        /// same objects to this instance's lists. Nothing is cloned, so afterwards lsd and this
        /// instance share the appended elements, and lsd's elements stay moved. Appending keeps
        /// existing elements first, so the merged elements follow them in getElementsAsSelectables.
        /// Every list of lsd is read, so none may be null.
        /// </summary>
        public void ConcatentLSD(ListSaveData lsd, Vector2 offset)
        {
            foreach (Box2dObject obj in lsd.B2Object)
            {
                // X and Y are computed in float and truncated toward zero by the int cast; width
                // and height are kept. For example, a primitive at (300, 120) with offset (100.6,
                // 20) becomes (199, 100), because 199.4 truncates to 199.
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X),(int)( obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            // The shift loop must finish before the AddRange, since both work on the same objects;
            // appending first and shifting later would move these elements by going through this
            // instance's list instead.
            m_B2obj.AddRange(lsd.B2Object);


            foreach (B2EditorJoin obj in lsd.B2Joins)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            this.B2Joins.AddRange(lsd.B2Joins);

            foreach (B2BulleSlot obj in lsd.B2Slots)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            m_B2Slot.AddRange(lsd.B2Slots);      
            #region rectangle
            foreach (Plateforme obj in lsd.Rectangles)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            m_rectangles.AddRange(lsd.Rectangles);
            #endregion rectangle 
            #region shape
            // Shapes have no primitive here; each vertex's float position is shifted instead, so
            // there is no rounding. For example, a vertex at (50.5, 80) with offset (10, 30)
            // becomes (40.5, 50).
            foreach (ToMapShape shape in lsd.Shape)
            {
                foreach (ToMapVertex vert in shape.vertex)
                {
                    vert.realpositionFloat = new Vector2(vert.realpositionFloat.X - offset.X, vert.realpositionFloat.Y - offset.Y);
                }
            }
            m_Shape.AddRange(lsd.Shape);
            #endregion shape
            #region bodyShape
            foreach (BodyShape shape in lsd.BodyShape)
            {
                foreach (ToMapVertex vert in shape.vertex)
                {
                    vert.realpositionFloat = new Vector2(vert.realpositionFloat.X - offset.X, vert.realpositionFloat.Y - offset.Y);
                }
            }
            m_BodyShape.AddRange(lsd.BodyShape);
            #endregion bodyShape
            #region triggerShape
            foreach (TriggerShape shape in lsd.TriggerShape)
            {
                foreach (ToMapVertex vert in shape.vertex)
                {
                    vert.realpositionFloat = new Vector2(vert.realpositionFloat.X - offset.X, vert.realpositionFloat.Y - offset.Y);
                }
            }
            m_TriggerShape.AddRange(lsd.TriggerShape);
            #endregion triggerShape
           
            #region backgrounds
            // Background layers are shifted the same way as the other rectangle-based elements, so
            // the three layer lists keep their positions relative to each other after the move.
            foreach (Background obj in lsd.Backgrounds)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            m_backgrounds.AddRange(lsd.Backgrounds);
            #endregion backgrounds

            #region frontBackground
            foreach (Background obj in lsd.FrontBackgounds)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            m_frontBackgounds.AddRange(lsd.FrontBackgounds);
            #endregion frontBackground

            #region firstFronts
            foreach (Background obj in lsd.FirstFronts)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }

            m_firstFronts.AddRange(lsd.FirstFronts);
            #endregion firstfronts

            #region triggers
            foreach (TriggerGeneric obj in lsd.Triggers)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            this.m_triggers.AddRange(lsd.Triggers);
            #endregion trigger


            #region checkpoints
            foreach (checkpointEditor obj in lsd.checkpoints)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            m_checkpoints.AddRange(lsd.checkpoints);
            #endregion checkpoints

            #region worldtag
            foreach (WorldTag tag in lsd.worldtags)
            {
                tag.primitive = new Rectangle((int)(tag.primitive.X - offset.X), (int)(tag.primitive.Y - offset.Y), tag.primitive.Width, tag.primitive.Height);
            }
              m_worldtag.AddRange(lsd.worldtags);
            #endregion worldtag


            #region emiters
            foreach (EditorEmiter emiter in lsd.emitters)
            {
                emiter.primitive = new Rectangle((int)(emiter.primitive.X - offset.X), (int)(emiter.primitive.Y - offset.Y), emiter.primitive.Width, emiter.primitive.Height);
            }
            m_emitters.AddRange(lsd.emitters);
            #endregion emiters


            #region collectibles
            foreach (CollectibleEditor obj in lsd.collectibles)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_collectible.AddRange(lsd.collectibles);
            #endregion collectibles
            #region enemy
            foreach (enemy obj in lsd.enemies)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_enemy.AddRange(lsd.enemies);
            #endregion enemy
            #region pnjs
            foreach (pnj obj in lsd.Pnjs)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_pnj.AddRange(lsd.Pnjs);
            #endregion pnjs
            #region pets
            foreach (petEditor obj in lsd.pets)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_pet.AddRange(lsd.pets);
            #endregion pets
            #region cache

            foreach (cacheObject obj in lsd.caches)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_cache.AddRange(lsd.caches);
            #endregion cache
            #region breakable

            // Breakables are read through lsd's field directly; the breakables property returns
            // the same list.
            foreach (Breakable obj in lsd.m_Breakable)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_Breakable.AddRange(lsd.m_Breakable);
            #endregion breakable
            #region Button
            foreach (EditorButton obj in lsd.Buttons)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
              m_Button.AddRange(lsd.Buttons);
            #endregion Button
            #region particules
            foreach (EditorParticule obj in lsd.particules)
            {
                obj.primitive = new Rectangle((int)(obj.primitive.X - offset.X), (int)(obj.primitive.Y - offset.Y), obj.primitive.Width, obj.primitive.Height);
            }
            m_particules.AddRange(lsd.particules);
            #endregion particules
            #region drafts
            // Only the nodes of each draft are moved, each node's primitive shifted and truncated
            // like the other rectangles; the draft objects are then appended as they are, still
            // shared with lsd.
            foreach (draftsEditor draft in lsd.Drafts)
            {
                foreach (draftNodeEditor node in draft.NodeList)
                {
                    node.primitive = new Rectangle((int)(node.primitive.X - offset.X), (int)(node.primitive.Y - offset.Y), node.primitive.Width, node.primitive.Height);
                }
            }
            m_drafts.AddRange(lsd.Drafts);
            #endregion drafts

        }

    }
}
