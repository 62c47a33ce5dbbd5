// Blank placeholder: names the techniques the game asks for.
technique both { pass P0 { } }
technique inne { pass P0 { } }
technique subtile { pass P0 { } }
