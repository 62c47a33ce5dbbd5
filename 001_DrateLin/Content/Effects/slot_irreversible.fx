// Blank placeholder: names the techniques the game asks for.
technique Sprites { pass P0 { } }
