// Blank placeholder: names the techniques the game asks for.
technique normal { pass P0 { } }
technique rotate { pass P0 { } }
technique tentacle { pass P0 { } }
technique pousse { pass P0 { } }
technique tentacle_pousse { pass P0 { } }
technique subtil { pass P0 { } }
technique inne { pass P0 { } }
technique subtilRotate { pass P0 { } }
technique inneRotate { pass P0 { } }
technique subtileTentacle { pass P0 { } }
technique inneTentacle { pass P0 { } }
technique noeud { pass P0 { } }
technique connection { pass P0 { } }
technique gaz { pass P0 { } }
technique nuages { pass P0 { } }
