using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Effect technique chosen per object. Order matters if the values are stored as integers.
    /// </summary>
    public enum shaderTechnique
    {
        NORMAL,
        INNE_ROTATE,
        INNE_TENTACLE,
        PLATEFORME_SUBTILE,
        PLATEFORME_INNE,
        ROTATE,
        SUBTIL_ROTATE,
        SUBTIL_TENTACLE,
        TENTACLE,
        POUSSE,
        POUSSE_TENTACLE,
        NOEUD,
        CONNECTION,
        GAZ,
        NUAGE,
        // Names the game (001_DrateLin) uses.
        BULLE_INNE,
        BULLE_INNE_ROTATE,
        BULLE_INNE_TENTACULE,
        BULLE_SUBTLE,
        BULLE_SUBTLE_ROTATE,
        BULLE_SUBTLE_TENTACULE,
        HITZONE_POUSSE,
        HITZONE_ROTATE,
        HITZONE_TENTACLE,
        HITZONE_TENTACULE_POUSSE
    }
    /// <summary>
    /// Kind of shader effect applied.
    /// </summary>
    public enum shaderType
    {
        NORMAL,
        HIT_ZONE,
        BULLE,
        BORDER,
        FLASH,
        // Names the game (001_DrateLin) uses.
        GLOW,
        HITZONE
    }
}
