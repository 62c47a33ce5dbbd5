// Blank placeholder for the editor quad renderer (TexQuadRenderer): nothing is drawn.
technique Sprite { pass P0 {} }
technique SpriteW { pass P0 {} }
