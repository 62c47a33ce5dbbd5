// Blank placeholder: names the techniques the game asks for.
technique FreeFlying { pass P0 { } }
