// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Content), written for this project: the code only sets the root directory.
namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        internal ContentManager()
        {
        }

        public string RootDirectory { get; set; }
    }
}
