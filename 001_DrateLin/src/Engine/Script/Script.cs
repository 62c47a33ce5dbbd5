/*
 * A script whose Start does nothing and does not set ended.
 */
using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script
{
    public class Script : BaseScript
    {
        public override void Start()
        {

        }

    }
}
