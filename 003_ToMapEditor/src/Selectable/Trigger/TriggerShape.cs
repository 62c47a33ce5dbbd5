/*
 * Edits trigger zones as polygons of vertices that carry trigger and camera settings, and can turn
 * a polygon into a box trigger covering its bounding box. The geometry tools cut pieces off a
 * shape along its vertex list, break it into triangles, and merge pieces that share an edge back
 * into larger polygons. Each tool builds new shapes that take their settings through copyparam,
 * and flags the shapes and vertices it replaces with ToRemove. New shapes from tessellating and
 * merging go straight into TestRenderer.Instance.LSD.TriggerShape. Sprite choice follows the
 * renderer's day or night vision and falls back to a shared trigger texture.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable.Trigger
{
	public class TriggerShape :ToMapBaseShape
	{
        [Category("Trigger")]
        public bool m_unique { get; set; }

        [Category("Trigger")]
        public TriggerType m_Type { get; set; }

        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)), Category("Trigger")]
        public String Tag { get; set; }

        [Category("Trigger"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public String EffectOut { get; set; }

        [Category("Trigger")]
        public bool forceEwokContact { get; set; }

        [Category("Trigger")]
        public int groupe { get; set; }
        //ATTRIBUT SPECIFIQUES AU CAMERA TRIGGER

        [Category("TriggerCamera")]
        public string CameraTarget { get; set; }

        [Category("TriggerCamera")]
        public float CameraSpeed { get; set; }

        [Category("TriggerCamera")]
        public float CameraZoom { get; set; }

        [Category("TriggerCamera")]
        public float CameraZoomSpeed { get; set; }

        [Category("Physic")]
        public ToMapEditor.Selectable.COLLID_WITH m_CollidWith { get; set; }

      
		/// <summary>
		/// The default shape has no vertices and an empty box, is visible in both vision layers,
		/// and is a hit-zone trigger colliding with the player, with zoom and zoom speed at 1.
		/// </summary>
		public TriggerShape()
		{
			m_vertex=new List <ToMapVertex>();
			primitive=new Rectangle(0,0,0,0);
			m_vision_layer=Vision_Layer.BOTH;
            name = "Shape(0,0)";
            m_Type = TriggerType.HIT_ZONE;
            CameraZoomSpeed = 1; CameraZoom = 1;
            m_CollidWith=  ToMapEditor.Selectable.COLLID_WITH.PLAYER;
		}

        public TriggerShape(bool createVertex)
        {
            m_vertex = new List<ToMapVertex>();
            primitive = new Rectangle(0, 0, 0, 0);
            m_vision_layer = Vision_Layer.BOTH;
            name = "Shape(0,0)";
            m_Type = TriggerType.HIT_ZONE;
            CameraZoomSpeed = 1; CameraZoom = 1;
            // Places four 25×25 vertices 100 units from realpositionFloat at 0°, 90°, 180° and
            // 270°, with Y flipped. From (0, 0), the second vertex lands at (0, −100), because its
            // near-zero cosine truncates to 0.
            for (int i = 0; i < 4; i++)
            {
                Vector2 calc = realpositionFloat;
                calc = calc + new Vector2((float)(100 * Math.Cos(2 * i * 3.14159f / 4)), (float)(100 * Math.Sin(2 * i * 3.14159f / 4)));
                ToMapVertex v = new ToMapVertex(); v.primitive=(new Rectangle(((int)calc.X), (int)(-calc.Y), 25, 25));
                m_vertex.Add(v);
            }
            m_CollidWith = COLLID_WITH.PLAYER;
            checkValidity();

        }

        //Permet d'obtenir un trigger standart 

        public TriggerGeneric CreateBoxTrigger()
        {
            TriggerGeneric generic = new TriggerGeneric();
            generic.m_visionLayer = this.m_vision_layer;
            generic.m_Type = this.m_Type;
            generic.m_unique = this.m_unique;
            generic.m_Type = this.m_Type;
            generic.primitive = this.primitive;
            generic.realpositionFloat = this.realpositionFloat;
            generic.m_visionLayer = this.m_vision_layer;
            generic.rotation = this.rotation;
            generic.Tag = this.Tag;
            generic.EffectOut = this.EffectOut;            
            generic.CameraTarget = this.CameraTarget;
            generic.CameraSpeed = this.CameraSpeed;
            generic.CameraZoom = this.CameraZoom;
            generic.CameraZoomSpeed = this.CameraZoomSpeed;
            // The generic trigger's box is the shape's bounding box, which replaces the primitive
            // copied above.
            generic.primitive = this.getAABB();
            generic.forceEwokContact = this.forceEwokContact;           
            return generic;
        }


		public override object Clone()
        {
			// Vertices are rebuilt as new ToMapVertex objects that hold only the source positions,
			// so moving the clone's points leaves the original alone.
			TriggerShape t = new TriggerShape();
			t.m_vision_layer=this.m_vision_layer;
			t.SetTexture(this.sprite);
			t.m_Type = this.m_Type; t.m_unique = this.m_unique;
			t.m_Type=this.m_Type; t.primitive=this.primitive;
			t.realpositionFloat=this.realpositionFloat;
			t.m_realPosition=this.m_realPosition; t.m_vision_layer=this.m_vision_layer;
			t.rotation=this.rotation; t.Tag=this.Tag; t.EffectOut = this.EffectOut;
            t.CameraTarget = this.CameraTarget; t.CameraSpeed = this.CameraSpeed; t.CameraZoom = this.CameraZoom; t.CameraZoomSpeed = this.CameraZoomSpeed;
            t.forceEwokContact = this.forceEwokContact;
            t.m_teinte = this.m_teinte;
            t.m_CollidWith = this.m_CollidWith;
            t.groupe= this.groupe;
			// An empty path in the source leaves the clone's path as the constructor set it.
			if(!string.IsNullOrEmpty(this.filenameFullpath)) t.filenameFullpath=this.filenameFullpath;
			if(!string.IsNullOrEmpty(this.nightFilenameFullpath)) t.nightFilenameFullpath=this.nightFilenameFullpath;
			t.vertex.Clear();
			ToMapVertex v;
			foreach(ToMapVertex vertex in this.vertex){
				v=new ToMapVertex();
				v.realpositionFloat= vertex.realpositionFloat;
				t.vertex.Add(v);
			}
			t.checkValidity();
			return t;
		}


		public void copyparam(TriggerShape t){
			copyparam(t,true);
		}
		
		
		
		/// <summary>
		/// Copies the settings and the box but never the vertex list. With clearVertex false the
		/// current vertices stay, which lets compactShapes fill in the merged points first and take
		/// the settings afterwards.
		/// </summary>
		public void copyparam(TriggerShape t , bool clearVertex){
			this.m_vision_layer=t.m_vision_layer;
			this.SetTexture(t.sprite);
			this.m_Type = t.m_Type; this.m_unique = t.m_unique;
			this.m_Type=t.m_Type; this.primitive=t.primitive;
			this.realpositionFloat=t.realpositionFloat;
			this.m_realPosition=t.m_realPosition; this.m_vision_layer=t.m_vision_layer;
			this.rotation=t.rotation; this.Tag=t.Tag; this.EffectOut = t.EffectOut;
            this.CameraTarget = t.CameraTarget; this.CameraSpeed = t.CameraSpeed; this.CameraZoom = t.CameraZoom; this.CameraZoomSpeed = t.CameraZoomSpeed;
            this.forceEwokContact = t.forceEwokContact;
           
			
			if(clearVertex){
				this.vertex.Clear();
			}
		}
		
		//travail de division :
		
		//percer un trou dans la triggershape 
		//en sélectionannt deux vertex distincts
		//supprimer tous les vertex entre les deux.
		
		
		public TriggerShape split(ToMapVertex initial)
		{
			
			TriggerShape t = new TriggerShape();
			t.copyparam(this);
			
			// The integer Count/2 equals Count/2f only when the count is even.
			if(vertex.Count/2==vertex.Count/2f){
				int id=vertex.IndexOf(initial);
				int id_opp=(id + ((int)(vertex.Count/2)))%vertex.Count;
				ToMapVertex v1_opp=vertex[id_opp];
                t.vertex.Clear(); t.m_vision_layer = this.m_vision_layer;
				// Worked example: with 6 vertices and initial at index 1, the new shape takes
				// indices 1 to 4, and 2 and 3 are marked ToRemove here, so both shapes keep
				// endpoints 1 and 4. initial must be in this shape's vertex list.
				for(int i=0;i<(vertex.Count/2)+1;i++){
					ToMapVertex nv=new ToMapVertex();
					nv.realpositionFloat=vertex[(id+i)%vertex.Count].realpositionFloat;
					t.vertex.Add(nv);
					if(i!=0 && i!=vertex.Count/2){
						vertex[(id+i)%vertex.Count].ToRemove=true;
					}
				}
			}else{
				// With an odd count, a midpoint is inserted into this shape's own list to make the
				// count even, and the split runs again. With 5 vertices and initial at 0, the
				// midpoint of vertices 2 and 3 goes in at index 3 and becomes the far end of the
				// split.
				int id_1=vertex.IndexOf(initial);
				int id_s=id_1+(int)(vertex.Count/2);
				ToMapVertex a1= vertex[(id_s+1)%vertex.Count];
				ToMapVertex a2=vertex[(id_s)%vertex.Count];
				ToMapVertex newv=new ToMapVertex();
				newv.realpositionFloat=(a2.realpositionFloat+a1.realpositionFloat)/2;
				vertex.Insert((id_s+1)%vertex.Count,newv);
				return split(initial);
			}
			return t;
		}

        /// <summary>
        /// Create a new shape with all the intermediary point between initial ant second vertex.
        ///  All those pint will be removed from actual trigger shape.
        /// </summary>
        /// <param name="initial"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public TriggerShape splitDoubleVertex(ToMapVertex initial, ToMapVertex second)
        {
            TriggerShape t = null;
                t = new TriggerShape();
                t.copyparam(this);
                int start = vertex.IndexOf(initial);
                int end = vertex.IndexOf(second);
                t.vertex.Clear();
                // Walks forward from start to end, wrapping with the modulo, whatever order the
                // two vertices were picked in.
                int absilut = (end - start + vertex.Count) % vertex.Count;
                // Example with 6 vertices, start 4 and end 1: the step count is 3, so the new
                // shape takes 4, 5, 0, 1 and marks 5 and 0. Neighbours have nothing between them,
                // so an empty shape comes back with nothing marked. When start equals end, the
                // result is a one-vertex shape.
                if (absilut == 1 || absilut == vertex.Count - 1)
                   return t;
                t.m_vision_layer = this.m_vision_layer;
                for (int i = 0; i < absilut + 1; i++)
                {
                    ToMapVertex nv = new ToMapVertex();
                    nv.realpositionFloat = vertex[(start + i) % vertex.Count].realpositionFloat;
                    t.vertex.Add(nv);
                    if (i != 0 && i != absilut)
                    {
                        vertex[(start + i) % vertex.Count].ToRemove = true;
                    }
                    
                }
            return t;
        }

		/// <summary>
		/// Converti une triggerShape est un ensemble de triggershape avec des quadrilatera.
		/// L'algo est crade mais il fonctionne et il est rapide. 
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <returns></returns>
		public TriggerShape compactShapes(TriggerShape s1, TriggerShape s2){
			TriggerShape t =new TriggerShape(); // the future compacted shapes :)
            if (checkCompactValidity(s1, s2))
                    return null;
			//detect position in list1 wich is common in list2
			if(nbSharedPoints(s1,s2)>1){
				// Finds where to start reading s1: its first vertex that s2 also has, or the next
				// vertex when that one is shared too. Example: s1 = A, B, C, D and s2 = D, C, E, F
				// share C and D, so s1 starts at D and is copied as D, A, B, C.
				int begining=0;
				for(int i=0 ; i<s1.vertex.Count;i++){
					if(getIdFromListFromPsoition(s1.vertex[i].realpositionFloat,s2.vertex)!= -1){
						begining=i%s1.vertex.Count;
						if(getIdFromListFromPsoition(s1.vertex[(i+1)%s1.vertex.Count].realpositionFloat,s2.vertex)==-1){
							break;
						}else{
							begining=(i+1)%s1.vertex.Count;
							break;
						}
					}
				}
				//insert all s1 triggershape data.
				for(int i=0;i<s1.vertex.Count ;i++){
					int m=(i+begining)%s1.vertex.Count;
					t.vertex.Add(s1.vertex[m].clone());
				}
				begining=0;
				// The same search in s2 finds C. The copy below skips that start and the vertex
				// before it, adding E and F to give D, A, B, C, E, F.
				for(int i=0 ; i<s2.vertex.Count;i++){
						if(getIdFromListFromPsoition(s2.vertex[i].realpositionFloat,s1.vertex)!= -1){
							begining=i%s2.vertex.Count;
							if(getIdFromListFromPsoition(s2.vertex[(i+1)%s2.vertex.Count].realpositionFloat,s1.vertex)==-1){
								break;
							}else{
							begining=(i+1)%s2.vertex.Count;
								break;
							}
						}
					}
				//insert all s2 points not in s1
				for(int i=1;i<s2.vertex.Count-1;i++){
						int m=(i+begining)%s2.vertex.Count;
						t.vertex.Add(s2.vertex[m].clone());
					}	
				}
			// With fewer than two shared points nothing was added, so the vertex count test fails
			// and null is returned.
			if(t.checkValidity()==-1 && t.vertex.Count >2){
				// Settings come from s1 without clearing the merged vertices. The texture paths
				// come back as a pair, with the day path in Key and the night path in Value.
				t.copyparam(s1,false);
                var res= getValidTexturePath(s1,s2);
                t.filenameFullpath = res.Key; t.nightFilenameFullpath = res.Value;
                    
				t.teinte =s1.teinte;
				// Both source shapes are flagged ToRemove, and the merged shape joins the map
				// data.
				s1.ToRemove=true; s2.ToRemove=true;
                TestRenderer.Instance.LSD.TriggerShape.Add(t);
				return t;
			}
			return null;
		}
		
		public bool compactList(List <TriggerShape> shapeList){
			// Tries every ordered pair. On the first merge, the two pieces are swapped for the
			// result and the scan restarts through recursion, so the foreach loops never continue
			// over the changed list. Each merge leaves one shape fewer, so 10 triangles recurse at
			// most 9 times, and the result is always true.
			foreach(TriggerShape t1 in shapeList){
				foreach (TriggerShape t2 in shapeList){
					if (t1!=t2){
						TriggerShape t3=compactShapes(t1,t2);
						if(t3!=null){
							shapeList.Remove(t1);
							shapeList.Remove(t2);
							shapeList.Add(t3);
							return compactList(shapeList);
						}
					}
				}
			}
			return true;
		}
		
		public override void Tesselate(){
			// computeTesselation leaves three points per triangle in m_trianglePts, so 6 points
			// give two shapes: one from points 0–2 and one from points 3–5.
			this.computeTesselation();
			int size=this.m_trianglePts.Count;
			
			List <TriggerShape> shapeList=new List<TriggerShape>();
			for(int i=0;i<size;i+=3){
				TriggerShape t=new TriggerShape();
				ToMapVertex v=new ToMapVertex();
				t.copyparam(this);
				v.realpositionFloat=this.m_trianglePts[i];
				t.vertex.Add(v);
				v=new ToMapVertex();
				v.realpositionFloat=this.m_trianglePts[i+1];
				t.vertex.Add(v);
				v=new ToMapVertex();
				v.realpositionFloat=this.m_trianglePts[i+2];
				t.vertex.Add(v);
				if(!string.IsNullOrEmpty(this.filenameFullpath)) t.filenameFullpath=this.filenameFullpath;
				if(!string.IsNullOrEmpty(this.nightFilenameFullpath)) t.nightFilenameFullpath=this.nightFilenameFullpath;
				t.teinte=this.teinte;
				shapeList.Add(t);
			}
			foreach(TriggerShape shape in shapeList){
                TestRenderer.Instance.LSD.TriggerShape.Add(shape);
			}
			// Every triangle is added to the map data before merging. compactShapes adds the
			// merged results and flags the pieces they replace, and this shape is flagged as well.
			compactList(shapeList); this.ToRemove=true;
			
		
		}



        /// <summary>
        /// Renvoi la texture en fonction de l'obscurité. 
        /// Ordre de priorité : Day -> Night
        /// Return la texture correspondante en fonction de la vision.
        /// </summary>
        /// <returns></returns>
        protected override Texture2D selectSpritFromVision()
        {
            if (TestRenderer.Instance.EnableShapeTex) // Texture comprise
            {
                // Textures load lazily: a path is read only while its field is still null.
                if (!string.IsNullOrEmpty(this.filenameFullpath) && this.sprite == null)
                {
                    this.sprite= EditorRenderManager.Instance.loadSprite(filenameFullpath);
                }
                if (!string.IsNullOrEmpty(this.nightFilenameFullpath) && this.sprite_subtile == null)
                {
                    this.sprite_subtile= EditorRenderManager.Instance.loadSprite(nightFilenameFullpath);
                }
                // Day vision uses the day sprite. Night vision prefers the night sprite and falls
                // back to the day one. When no texture is found, the shared trigger primitive
                // texture is returned.
                if (TestRenderer.Instance.DayVision)
                {
                    if (sprite != null)
                    {
                        return sprite;
                    }
                }
                else
                {
                    if (sprite_subtile != null)
                    {
                        return sprite_subtile;
                    }
                    else if (sprite != null)
                    {
                        return sprite;
                    }
                }
            }
            return ToMapEditor.Xna.TestRenderer.Instance.TriggerPrimitive;
        }

        public override Texture2D getSprite()
        {
            return selectSpritFromVision();
        }


}
}
