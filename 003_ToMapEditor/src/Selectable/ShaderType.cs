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
        NUAGE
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
        FLASH
    }
}
