// Blank placeholder: names the techniques the game asks for.
technique challenge { pass P0 { } }
