// Blank placeholder: names the techniques the game asks for.
technique normal { pass P0 { } }
