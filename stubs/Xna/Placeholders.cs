// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Audio and .GamerServices), written for this project.
// The code imports these namespaces but uses nothing from them; one type each keeps the namespace alive.
namespace Microsoft.Xna.Framework.Audio
{
    public static class AudioStandIn
    {
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class GamerServicesStandIn
    {
    }
}
