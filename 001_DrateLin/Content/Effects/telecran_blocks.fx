// Blank placeholder: names the techniques the game asks for.
technique Textured { pass P0 { } }
technique normal { pass P0 { } }
