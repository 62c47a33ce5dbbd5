using DrateLin.Engine.Script;
using ToMapEditor.Animation;

namespace DrateLin.Engine.Script
{
    /// <summary>
    /// Script that does nothing when started.
    /// </summary>
    public class Script : BaseScript
    {
        public override void Start()
        {

        }

    }
}
