using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Effect technique chosen per object. Order matters if the values are stored as integers.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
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
        // Names the game (001_DrateLin) uses for the techniques above (both name the same
        // technique string).
        BULLE_INNE_ROTATE = INNE_ROTATE,
        BULLE_INNE_TENTACULE = INNE_TENTACLE,
        BULLE_SUBTLE = PLATEFORME_SUBTILE,
        BULLE_INNE = PLATEFORME_INNE,
        HITZONE_ROTATE = ROTATE,
        BULLE_SUBTLE_ROTATE = SUBTIL_ROTATE,
        BULLE_SUBTLE_TENTACULE = SUBTIL_TENTACLE,
        HITZONE_TENTACLE = TENTACLE,
        HITZONE_POUSSE = POUSSE,
        HITZONE_TENTACULE_POUSSE = POUSSE_TENTACLE
    }
    /// <summary>
    /// Kind of shader effect applied.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum shaderType
    {
        NORMAL,
        HIT_ZONE,
        BULLE,
        BORDER,
        FLASH,
        // Names the game (001_DrateLin) uses for the kinds above (GLOW and NORMAL draw with the
        // sprite shader).
        GLOW = NORMAL,
        HITZONE = HIT_ZONE
    }
}
