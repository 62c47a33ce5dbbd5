/*
 * A script that ends as soon as it starts.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    public class Script0 : BaseScript
    {
        public override void Start()
        {
            ended = true;
        }
    }

}
