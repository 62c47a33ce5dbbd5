/*
 * A platform that stays flat: every editor update forces its box height to 5 and its rotation to
 * 0. ToString renames any name containing "rope" or "plateforme" to "rope(x,y)" from the box
 * corner before the base formats it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    public class Rope : Plateforme  {
			
		
		public Rope(){
			
		}
				
		public Rope(Rope r):base(r){
			name="rope(0,0)";
		}
		public Rope(int _x, int _y,int _w ,int _h):base(_x,_y,_w,_h){
			name="rope(" + _x+ "," + _y+")";
		}
			
				
		public override void EditorUpdate ()
        {
			base.EditorUpdate();
			// The position is saved before the box change and put back after it, so it ends
			// unchanged whatever the primitive setter does to it.
			Vector2 p=this.realpositionFloat;	
			this.primitive=new Rectangle(this.primitive.X, this.primitive.Y, this.primitive.Width, 5);
			this.realpositionFloat=p;
			this.rotation=0;
		}
				
		public override object Clone ()
		{
			return new Rope (this);
		}
				
		public  override String ToString(){
			if(this.name.Contains("rope")){
				this.name="rope(" + this.primitive.X+ "," + this.primitive.Y+")";
			}
			if(this.name.Contains("plateforme")){
				this.name="rope(" + this.primitive.X+ "," + this.primitive.Y+")";
			}
			return base.ToString();
		}
	}
}
