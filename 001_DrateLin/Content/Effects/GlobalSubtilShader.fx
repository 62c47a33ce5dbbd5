// Blank placeholder: names the techniques the game asks for.
technique juste_subtile { pass P0 { } }
technique beurage { pass P0 { } }
