/*
 * Fifteen pet kinds take implicit values 0 to 14 in declaration order, so inserting a member
 * renumbers every later one.
 */
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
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
        // Names the game (001_DrateLin) uses for the kinds above.
        Tourne_Flyn = TOURNEFLYN,
        Nabey = NABEY,
        Arbrisso = ARBRISSO,
        Cagureil = CAGUREUIL,
        Grolline = GROLINE,
        Serplante = SERPLANTE,
        Caillarkne = CAILLARAKNE,
        DiaboliChampi = DIABLO_CHAMPI,
        Baleinon = BALEINON,
        Lampion = LUMIGNON,
        Diodoux = DIODOUX,
        Lampadaire = LAMPADAIRE,
        Bosquoeil = BOSQUOEIL,
        Croucrou = CROUCROU,
        Sac = SAC
    }
}
