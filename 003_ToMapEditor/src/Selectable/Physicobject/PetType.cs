using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Character kinds for pets. Appending keeps stored integer values stable.
    /// </summary>
    public enum petType
    {

        TOURNEFLYN,
        NABEY,
        ARBRISSO,
        CAGUREUIL,
        GROLINE,
        SERPLANTE,
        CAILLARAKNE,
        DIABLO_CHAMPI,
        BALEINON,
        LUMIGNON,
        DIODOUX,
        LAMPADAIRE,
        BOSQUOEIL,
        CROUCROU,
        SAC,
        // Names the game (001_DrateLin) uses.
        Arbrisso,
        Baleinon,
        Bosquoeil,
        Cagureil,
        Caillarkne,
        Croucrou,
        DiaboliChampi,
        Diodoux,
        Grolline,
        Lampadaire,
        Lampion,
        Nabey,
        Sac,
        Serplante,
        Tourne_Flyn
    }
}
